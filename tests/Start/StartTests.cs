/*
 * Checks add-in start-up and the commands of the help group. The ribbon built by StartUp is
 * compared item by item with the dockable menu. Help and update links are captured by an
 * executable script named xdg-open that is placed first on PATH. About and the licence refusal are
 * checked through the messages that Ui records.
 */
using System;
using System.IO;
using System.Linq;
using Ac.AppApi.Models.Menu;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelreRel.Revit.BuildingEnergy.Applications;
using MelreRel.Revit.BuildingEnergy.Commands;
using MelreRel.Revit.BuildingEnergy.Menu;
using MelreRel.Tests.Support;
using Xunit;

namespace MelreRel.Tests.Start
{
    public class StartTests
    {
        private static UIApplication NewUiApplication()
        {
            var app = new Autodesk.Revit.ApplicationServices.Application();
            return new UIApplication(app) { ActiveUIDocument = new UIDocument(app.NewProjectDocument(UnitSystem.Metric)) };
        }

        [Fact]
        public void Start_up_builds_the_ribbon_button_with_the_dockable_menu_commands_in_order()
        {
            var controlled = new UIControlledApplication(new Autodesk.Revit.ApplicationServices.Application());

            Assert.Equal(Result.Succeeded, new StartUp().OnStartup(controlled));

            // Start-up creates exactly one panel holding exactly one pulldown button.
            RibbonPanel panel = Assert.Single(controlled.GetRibbonPanels());
            PulldownButton main = Assert.IsType<PulldownButton>(Assert.Single(panel.GetItems()));
            Assert.Equal("Building Energy", main.ItemText);
            Assert.Equal(32, main.LargeImage.Width);
            DocableMenu menu = new DocableAppLauncher().CreateDocableAplicationMenus(null);
            // The ribbon buttons follow the dockable menu items flattened across its groups, in
            // the same order and with the same class names.
            Assert.Equal(menu.MenuGroups.SelectMany(g => g.MenuItems).Select(i => i.ClassName), main.GetItems().Select(b => b.ClassName));
        }

        [Fact]
        public void The_dockable_menu_has_its_four_groups_with_English_labels()
        {
            DocableMenu menu = new DocableAppLauncher().CreateDocableAplicationMenus(NewUiApplication());

            Assert.Equal(new[] { "Configuration", "Energy Calculation", "Analyse/Create Parameters", "Help" }, menu.MenuGroups.Select(g => g.Definition.Text));
            // Nineteen items in all, split across the four groups in this order.
            Assert.Equal(new[] { 8, 6, 3, 2 }, menu.MenuGroups.Select(g => g.MenuItems.Count));
            // About is the second item of the fourth group, Help.
            DockableMenuItem about = menu.MenuGroups[3].MenuItems[1];
            Assert.Equal("About...", about.Text);
            Assert.Equal(typeof(cAbout).FullName, about.ClassName);
            Assert.NotNull(about.Icon);
        }

        [Fact]
        public void Help_and_update_open_their_links()
        {
            // A stand-in for the desktop's link opener records what it was asked to open.
            string folder = Path.Combine(Path.GetTempPath(), "opener-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            string log = Path.Combine(folder, "opened.txt");
            // The script appends each argument it receives as a line to the log file.
            string opener = Path.Combine(folder, "xdg-open");
            File.WriteAllText(opener, "#!/bin/sh\necho \"$1\" >> '" + log + "'\n");
            // The script must be executable before PATH can run it, so chmod is awaited first.
            System.Diagnostics.Process.Start("chmod", "+x '" + opener + "'").WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // Prepending the folder makes this script be found before any other xdg-open on PATH.
            Environment.SetEnvironmentVariable("PATH", folder + ":" + path);
            try
            {
                UIApplication uiApp = NewUiApplication();
                using (Ui ui = new Ui())
                {
                    Assert.Equal(Result.Succeeded, new cEHelp().Start(uiApp));
                    Assert.Equal(Result.Succeeded, new commandUpdate().Start(uiApp));
                    // Neither command shows a dialog.
                    Assert.Empty(ui.Seen);
                }
                // Polls at most 50 times, 100 ms apart, for about five seconds, until both links
                // have been logged.
                for (int i = 0; i < 50 && (!File.Exists(log) || File.ReadAllLines(log).Length < 2); i++) System.Threading.Thread.Sleep(100);

                // The two openers run side by side, so their lines may come in either order.
                Assert.Equal(new[] { cEHelp.GetHelpURL(), commandUpdate.UpdateUrl }.OrderBy(u => u), File.ReadAllLines(log).OrderBy(u => u));
            }
            finally
            {
                // PATH is restored even when an assertion fails.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void About_shows_the_product_its_version_and_the_licence_state()
        {
            // Pressing OK answers the About box, and its text is the first recorded message.
            using (Ui ui = new Ui().Press("OK"))
            {
                Assert.Equal(Result.Succeeded, new cAbout().Start(NewUiApplication()));
                Assert.Contains("Building Energy", ui.Seen[0]);
                Assert.Contains("Version 1.0", ui.Seen[0]);
                Assert.Contains("not licensed", ui.Seen[0]);
            }
        }

        [Fact]
        public void A_core_command_stops_at_the_licence_refusal_and_says_so()
        {
            // Start-up runs first on a new controlled application, as it would before any command
            // starts.
            new StartUp().OnStartup(new UIControlledApplication(new Autodesk.Revit.ApplicationServices.Application()));
            UIApplication uiApp = NewUiApplication();
            Document doc = uiApp.ActiveUIDocument.Document;

            using (Ui ui = new Ui().Press("OK"))
            {
                new cCreateParameters().Start(uiApp);
                // The refusal is the only message shown.
                Assert.Contains("No valid licence", Assert.Single(ui.Seen));
            }
            // An empty binding map shows that the command stopped before creating any parameter.
            Assert.False(doc.ParameterBindings.ForwardIterator().MoveNext());
        }
    }
}
