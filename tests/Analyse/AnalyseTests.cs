/*
 * Runs the add-in's analysis and project-parameter commands end to end on a Building model. Each
 * form a command opens is answered by a handler lambda. The tests then check the returned Result,
 * the dialogs recorded in LastDialogs, the report grid's rows, and what ends up in the model or in
 * the settings files. Report flattens the grid into tagged rows so one assertion can check the
 * order of group, element and total rows. AddWall gives walls the Orientation and
 * Insulation_Thickness values that the grouping test reads. Tests that depend on default settings
 * delete the settings files first, so that what an earlier run saved cannot change the report.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using MelreRel.ElementExtentions;
using MelreRel.Tests.Support;
using MelreRel.Utilities.AppDomainUtils;
using Xunit;

namespace MelreRel.Tests.Analyse
{
    public class AnalyseTests
    {
        /// <summary>The report's rows as the user sees them: the row tag ("Group", "Total" or the element id) and the cells from colElement on.</summary>
        private static List<(string tag, object[] cells)> Report(Form form, out List<string> columns)
        {
            DataGridView grid = Ui.Find<DataGridView>(form, "gridReport");
            // Names skip grid columns 0 and 1, and cells skip only column 0, so the name at
            // columns[i] belongs to cells[i + 1]; callers add 1 to IndexOf for this.
            columns = grid.Columns.Cast<DataGridViewColumn>().Skip(2).Select(c => c.Name).ToList();
            // Element rows are told apart by an ElementInfoCS tag and named by the id in their
            // first cell; group and total rows carry their label as a string tag.
            return grid.Rows.Cast<DataGridViewRow>()
                .Select(r => (r.Tag is ElementInfoCS ? Convert.ToString(r.Cells[0].Value) : (string)r.Tag,
                    r.Cells.Cast<DataGridViewCell>().Skip(1).Select(c => c.Value).ToArray()))
                .ToList();
        }

        private static Wall AddWall(Building b, Space space, string orientation, (double, double) from, (double, double) to, double insulation)
        {
            // The object b.AddWall returns points through OriginatingElementId.HostElementId to
            // the wall itself, which is fetched back from the document as a Wall.
            var wall = (Wall)b.Doc.GetElement(b.AddWall(space, orientation, from, to, 3, XYZ.BasisX).OriginatingElementId.HostElementId);
            // Insulation is divided by Building.Ft before it is stored, and the report later lists
            // it as given: 0.2 in, 0.2 out.
            b.Set(wall, ("Orientation", orientation), ("Insulation_Thickness", insulation / Building.Ft));
            return wall;
        }

        [Fact]
        public void Analyse_parameters_reports_the_selected_elements_with_the_chosen_parameters_grouped_with_totals()
        {
            var b = new Building();
            Space s = b.AddSpace("101", 0, 0, 4, 5, 3);
            Wall south = AddWall(b, s, "S", (0, 0), (4, 0), 0.2);
            Wall north = AddWall(b, s, "N", (4, 5), (0, 5), 0.15);
            Wall south2 = AddWall(b, s, "S", (4, 0), (4, 5), 0.1);
            AddWall(b, s, "W", (0, 5), (0, 0), 0.3);
            // Only three of the four walls are selected, so the west wall's 0.3 must not appear in
            // any row or total.
            b.UiApp.ActiveUIDocument.Selection.SetElementIds(new[] { south.Id, north.Id, south2.Id });
            // Both settings files are named after the Walls category; the finally block deletes
            // them so later runs start without them.
            string parametersFile = ApplicationData.GetFilePath("spap_Walls.xml"), groupingFile = ApplicationData.GetFilePath("groupingap_spap_Walls.xml");
            List<(string tag, object[] cells)> rows = null;
            List<string> columns = null;
            try
            {
                // The report handler's click on buttonSettings opens the settings form while the
                // report is still open. The settings handler therefore runs inside that click, and
                // the rows read next already reflect the chosen parameters and grouping.
                Result result = b.Run("AnalyseParameters",
                    report =>
                    {
                        Ui.Click(report, "buttonSettings");
                        rows = Report(report, out columns);
                        Ui.Click(report, "buttonOK");
                    },
                    settings =>
                    {
                        var list = Ui.Find<CheckedListBox>(settings, "checkedListParameters");
                        // Only Orientation and Insulation_Thickness stay checked; every other
                        // listed parameter is unchecked.
                        for (int i = 0; i < list.Items.Count; i++)
                            list.SetItemChecked(i, new[] { "Orientation", "Insulation_Thickness" }.Contains(list.Items[i]));
                        Ui.Find<ComboBox>(settings, "comboGroupBy").SelectedItem = "Orientation";
                        Ui.Click(settings, "buttonOK");
                    });

                Assert.Equal(Result.Cancelled, result);
                // Only the report form and the settings form appeared.
                Assert.Equal(new[] { "AnalyseParameters", "Parameters" }, b.LastDialogs);
                // Sorted with ordinal comparison because the test checks which columns appear, not
                // their order.
                Assert.Equal(new[] { "Insulation_Thickness", "Orientation" }, columns.OrderBy(c => c, StringComparer.Ordinal));
                int thickness = columns.IndexOf("Insulation_Thickness") + 1, orientation = columns.IndexOf("Orientation") + 1;
                // Grouped by Orientation: the N group (north) and its total, then the S group
                // (south, south2) and its total, then a grand total.
                Assert.Equal(new[] { "Group", north.Id.Value.ToString(), "Total", "Group", south.Id.Value.ToString(), south2.Id.Value.ToString(), "Total", "Total" }, rows.Select(r => r.tag));
                // Group labels give the value and count, N (1) and S (2). The N total is 0.15, the
                // S total is 0.2 + 0.1 = 0.3, and the grand total is 0.15 + 0.3 = 0.45.
                Assert.Equal(new object[] { "N (1)", 0.15, "N", 0.15, "S (2)", 0.2, 0.1, 0.3, 0.45 },
                    new[] { rows[0].cells[0], rows[1].cells[thickness], rows[1].cells[orientation], rows[2].cells[thickness], rows[3].cells[0],
                        rows[4].cells[thickness], rows[5].cells[thickness], rows[6].cells[thickness], rows[7].cells[thickness] });
                // The settings are kept in the files named after the category.
                Assert.Contains("Insulation_Thickness", File.ReadAllText(parametersFile));
                // The grouping file stores the group-by parameter name as a string element.
                Assert.Contains("<string>Orientation</string>", File.ReadAllText(groupingFile));
            }
            finally
            {
                File.Delete(parametersFile);
                File.Delete(groupingFile);
            }
        }

        [Fact]
        public void Analyse_parameters_without_a_selection_reports_every_element_of_the_picked_category()
        {
            var b = new Building();
            Space s = b.AddSpace("101", 0, 0, 4, 5, 3);
            var windows = new[]
            {
                b.AddWindow(b.AddWall(s, "S", (0, 0), (4, 0), 3, new XYZ(0, -1, 0)), 1.2, 1.5),
                b.AddWindow(b.AddWall(s, "N", (4, 5), (0, 5), 3, new XYZ(0, 1, 0)), 1.2, 1.5),
            }.Select(o => o.OriginatingElementId.HostElementId.Value.ToString()).ToList();

            // Cancel in the category picker: no report.
            Assert.Equal(Result.Cancelled, b.Run("AnalyseParameters", picker => Ui.Click(picker, "buttonCancel")));
            // Cancelling the category picker ends the command before any report form opens.
            Assert.Equal(new[] { "Categories" }, b.LastDialogs);

            // No grouping left by an earlier run.
            File.Delete(ApplicationData.GetFilePath("groupingap_spap_Windows.xml"));
            List<(string tag, object[] cells)> rows = null;
            List<string> categories = null;
            // Nothing is selected, so picking Windows makes the command report every window in the
            // document.
            Result result = b.Run("AnalyseParameters",
                picker =>
                {
                    var list = Ui.Find<ListBox>(picker, "listCategories");
                    categories = list.Items.Cast<string>().ToList();
                    list.SelectedItem = "Windows";
                    Ui.Click(picker, "buttonOK");
                },
                report =>
                {
                    rows = Report(report, out _);
                    Ui.Click(report, "buttonOK");
                });

            Assert.Equal(Result.Cancelled, result);
            Assert.Contains("Walls", categories);
            // With no grouping there are no group rows: one row per window, in the order they were
            // added, then a single grand total.
            Assert.Equal(windows.Concat(new[] { "Total" }), rows.Select(r => r.tag));
            // After the report, the command leaves the reported windows selected.
            Assert.Equal(windows, b.UiApp.ActiveUIDocument.Selection.GetElementIds().Select(id => id.Value.ToString()));
        }

        [Fact]
        public void Analyse_space_parameters_reports_the_spaces_grouped_by_department_with_totals_and_says_when_there_are_none()
        {
            var b = new Building();
            // With no spaces, the command shows only a message, which is answered by clicking OK,
            // and returns Cancelled.
            Assert.Equal(Result.Cancelled, b.Run("AnalyseSpaceParameters", f => Ui.Click(f, "OK")));
            Assert.Equal(new[] { "No elements has been found." }, b.LastDialogs);

            // Areas and volumes follow from the extents and height 3: 101 is 4 by 5 (20, 60), 102
            // is 3 by 4 (12, 36) and 103 is 5 by 5 (25, 75).
            Space s1 = b.AddSpace("101", 0, 0, 4, 5, 3), s2 = b.AddSpace("102", 4, 0, 7, 4, 3), s3 = b.AddSpace("103", 0, 5, 5, 10, 3);
            foreach (var (space, department, load) in new[] { (s1, "A", 1500.0), (s2, "A", 1000.0), (s3, "B", 2000.0) })
            {
                space.AddParameter(BuiltInParameter.ROOM_DEPARTMENT, department);
                b.Set(space, ("Design Heating Load", load / Building.Ft / Building.Ft)); // W: kg·ft²/s³ internally
            }
            // The report starts from the library's settings, not from what an earlier run left.
            File.Delete(ApplicationData.GetFilePath("spaps_Spaces.xml"));
            File.Delete(ApplicationData.GetFilePath("groupingaps_spaps_Spaces.xml"));
            List<(string tag, object[] cells)> rows = null;
            List<string> columns = null;
            Result result = b.Run("AnalyseSpaceParameters", report =>
            {
                rows = Report(report, out columns);
                Ui.Click(report, "buttonCancel");
            });

            Assert.Equal(Result.Cancelled, result);
            Assert.Equal(new[] { "AnalyseSpaceParameters" }, b.LastDialogs);
            Assert.Equal(new[] { "Number", "Name", "Department", "Area", "Volume", "Design Heating Load", "Design Cooling Load" }, columns);
            Assert.Equal(new[] { "Group", s1.Id.Value.ToString(), s2.Id.Value.ToString(), "Total", "Group", s3.Id.Value.ToString(), "Total", "Total" }, rows.Select(r => r.tag));
            // The first cell is the element's display text; Design Cooling Load was never set and
            // shows null.
            Assert.Equal(new object[] { "Spaces : Room 101", "101", "Room 101", "A", 20.0, 60.0, 1500.0, null }, rows[1].cells);
            Assert.Equal(new object[] { "A (2)", "B (1)" }, new[] { rows[0].cells[0], rows[4].cells[0] });
            // The department A total is area 20 + 12 = 32, volume 60 + 36 = 96 and heating 1500 +
            // 1000 = 2500; text columns stay null in total rows.
            Assert.Equal(new object[] { "Total", null, null, null, 32.0, 96.0, 2500.0, null }, rows[3].cells);
            // The grand total adds B's 25, 75 and 2000 to A's totals, giving 57, 171 and 4500.
            Assert.Equal(new object[] { "Total", null, null, null, 57.0, 171.0, 4500.0, null }, rows[7].cells);
        }

        [Fact]
        public void Create_parameters_lists_the_project_parameters_of_the_library_and_writes_only_the_yellow_fields_on_OK()
        {
            var b = new Building();
            ProjectInfo project = b.Doc.ProjectInformation;
            string definitions = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Library", "Metric", "CalculationStandards", "STR 2.01.02-2016", "TransmitionBuiltInParameters.xml");
            // The expected names come from the library's definitions file: definitions outside the
            // AnalysisResults group that list the category id given in the filter.
            List<string> expected = XDocument.Load(definitions).Descendants("ParameterDefinition")
                .Where(d => (string)d.Attribute("Group") != "AnalysisResults" && d.Descendants("Category").Any(c => (string)c.Attribute("Id") == "-2003101"))
                .Select(d => (string)d.Attribute("Name")).ToList();
            List<string> listed = null, yellow = null;
            // Records the listed and yellow-highlighted parameters before any edit, then enters
            // Month, θet and Location and closes the form with the given button.
            Action<Form, string> enter = (form, button) =>
            {
                DataGridView grid = Ui.Find<DataGridView>(form, "dataGridViewParameters");
                DataGridViewRow Row(string name) => grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["Parameter"].Value == name);
                listed = grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["Parameter"].Value).ToList();
                yellow = grid.Rows.Cast<DataGridViewRow>().Where(r => r.Cells["Value"].Style.BackColor == Color.Yellow).Select(r => (string)r.Cells["Parameter"].Value).ToList();
                Row("Month").Cells["Value"].Value = "3";
                Row("θet").Cells["Value"].Value = "-18";
                Row("Location").Cells["Value"].Value = "Kaunas";
                Ui.Click(form, button);
            };

            // On Cancel nothing is written: Month stays without a value and Location keeps its
            // earlier value.
            Assert.Equal(Result.Cancelled, b.Run("CreateParameters", f => enter(f, "buttonCancel")));
            Assert.False(project.LookupParameter("Month").HasValue);
            Assert.Equal("Vilnius", project.LookupParameter("Location").AsString());

            // On OK, Month and θet, both yellow, are written; Location is not yellow, so the
            // entered Kaunas is dropped and Vilnius remains.
            Assert.Equal(Result.Succeeded, b.Run("CreateParameters", f => enter(f, "buttonOK")));
            Assert.Equal(expected, listed);
            Assert.Equal(new[] { "Month", "θet", "Heating Season Days", "Department Analysis", "Space Analysis" }, yellow);
            Assert.Equal(3, project.LookupParameter("Month").AsInteger());
            // θet is read back as a double through b.Get and compared to six decimal places.
            Assert.Equal(-18, b.Get(project, "θet"), 6);
            Assert.Equal("Vilnius", project.LookupParameter("Location").AsString());
        }
    }
}
