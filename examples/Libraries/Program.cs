using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using MelreRel.BimCore.Services.ElementProviders;
using MelreRel.ElementExtentions.StorageClasses;
using MelreRel.Geometry;
using MelreRel.Revit.ExcelReader.Utils;
using MelreRel.SmartBrowser.Mui;

/// <summary>
/// Builds a small document with the Revit stand-in and calls each library part on it:
/// Libraries.exe [wall count] [line length in feet].
/// </summary>
internal static class Program
{
    private static void Main(string[] args)
    {
        int wallCount = args.Length > 0 ? int.Parse(args[0]) : 3;
        double length = args.Length > 1 ? double.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture) : 10;

        Document doc = new Autodesk.Revit.ApplicationServices.Application().NewProjectDocument(UnitSystem.Metric);
        List<Wall> walls = Enumerable.Range(0, wallCount).Select(i => doc.AddElement(new Wall { Name = "Wall " + (i + 1) }, BuiltInCategory.OST_Walls)).ToList();
        FamilyInstance window = doc.AddElement(new FamilyInstance { Name = "Window", Host = walls[0] }, BuiltInCategory.OST_Windows);

        // 008: the elements of one class.
        List<Element> provided = new ElementsProviderOfType(typeof(Wall)).Provide(doc);
        Console.WriteLine("008 ElementsProviderOfType(Wall): " + string.Join(", ", provided.Select(e => e.Name)));

        // 004: a line and the same line reversed are one line to the comparer.
        Line line = Line.CreateBound(new XYZ(0, 0, 0), new XYZ(length, 0, 0));
        Line reversed = Line.CreateBound(new XYZ(length, 0, 0), new XYZ(0, 0, 0));
        Line other = Line.CreateBound(new XYZ(0, 0, 0), new XYZ(0, length, 0));
        LineComparer comparer = new LineComparer();
        Console.WriteLine($"004 LineComparer: line = reversed line: {comparer.Equals(line, reversed)}; line = perpendicular line: {comparer.Equals(line, other)}");

        // 003: pairs of host and inserted element; deleting removes the first pair of that element.
        InsertedElementData data = new InsertedElementData();
        foreach (Wall wall in walls) data.AddItem(wall, window);
        data.Delete(window);
        Console.WriteLine("003 InsertedElementData after one delete: " + string.Join(", ", data.Items.Select(i => i.RelatedElement.Name + " -> " + i.InsertedElement.Name)));

        // 005: a value read through its interface.
        IArgument<double> argument = new Argument<double>(length);
        Console.WriteLine("005 IArgument<double>.Value: " + argument.Value);

        // 010: the browser's own strings.
        using (Form form = new Form())
        {
            Button ok = new Button { Name = "buttonOK" };
            form.Controls.Add(ok);
            SmartBrowserMui.SetControlsText(form);
            Console.WriteLine($"010 SmartBrowserMui: buttonOK text \"{ok.Text}\", missing code \"{SmartBrowserMui.GetString("missing", "default")}\"");
        }
    }
}
