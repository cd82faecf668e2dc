using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using MelreRel.BimCore.Services.ElementProviders;
using MelreRel.ElementExtentions.StorageClasses;
using MelreRel.Geometry;
using MelreRel.Revit.ExcelReader.Utils;
using MelreRel.SmartBrowser.Mui;
using Xunit;

namespace MelreRel.Tests.Libraries
{
    public class LibraryPartsTests
    {
        private static Document NewDocument() => new Autodesk.Revit.ApplicationServices.Application().NewProjectDocument(UnitSystem.Metric);

        [Fact]
        public void InsertedElementData_deletes_only_the_first_pair_of_the_same_inserted_element()
        {
            Document doc = NewDocument();
            Wall host = doc.AddElement(new Wall(), BuiltInCategory.OST_Walls);
            FamilyInstance inserted = doc.AddElement(new FamilyInstance(), BuiltInCategory.OST_Windows);
            FamilyInstance other = doc.AddElement(new FamilyInstance(), BuiltInCategory.OST_Doors);
            InsertedElementData data = new InsertedElementData();
            data.AddItem(host, inserted);
            data.AddItem(host, other);
            data.AddItem(host, inserted);

            // Another Element object of the same model element matches by UniqueId.
            data.Delete(new FamilyInstance { UniqueId = inserted.UniqueId });

            Assert.Equal(new Element[] { other, inserted }, data.Items.ConvertAll(i => i.InsertedElement));
        }

        [Fact]
        public void LineComparer_treats_a_reversed_line_as_equal()
        {
            Line line = Line.CreateBound(new XYZ(0, 0, 0), new XYZ(10, 0, 0));
            Line reversed = Line.CreateBound(new XYZ(10, 0, 0), new XYZ(0, 0, 0));
            Line shifted = Line.CreateBound(new XYZ(0, 1, 0), new XYZ(10, 1, 0));
            LineComparer comparer = new LineComparer();

            Assert.True(comparer.Equals(line, reversed));
            Assert.False(comparer.Equals(line, shifted));
            Assert.Single(new HashSet<Line>(new[] { line, Line.CreateBound(new XYZ(0, 0, 0), new XYZ(10, 0, 0)) }, comparer));
        }

        [Fact]
        public void Argument_value_is_read_through_the_interface()
        {
            IArgument<string> argument = new Argument<string>("wall");
            Assert.Equal("wall", argument.Value);
        }

        [Fact]
        public void ElementsProviderOfType_provides_the_elements_of_its_class()
        {
            Document doc = NewDocument();
            Wall wall = doc.AddElement(new Wall(), BuiltInCategory.OST_Walls);
            doc.AddElement(new Floor(), BuiltInCategory.OST_Floors);

            List<Element> walls = new ElementsProviderOfType(typeof(Wall)).Provide(doc);

            Assert.Equal(new Element[] { wall }, walls);
        }

        [Fact]
        public void SmartBrowserMui_reads_its_own_table_and_falls_back_to_the_default()
        {
            Assert.Equal("Cancel", SmartBrowserMui.GetString("buttonCancel"));
            Assert.Equal("fallback", SmartBrowserMui.GetString("noSuchCode", "fallback"));

            using (Form form = new Form { Name = "form" })
            {
                Button ok = new Button { Name = "buttonOK", Text = "x" };
                Panel panel = new Panel { Name = "panel" };
                panel.Controls.Add(ok);
                form.Controls.Add(panel);
                SmartBrowserMui.SetControlsText(form);
                Assert.Equal("OK", ok.Text);
            }
        }
    }
}
