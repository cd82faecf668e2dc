/*
 * Unit tests that each check one library helper in isolation, with inputs built either in a fresh
 * metric project document or purely in memory. No state is shared between the tests. The private
 * NameFilter supplies string filters by name, so the recursive filter converter can be tested
 * without model elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using MelreRel.BimCore.Services.ElementProviders;
using MelreRel.Common.Filtering.Implementations;
using MelreRel.Common.Filtering.Interfaces;
using MelreRel.Common.Filtering.Model;
using MelreRel.CommonControls.Filtering.Implementations.Persistance;
using MelreRel.CommonControls.Filtering.Implementations.RecursiveFilter.Model;
using MelreRel.ElementExtentions.StorageClasses;
using MelreRel.Geometry;
using MelreRel.Revit.ExcelReader.Utils;
using MelreRel.SmartBrowser.Mui;
using Xunit;

namespace MelreRel.Tests.Libraries
{
    public class LibraryPartsTests
    {
        /// <summary>
        /// Each call creates a new Application, so every test gets its own independent document.
        /// </summary>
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
            // The inserted window is paired twice with the same host, giving the list host–window,
            // host–door, host–window.
            data.AddItem(host, inserted);

            // Another Element object of the same model element matches by UniqueId.
            data.Delete(new FamilyInstance { UniqueId = inserted.UniqueId });

            // Only the first matching pair is removed, which leaves door then window in their
            // original order.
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
            // The set collapses to one line only if the comparer's hash codes agree with its
            // Equals for lines with identical endpoints.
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

            // The floor in the same document is left out because only Wall instances are provided.
            List<Element> walls = new ElementsProviderOfType(typeof(Wall)).Provide(doc);

            Assert.Equal(new Element[] { wall }, walls);
        }

        private class NameFilter : IFilterBy<string, string, object>
        {
            private readonly Func<string, object, bool> _rule;
            private readonly object _value;

            /// <summary>
            /// The filters in the available list are built without a value, so a persisted rule's
            /// Value has to reach _rule through WithValue.
            /// </summary>
            public NameFilter(string name, Func<string, object, bool> rule, object value = null)
            {
                Name = name;
                _rule = rule;
                _value = value;
            }

            public string Name { get; }

            public bool Passes(string element) => _rule(element, _value);

            /// <summary>
            /// Returns a new filter with the same name and rule rather than changing this one.
            /// </summary>
            public IFilterBy<string, string, object> WithValue(object value) => new NameFilter(Name, _rule, value);
        }

        [Fact]
        public void RecursiveFilteringRules_join_each_set_by_its_operation_and_a_broken_set_filters_nothing()
        {
            var available = new List<IFilterBy<string, string, object>>
            {
                new NameFilter("StartsWith", (e, v) => e.StartsWith((string)v)),
                new NameFilter("Length", (e, v) => e.Length == (int)v),
                new NameFilter("EndsWith", (e, v) => e.EndsWith((string)v)),
            };
            // The outer And joins StartsWith "w", an unknown filter name and an inner Or of Length
            // 4 and EndsWith "dow".
            var model = new RecursiveFilterSetModel
            {
                BooleanOperation = BooleanOperation.And,
                Filters = { new PersistedFilterRule { FilterName = "StartsWith", Value = "w" }, new PersistedFilterRule { FilterName = "Unknown", Value = 1 } },
                RecursiveSets = new List<RecursiveFilterSetModel>
                {
                    new RecursiveFilterSetModel
                    {
                        BooleanOperation = BooleanOperation.Or,
                        Filters = { new PersistedFilterRule { FilterName = "Length", Value = 4 }, new PersistedFilterRule { FilterName = "EndsWith", Value = "dow" } }
                    }
                }
            };
            string[] names = { "wall", "window", "wallpaper", "door" };

            IFilter<string> filter = RecursiveFilteringRulesConverterToFilter<string, string>.ConstructRecursiveFilter(model, available);
            // wall passes through Length 4, window through EndsWith "dow", wallpaper fails both
            // inner rules, and door fails StartsWith; the unknown name does not block anything.
            Assert.Equal(new[] { "wall", "window" }, names.Where(filter.Passes));

            // An undefined operation on the inner set makes that set filter nothing, so only
            // StartsWith "w" remains and wallpaper now passes.
            model.RecursiveSets[0].BooleanOperation = (BooleanOperation)7;
            Assert.Equal(new[] { "wall", "window", "wallpaper" }, names.Where(RecursiveFilteringRulesConverterToFilter<string, string>.ConstructRecursiveFilter(model, available).Passes));
            model.BooleanOperation = (BooleanOperation)7;
            // With the outer operation undefined, the converter returns an EmptyFilter.
            Assert.IsType<EmptyFilter<string>>(RecursiveFilteringRulesConverterToFilter<string, string>.ConstructRecursiveFilter(model, available));
        }

        [Fact]
        public void SmartBrowserMui_reads_its_own_table_and_falls_back_to_the_default()
        {
            Assert.Equal("Cancel", SmartBrowserMui.GetString("buttonCancel"));
            // A code missing from the table returns the supplied default.
            Assert.Equal("fallback", SmartBrowserMui.GetString("noSuchCode", "fallback"));

            using (Form form = new Form { Name = "form" })
            {
                Button ok = new Button { Name = "buttonOK", Text = "x" };
                Panel panel = new Panel { Name = "panel" };
                panel.Controls.Add(ok);
                form.Controls.Add(panel);
                // Relabelling reaches a button nested inside a panel and replaces its text with
                // the table string for its name.
                SmartBrowserMui.SetControlsText(form);
                Assert.Equal("OK", ok.Text);
            }
        }
    }
}
