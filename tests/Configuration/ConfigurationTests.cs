/*
 * Runs the configuration commands as Core actions on Revit documents built in the test, answers
 * their dialogs with scripted steps, and then checks project information, parameter bindings and
 * the stored last-run time. Some tests build their own UIApplication through NewUiApplication and
 * call the static Run helper, which assigns the static Core.uiApp before each action. The other
 * tests share the single Building of the xUnit class fixture, so what one of them writes stays
 * visible to the next. The second-run test expects that shared document to already have the
 * standard's parameters bound and a run time stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using MelreRel.ElementUtils.ExtensibleStorageUtils;
using MelreRel.Revit.BuildingEnergy;
using MelreRel.Revit.BuildingEnergy.Core;
using MelreRel.Revit.Extentions.Common.Normatives;
using MelreRel.Revit.Extentions.Common.Serializations.ParameterDefinitions;
using MelreRel.Revit.Extentions.Utilities;
using MelreRel.Tests.Support;
using Xunit;

namespace MelreRel.Tests.Configuration
{
    /// <summary>The configuration commands: calculation standard, shared parameters, project data and settings.</summary>
    public class ConfigurationTests : IClassFixture<ConfigurationTests.Configured>
    {
        /// <summary>One configured building for the tests that do not need a fresh document.</summary>
        public class Configured
        {
            public Building Building { get; } = new Building();
        }

        /// <summary>
        /// Key under which CreateSharedParameters stores its run time in document persistence; the
        /// tests read DateTime.MinValue back as no stored run.
        /// </summary>
        private const string LastRunKey = "BE.CreateParameters.LastRunTime";
        private readonly Building _b;

        public ConfigurationTests(Configured configured) { _b = configured.Building; }

        [Fact]
        public void Selecting_a_standard_stores_it_where_the_calculator_reads_it_and_cancel_stores_nothing()
        {
            UIApplication uiApp = NewUiApplication(UnitSystem.Metric);
            Document doc = uiApp.ActiveUIDocument.Document;

            // The cancelled selection must leave both the standard parameter and every binding
            // absent, so nothing is created before OK.
            Assert.Equal(Result.Cancelled, Run(uiApp, "SelectCalculationStandard", f => Ui.Click(f, "buttonCancel")).result);
            Assert.Null(doc.ProjectInformation.LookupParameter(CalculationStandard.CalculationStandard_ParameterName));
            Assert.True(doc.ParameterBindings.IsEmpty);

            Assert.Equal(Result.Succeeded, Run(uiApp, "SelectCalculationStandard", Pick("ISO 13790")).result);
            Assert.Equal("ISO 13790", doc.ProjectInformation.LookupParameter(CalculationStandard.CalculationStandard_ParameterName).AsString());
            // Reading the name back through GetDirectory and the library path checks that the
            // calculator resolves the same value that the command stored.
            Assert.Equal("ISO 13790", CalculationStandard.GetDirectory(doc, CalculationStandard.GetNormativeLibraryPath(Lib(doc)), true, false));
        }

        [Fact]
        public void Without_a_library_for_the_documents_units_no_standard_can_be_selected()
        {
            // No library ships for imperial documents.
            UIApplication uiApp = NewUiApplication(UnitSystem.Imperial);

            // No steps are queued, and the empty seen list shows that the command cancels before
            // any form or message appears.
            var run = Run(uiApp, "SelectCalculationStandard");

            Assert.Equal(Result.Cancelled, run.result);
            Assert.Empty(run.seen);
            Assert.True(uiApp.ActiveUIDocument.Document.ParameterBindings.IsEmpty);
        }

        [Fact]
        public void Creating_shared_parameters_binds_the_standards_parameters_to_their_categories()
        {
            UIApplication uiApp = NewUiApplication(UnitSystem.Metric);
            Document doc = uiApp.ActiveUIDocument.Document;
            // Elements of the wall, wall type, space and project-information categories exist
            // beforehand, so LookupParameter can show which categories received which binding.
            Wall wall = doc.AddElement(new Wall(), BuiltInCategory.OST_Walls);
            WallType wallType = doc.AddElement(new WallType(), BuiltInCategory.OST_Walls);
            Space space = SpatialElementFixture.Space(doc, "1");

            // Without a standard there is nothing to create; the run is rolled back, its run time too.
            var early = Run(uiApp, "CreateSharedParameters", f => Ui.Click(f, "OK"));
            Assert.Equal(Result.Cancelled, early.result);
            // Exactly one message is shown, and the OK click dismisses it.
            Assert.Single(early.seen);
            Assert.True(doc.ParameterBindings.IsEmpty);
            Assert.Equal(DateTime.MinValue, RvtPersistence.Init(uiApp).GetValueDateTime(LastRunKey, RvtPersistence.PersistenceTypes.Document));

            Run(uiApp, "SelectCalculationStandard", Pick("STR 2.01.02-2016"));
            var run = Run(uiApp, "CreateSharedParameters");

            Assert.Equal(Result.Succeeded, run.result);
            Assert.Empty(run.seen);
            // The selected standard's directory holds the definition files the command reads, so
            // counting their parameters gives the expected number of bindings.
            string standard = CalculationStandard.GetDirectory(doc, CalculationStandard.GetNormativeLibraryPath(Lib(doc)), true, false, false);
            var definitions = new ParameterDefinitions(standard, "TransmitionBuiltInParameters.xml", "TransmitionBuiltInParameters.txt", "BuildingEnergy");
            Assert.Equal(definitions.Parameters.Count, doc.ParameterBindings.Size);
            Assert.NotNull(wall.LookupParameter("U"));
            Assert.NotNull(wallType.LookupParameter("U-Value"));
            Assert.NotNull(space.LookupParameter("θit"));
            Assert.NotNull(doc.ProjectInformation.LookupParameter("θet"));
            // Bindings are per category: θit reaches the space but not the wall.
            Assert.Null(wall.LookupParameter("θit"));
            // Only a successful run stores a time later than DateTime.MinValue.
            Assert.NotEqual(DateTime.MinValue, RvtPersistence.Init(uiApp).GetValueDateTime(LastRunKey, RvtPersistence.PersistenceTypes.Document));
        }

        [Fact]
        public void A_second_run_of_create_shared_parameters_asks_first_No_changes_nothing_Yes_creates_again()
        {
            Document doc = _b.Doc;
            RvtPersistence store = RvtPersistence.Init(_b.UiApp);
            // The stored time from the earlier run is the baseline: No must leave it unchanged and
            // Yes must raise it.
            DateTime last = store.GetValueDateTime(LastRunKey, RvtPersistence.PersistenceTypes.Document);
            // A binding the user removed since the last run.
            Definition u = BoundDefinition(doc, "U");
            // Removing the binding needs an open transaction; the gap it leaves shows whether the
            // next run recreated anything.
            using (Transaction t = new Transaction(doc))
            {
                t.Start("remove");
                doc.ParameterBindings.Remove(u);
                t.Commit();
            }

            Assert.Equal(Result.Cancelled, _b.Run("CreateSharedParameters", f => Ui.Click(f, "No")));
            Assert.Contains("was already run", Assert.Single(_b.LastDialogs));
            Assert.Null(BoundDefinition(doc, "U"));
            Assert.Equal(last, store.GetValueDateTime(LastRunKey, RvtPersistence.PersistenceTypes.Document));

            Assert.Equal(Result.Succeeded, _b.Run("CreateSharedParameters", f => Ui.Click(f, "Yes")));
            Assert.NotNull(BoundDefinition(doc, "U"));
            Assert.True(store.GetValueDateTime(LastRunKey, RvtPersistence.PersistenceTypes.Document) > last);
        }

        [Fact]
        public void Project_data_writes_the_chosen_and_edited_row_in_display_units()
        {
            Element info = _b.Doc.ProjectInformation;

            Assert.Equal(Result.Succeeded, _b.Run("ProjectData", Choose("Office building", ("θetm", "5.5"))));

            // The chosen row's other values are written unchanged alongside the edited θetm, and
            // each is compared to six decimal places.
            Assert.Equal(5.5, _b.Get(info, "θetm"), 6);
            Assert.Equal(7.0, _b.Get(info, "qell"), 6);
            Assert.Equal(10.0, _b.Get(info, "Daily Usage Time"), 6);
            Assert.Equal(3, info.LookupParameter("Number of Floors").AsInteger());
        }

        [Fact]
        public void A_settings_command_offers_only_its_own_rows_and_writes_the_chosen_one()
        {
            Element info = _b.Doc.ProjectInformation;
            int offered = 0;

            Result result = _b.Run("EnergyFor1MonthConfig", f =>
            {
                // CP_Q1_ must not take the rows of CP_Q12_.
                offered = Ui.Find<ListBox>(f, "listBoxData").Items.Count;
                Choose("March")(f);
            });

            Assert.Equal(Result.Succeeded, result);
            // Twelve rows, one per month, means no rows from the other settings prefix were
            // offered.
            Assert.Equal(12, offered);
            // March is written as month number 3.
            Assert.Equal(3, info.LookupParameter("Month").AsInteger());
            Assert.Equal(-0.3, _b.Get(info, "θet"), 6);
        }

        [Fact]
        public void Cancel_in_the_data_editor_leaves_project_information_as_it_was()
        {
            Element info = _b.Doc.ProjectInformation;
            double before = _b.Get(info, "θet");

            Result result = _b.Run("PowerCalculationConfig", f =>
            {
                // The edit happens before Cancel, so an exact comparison with the earlier value
                // proves it never reached the document.
                Edit(f, "θet", "-99");
                Ui.Click(f, "buttonCancel");
            });

            Assert.Equal(Result.Cancelled, result);
            Assert.Equal(before, _b.Get(info, "θet"));
        }

        [Fact]
        public void Without_access_to_project_information_the_configuration_commands_stop_with_Failed()
        {
            UIApplication uiApp = NewUiApplication(UnitSystem.Metric);
            // A read-only document stands for project information that cannot be changed.
            uiApp.ActiveUIDocument.Document.IsReadOnly = true;

            foreach (string action in new[] { "SelectCalculationStandard", "CreateSharedParameters", "ProjectData", "PowerCalculationConfig",
                         "PowerCalculationCoolConfig", "EnergyFor1MonthConfig", "EnergyFor12MonthsConfig", "EnergyForSeasonConfig" })
            {
                // The OK click dismisses the single message, and every action must end with Failed
                // and that same text.
                var run = Run(uiApp, action, f => Ui.Click(f, "OK"));

                Assert.Equal(Result.Failed, run.result);
                Assert.Equal("The project information of this document cannot be changed.", Assert.Single(run.seen));
            }
        }

        private static UIApplication NewUiApplication(UnitSystem units)
        {
            var app = new Autodesk.Revit.ApplicationServices.Application();
            return new UIApplication(app) { ActiveUIDocument = new UIDocument(app.NewProjectDocument(units)) };
        }

        /// <summary>Runs a Core action behind the licence check as Building.Run does, on any document.</summary>
        private static (Result result, List<string> seen) Run(UIApplication uiApp, string action, params Action<Form>[] steps)
        {
            // Core reads the static uiApp, so it is assigned before each action to point at this
            // test's application.
            Core.uiApp = uiApp;
            Core core = new Core { action = action, transactionName = action };
            // The steps are registered with Ui before the action starts; Seen is read before Ui is
            // disposed, even though the return sits inside the using block.
            using (Ui ui = new Ui())
            {
                foreach (Action<Form> step in steps) ui.Then(step);
                core.StartProtected();
                return (core.Result, ui.Seen);
            }
        }

        /// <summary>
        /// Resolves the library for the document's display unit system; when no installed component
        /// exists, the null-conditional operator passes a null location.
        /// </summary>
        private static string Lib(Document doc) => LibraryUtilities.GetLibraryLocation(doc.DisplayUnitSystem,
            LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent?.LibraryLocation), true);

        private static Action<Form> Pick(string standard) => form =>
        {
            Ui.Find<ListBox>(form, "listBoxStandards").SelectedItem = standard;
            Ui.Click(form, "buttonOK");
        };

        /// <summary>Chooses the data row whose name ends the list entry, edits values, presses OK.</summary>
        private static Action<Form> Choose(string row, params (string parameter, string value)[] edits) => form =>
        {
            ListBox list = Ui.Find<ListBox>(form, "listBoxData");
            // The entry is matched by its " - " + row suffix; if no entry matches, FindIndex
            // returns -1, which leaves the ListBox with no selection.
            list.SelectedIndex = list.Items.Cast<string>().ToList().FindIndex(e => e.EndsWith(" - " + row));
            foreach (var (parameter, value) in edits) Edit(form, parameter, value);
            Ui.Click(form, "buttonOK");
        };

        internal static void Edit(Form form, string parameter, string value)
        {
            DataGridView grid = Ui.Find<DataGridView>(form, "dataGridViewValues");
            // Single throws unless exactly one grid row names the parameter.
            grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["Parameter"].Value == parameter).Cells["Value"].Value = value;
        }

        private static Definition BoundDefinition(Document doc, string name)
        {
            // Walks the binding map and returns the first definition with the given name, or null
            // when none matches.
            DefinitionBindingMapIterator iterator = doc.ParameterBindings.ForwardIterator();
            while (iterator.MoveNext())
                if (iterator.Key.Name == name) return iterator.Key;
            return null;
        }
    }
}
