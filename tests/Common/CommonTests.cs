/*
 * Unit tests for the shared helpers: localization lookup, culture number formatting, reading and
 * writing element parameters, single-element picking, licence gating, the tab-separated Ψ table
 * reader and image scaling. Tests that touch documents build their own through NewDocument, so
 * elements never carry over between tests. Tests that change thread or global settings (language,
 * culture) put them back before they finish.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using Ac.Mui;
using Autodesk.Revit.DB;
using MelreRel.ElementUtils;
using MelreRel.Licensing;
using MelreRel.SmartBrowser.Mui;
using MelreRel.Tests.Support;
using MelreRel.Utilities;
using Xunit;

namespace MelreRel.Tests.Common
{
    public class CommonTests
    {
        /// <summary>
        /// A fresh metric project per call keeps the elements and parameters of one test out of the
        /// others.
        /// </summary>
        private static Document NewDocument() => new Autodesk.Revit.ApplicationServices.Application().NewProjectDocument(UnitSystem.Metric);

        [Fact]
        public void Localization_falls_back_from_the_language_to_English_then_to_the_default()
        {
            string language = Localization.Language;
            // The finally block restores the language even when an assertion fails, so later tests
            // see the original language.
            try
            {
                Localization.Language = "de";
                var table = typeof(SmartBrowserMui).Assembly;
                Assert.Equal("OK", Localization.GetString(table, "buttonOK", "default"));
                // An unknown code returns whatever default the caller passes, including an empty
                // one.
                Assert.Equal("default", Localization.GetString(table, "noSuchCode", "default"));
                Assert.Equal("", Localization.GetString(table, "noSuchCode", ""));
            }
            finally
            {
                Localization.Language = language;
            }
        }

        [Fact]
        public void English_number_format_prints_and_parses_a_dot_whatever_the_culture()
        {
            // cs-CZ uses a comma as its decimal separator. The dot assertions below only pass if
            // SetEnglishDecimalNumberFormat replaces it.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("cs-CZ");
            Utils.Culture.ResetCurrentCultureToOriginal();
            Thread.CurrentThread.CurrentCulture = new CultureInfo("cs-CZ");
            Utils.Culture.SetEnglishDecimalNumberFormat();
            Assert.Equal("1.5", 1.5.ToString());
            Assert.Equal(0.25, double.Parse("0.25"));
            // Resetting here keeps the changed number format from leaking into other tests on this
            // thread.
            Utils.Culture.ResetCurrentCultureToOriginal();
        }

        [Fact]
        public void Parameter_reads_fall_back_to_their_defaults()
        {
            Document doc = NewDocument();
            Wall wall = doc.AddElement(new Wall(), BuiltInCategory.OST_Walls);
            wall.AddParameter("Month", SpecTypeId.Int.Integer, 7);

            // A null element reads as 0 instead of throwing.
            Assert.Equal(0, ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(null, "U"));
            Assert.Equal(0, wall.GetParameterValueAsDoubleNotNullable("U"));
            // A missing name yields the caller's default (-10). The existing "Month" yields its
            // stored 7.
            Assert.Equal(-10, wall.GetParameterValueAsInteger("Missing", -10));
            Assert.Equal(7, wall.GetParameterValueAsInteger("Month", -10));
            // A boolean parameter the wall lacks reads as false.
            Assert.False(wall.GetParameterValueAsBooleanNotNullable("Energy Analysis"));
            Assert.Null(wall.GetParameterValueString("Missing"));
        }

        [Fact]
        public void Parameter_writes_follow_the_storage_type_and_skip_missing_names()
        {
            Document doc = NewDocument();
            Wall wall = doc.AddElement(new Wall(), BuiltInCategory.OST_Walls);
            wall.AddParameter("Wall_Type", SpecTypeId.Int.Integer);
            wall.AddParameter("Ψ", SpecTypeId.Number);
            wall.AddParameter("Warm space", SpecTypeId.Boolean.YesNo);
            var space = SpatialElementFixture.Space(doc, "101");
            space.AddParameter(BuiltInParameter.ROOM_DESIGN_HEATING_LOAD_PARAM);

            using (Transaction t = new Transaction(doc))
            {
                t.Start("write");
                // The double 2.0 is written into integer storage and read back as 2.
                Assert.True(wall.SetParameterValue("Wall_Type", 2.0));
                Assert.True(wall.SetParameterValue("Warm space", true));
                // The decimal 0.05m lands in the double "Ψ". "Ψ_gf" does not exist on the wall and
                // is passed over without failing the call.
                wall.SetParameterValues(new Dictionary<string, object> { { "Ψ", 0.05m }, { "Ψ_gf", 0.2 } });
                // The single-value setter reports a missing name by returning false.
                Assert.False(wall.SetParameterValue("Missing", 1.0));
                t.Commit();
            }

            Assert.Equal(2, wall.LookupParameter("Wall_Type").AsInteger());
            // A Yes/No parameter stores true as the integer 1.
            Assert.Equal(1, wall.LookupParameter("Warm space").AsInteger());
            Assert.Equal(0.05, wall.LookupParameter("Ψ").AsDouble(), 6);
            // Built-in parameters are found by their label.
            Assert.Same(space.get_Parameter(BuiltInParameter.ROOM_DESIGN_HEATING_LOAD_PARAM), space.GetParameter("Design Heating Load"));
        }

        [Fact]
        public void A_picked_element_stays_selected_and_a_cancelled_pick_keeps_the_selection()
        {
            Document doc = NewDocument();
            var uiDoc = new Autodesk.Revit.UI.UIDocument(doc);
            Wall first = doc.AddElement(new Wall(), BuiltInCategory.OST_Walls);
            Wall second = doc.AddElement(new Wall(), BuiltInCategory.OST_Walls);
            uiDoc.Selection.SetElementIds(new[] { first.Id });

            // The queued id stands for the user's pick. With the queue empty, the next pick
            // behaves as cancelled.
            uiDoc.Selection.PendingPicks.Enqueue(second.Id);
            SelectionUtils.PickOne(uiDoc);
            Assert.Equal(new[] { second.Id }, uiDoc.Selection.GetElementIds());

            SelectionUtils.PickOne(uiDoc);
            Assert.Equal(new[] { second.Id }, uiDoc.Selection.GetElementIds());
        }

        [Fact]
        public void A_licence_refusal_stops_the_tool_and_is_shown()
        {
            bool ran = false;
            // The Ui helper answers the licence dialog with "OK" and records its text in Seen.
            using (Ui ui = new Ui().Press("OK"))
            {
                Licenses.LaunchProtectedTool(() =>
                {
                    // The refusal ends the protected action here, so ran is never set.
                    Licenses.CheckForBuildingEnergyLicense();
                    ran = true;
                });
                Assert.False(ran);
                Assert.Contains("licence", ui.Seen[0]);
            }
        }

        [Fact]
        public void The_psi_table_reader_returns_every_column_with_empty_cells_as_null()
        {
            string file = Path.GetTempFileName();
            // The data row ends in an empty U2 cell after the tab.
            File.WriteAllText(file, "GroupNr\tU1\tU2\n1\t0.3\t\n");
            List<Dictionary<string, object>> rows = MyCSV.ReadFile(file, new List<string> { "GroupNr" });
            Assert.Single(rows);
            // Cell values come back as strings, not numbers.
            Assert.Equal("0.3", rows[0]["U1"]);
            Assert.Null(rows[0]["U2"]);
            File.Delete(file);
            // Once the file is deleted, asking for resources at that path gives an empty result.
            Assert.Empty(MelreRel.Utilities.ResourcesUtils.ResourceFileUtils.GetResources(file));
        }

        [Fact]
        public void A_missing_picture_scales_to_a_blank_bitmap_of_the_asked_size()
        {
            // A null image still gives a bitmap of the requested 150 × 100 size. Its centre pixel
            // shows the background fill.
            using (Bitmap bitmap = ImageUtils.ScaleAndCenterImageToFit(null, 150, 100, Color.White))
            {
                Assert.Equal(new Size(150, 100), bitmap.Size);
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(75, 50).ToArgb());
            }
        }
    }
}
