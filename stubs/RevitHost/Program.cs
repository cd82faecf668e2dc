// Stand-in for Revit, the host program: does Revit's part for the add-in and no more. It reads the
// add-in manifests (*.addin) beside it, loads each application, calls OnStartup, prints the ribbon
// items the add-in created and its dockable menu, then runs the command classes named on the
// command line through IExternalCommand.Execute on a new document and prints each Result.
// There is no user at this Revit: each dialog the add-in opens is printed and then closed, as a
// user would close it without choosing anything.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Ac.AppApi.Controllers.Interfaces;
using Ac.AppApi.Models.Menu;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

internal static class Program
{
    [STAThread]
    private static int Main(string[] commandClasses)
    {
        string folder = AppDomain.CurrentDomain.BaseDirectory;
        var application = new Autodesk.Revit.ApplicationServices.Application();
        var controlled = new UIControlledApplication(application);
        Timer user = CloseEachDialog();

        Assembly addIn = null;
        foreach (string manifest in Directory.GetFiles(folder, "*.addin"))
        {
            foreach (XElement entry in XDocument.Load(manifest).Root.Elements("AddIn").Where(e => (string)e.Attribute("Type") == "Application"))
            {
                string path = Path.Combine(folder, (string)entry.Element("Assembly"));
                addIn = Assembly.LoadFrom(path);
                var startUp = (IExternalApplication)Activator.CreateInstance(addIn.GetType((string)entry.Element("FullClassName"), true));
                Console.WriteLine($"{(string)entry.Element("Name")}: OnStartup {startUp.OnStartup(controlled)}");
            }
        }
        if (addIn == null)
        {
            Console.WriteLine("No add-in manifest found in " + folder);
            return 1;
        }

        Console.WriteLine("Ribbon:");
        foreach (RibbonPanel panel in controlled.GetRibbonPanels())
        {
            Console.WriteLine($"  panel {panel.Name} ({panel.Tab})");
            foreach (RibbonItem item in panel.GetItems())
            {
                Console.WriteLine($"    {item.ItemText}{(item.LargeImage != null ? $" [image {item.LargeImage.Width}x{item.LargeImage.Height}]" : "")}");
                if (item is PulldownButton pulldown)
                    foreach (PushButton button in pulldown.GetItems())
                        Console.WriteLine($"      {button.ItemText} -> {button.ClassName}");
            }
        }

        var uiApp = new UIApplication(application);
        uiApp.ActiveUIDocument = new UIDocument(application.NewProjectDocument(UnitSystem.Metric));
        Type menuCreator = addIn.GetTypes().FirstOrDefault(t => typeof(IDocableMenuCreator).IsAssignableFrom(t) && !t.IsAbstract);
        if (menuCreator != null)
        {
            Console.WriteLine("Dockable menu:");
            DocableMenu menu = ((IDocableMenuCreator)Activator.CreateInstance(menuCreator)).CreateDocableAplicationMenus(uiApp);
            foreach (DocableMenuGroup group in menu.MenuGroups)
            {
                Console.WriteLine("  " + group.Definition.Text);
                foreach (DockableMenuItem item in group.MenuItems)
                    Console.WriteLine($"    {item.Text} -> {item.ClassName}{(item.Icon != null ? " [icon]" : "")}");
            }
        }

        foreach (string className in commandClasses)
        {
            uiApp.ActiveUIDocument = new UIDocument(application.NewProjectDocument(UnitSystem.Metric));
            var command = (IExternalCommand)Activator.CreateInstance(addIn.GetType(className, true));
            string message = "";
            Result result = command.Execute(new ExternalCommandData(uiApp), ref message, new ElementSet());
            Console.WriteLine($"{className}: {result}{(string.IsNullOrEmpty(message) ? "" : " " + message)}");
        }
        user.Stop();
        return 0;
    }

    /// <summary>Closes each modal window the add-in opens, after printing its title and text.</summary>
    private static Timer CloseEachDialog()
    {
        Timer timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
            {
                // Mono keeps a message box's text in a private field.
                object text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form);
                Console.WriteLine($"  [dialog] {form.Text}{(text != null ? ": " + text.ToString().Replace(Environment.NewLine, " ") : "")}");
                form.Close();
            }
        };
        timer.Start();
        return timer;
    }
}
