/*
 * Drives the element editor through Core's ModifyElements and ModifyElements1 actions on a fresh
 * Building per test, built from two adjacent spaces whose south walls and floors become the
 * selected elements. Each test sets the selection, can queue picks, and hands Run one step per
 * form in the order the forms open; the steps edit the grid, open its context menu and answer
 * nested dialogs. Guard turns a failure inside a dialog into a cancelled form, and Run rethrows
 * that failure after the action returns. WhenShownAgain attaches a step to a form that is shown
 * again after a pick.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using MelreRel.Revit.Extentions.Common.Controls;
using MelreRel.Tests.Support;
using Xunit;

namespace MelreRel.Tests.Modify
{
    /// <summary>
    /// The element editor (FormModifyElements2) run from Core's ModifyElements and ModifyElements1 on a
    /// configured building, with the energy controller's Psi and ground-floor menu items.
    /// </summary>
    public class ModifyTests
    {
        private readonly Building _b = new Building();
        private readonly List<Wall> _walls = new List<Wall>();
        private readonly List<Floor> _floors = new List<Floor>();

        /// <summary>
        /// xUnit creates a new instance for each test, so every test starts from this freshly built
        /// model.
        /// </summary>
        public ModifyTests()
        {
            foreach (var (number, x) in new[] { ("101", 0.0), ("102", 4.0) })
            {
                // The second space starts at x = 4, where the first ends, so the two spaces sit
                // side by side.
                Space s = _b.AddSpace(number, x, 0, x + 4, 5, 3);
                EnergyAnalysisSurface south = _b.AddWall(s, "S", (x, 0), (x + 4, 0), 3, new XYZ(0, -1, 0));
                // The wall is the host element behind the south analysis surface.
                _walls.Add((Wall)_b.Doc.GetElement(south.OriginatingElementId.HostElementId));
                _b.AddFloorAndRoof(s, x, 0, x + 4, 5, 3);
                // The floor is the host of the single analysis surface whose name ends in "-F";
                // Single throws if there is no such surface or more than one.
                _floors.Add((Floor)_b.Doc.GetElement(_b.AnalysisSpace(s).Surfaces.Single(f => f.Name.EndsWith("-F")).OriginatingElementId.HostElementId));
            }
        }

        /// <summary>
        /// Holds the first failure raised inside any guarded step during the current Run.
        /// </summary>
        private Exception _failure;

        /// <summary>
        /// Runs the Core action; a step that fails closes its form (so the run ends instead of
        /// waiting) and its failure is thrown here.
        /// </summary>
        private Result Run(string action, params Action<Form>[] steps)
        {
            _failure = null;
            Result result = _b.Run(action, steps.Select(Guard).ToArray());
            // The dialog failure is kept as the inner exception, so its original assertion message
            // survives.
            if (_failure != null) throw new Exception("A dialog step failed", _failure);
            return result;
        }

        private Action<Form> Guard(Action<Form> step) => form =>
        {
            try { step(form); }
            catch (Exception e) { _failure = _failure ?? e; form.DialogResult = DialogResult.Cancel; }
        };

        private void Select(params Element[] elements) =>
            _b.UiApp.ActiveUIDocument.Selection.SetElementIds(elements.Select(e => e.Id).ToList());

        private static DataGridView Grid(Form editor) => Ui.Find<DataGridView>(editor, "gridElements");

        /// <summary>
        /// Row ids are converted to long so they compare directly with ElementId.Value.
        /// </summary>
        private static List<long> RowIds(Form editor) => Grid(editor).Rows.Cast<DataGridViewRow>().Select(r => Convert.ToInt64(r.Cells["colId"].Value)).ToList();

        /// <summary>Selects the column's cell in every row and opens the grid menu there, as a right click would.</summary>
        private static ContextMenuStrip OpenMenuOn(Form editor, string column)
        {
            DataGridView grid = Grid(editor);
            // Clearing the selection first means that only the given column's cells are selected
            // when the menu opens.
            grid.ClearSelection();
            foreach (DataGridViewRow row in grid.Rows) row.Cells[column].Selected = true;
            ContextMenuStrip menu = ((FormModifyElements2)editor).elementBrowser.bidBrowser.cmGrid;
            menu.Show(grid, new Point(20, 20));
            return menu;
        }

        /// <summary>Ui hands each form over once; a form shown again (after a pick) gets its step here.</summary>
        private void WhenShownAgain(Form form, Action<Form> step)
        {
            EventHandler shown = null;
            shown = (s, e) =>
            {
                // VisibleChanged also fires when the form is hidden for a pick; only the next
                // showing runs the step, and the handler then unsubscribes so the step runs once.
                if (!form.Visible) return;
                form.VisibleChanged -= shown;
                // BeginInvoke posts the step to the message loop, so it runs after the form has
                // finished showing.
                form.BeginInvoke((Action)(() => Guard(step)(form)));
            };
            form.VisibleChanged += shown;
        }

        /// <summary>
        /// An unknown key falls back to the key itself.
        /// </summary>
        private static string Text(string key) => Ac.Mui.Localization.GetString(typeof(FormModifyElements2).Assembly, key, key);

        private void AssertValue(double expected, Element element, string name) => Assert.Equal(expected, _b.Get(element, name), 6);

        [Fact]
        public void A_cell_edit_on_the_selected_walls_is_committed_on_OK_and_rolled_back_on_Cancel()
        {
            Select(_walls.ToArray());

            Result ok = Run("ModifyElements", editor =>
            {
                // The grid lists the selected walls in selection order.
                Assert.Equal(_walls.Select(w => w.Id.Value), RowIds(editor));
                foreach (DataGridViewRow row in Grid(editor).Rows) row.Cells["U"].Value = "0.31";
                Ui.Click(editor, "buttonOK");
            });
            Result cancel = Run("ModifyElements", editor =>
            {
                Grid(editor).Rows[0].Cells["U"].Value = "0.5";
                // The cell edit reaches the wall while the editor is still open, so only Cancel's
                // rollback restores it.
                AssertValue(0.5, _walls[0], "U");
                Ui.Click(editor, "buttonCancel");
            });

            Assert.Equal(Result.Succeeded, ok);
            Assert.Equal(Result.Cancelled, cancel);
            foreach (Wall wall in _walls) AssertValue(0.31, wall, "U");
        }

        [Fact]
        public void Select_PSI_value_writes_the_chosen_values_to_every_selected_wall_and_the_editor_comes_back()
        {
            Select(_walls.ToArray());

            // Steps in the order the forms open: the wall-type browser opens from the Psi dialog's first click.
            Result result = Run("ModifyElements",
                editor =>
                {
                    ContextMenuStrip menu = OpenMenuOn(editor, "Ψ");
                    // On the Ψ column the Psi item is enabled and the ground-floor item is hidden.
                    Assert.True(menu.Items["miSelectPsi"].Enabled);
                    Assert.False(menu.Items["miDefineGroundFloorParameters"].Visible);
                    menu.Items["miSelectPsi"].PerformClick();
                },
                psi =>
                {
                    Ui.Click(psi, "buttonSelectWallType");
                    var thickness = Ui.Find<ComboBox>(psi, "ComboBoxInsulationThickness");
                    thickness.SelectedItem = thickness.Items.Cast<object>().Single(i => i.ToString() == "0.20");
                    // Group 1 (Ψ), wall type 2, d1 = 0.20: the second U2 column.
                    var values = Ui.Find<DataGridView>(Ui.Find<UserControl>(psi, "PsiValueSelector4"), "DataGridViewPsiValues");
                    DataGridViewRow row = values.Rows.Cast<DataGridViewRow>().Single(r => Convert.ToString(r.Cells["DataGridViewTextBoxColumnD1"].Value) == "0.20");
                    // Making the Psi2 cell current chooses that value from the table.
                    values.CurrentCell = row.Cells["DataGridViewTextBoxColumnPsi2"];
                    Ui.Click(psi, "buttonOK");
                },
                wallTypes =>
                {
                    var list = Ui.Find<ListView>(wallTypes, "ListViewImages");
                    // A click selects this item alone.
                    foreach (ListViewItem item in list.Items) item.Selected = item.Name == "2";
                    Ui.Click(wallTypes, "buttonOK");
                },
                editorAgain =>
                {
                    // The reopened editor already shows the written Ψ value for the second wall.
                    Assert.Equal(0.13, Convert.ToDouble(Grid(editorAgain).Rows[1].Cells["Ψ"].Value), 6);
                    Ui.Click(editorAgain, "buttonOK");
                });

            Assert.Equal(Result.Succeeded, result);
            // The editor's title is recorded twice, once before the Psi dialog and once when the
            // editor returns.
            Assert.Equal(2, _b.LastDialogs.Count(t => t == Text("commandModifyEnergyParameters")));
            foreach (Wall wall in _walls)
            {
                AssertValue(0.13, wall, "Ψ");
                // Ψ_s, Ψ_c and the insulation thickness come from the chosen table row, and
                // Wall_Type comes from the picked wall-type item.
                AssertValue(0.09, wall, "Ψ_s");
                AssertValue(0.01, wall, "Ψ_c");
                AssertValue(0.20, wall, "Insulation_Thickness");
                Assert.Equal(2, wall.LookupParameter("Wall_Type").AsInteger());
            }
        }

        [Fact]
        public void Define_ground_floor_parameters_writes_the_entered_and_picked_values_to_the_selected_floors()
        {
            // Preset vertical values make the dialog open with vertical checked, and they show
            // that choosing horizontal resets them to zero.
            foreach (Floor floor in _floors) _b.Set(floor, ("λv", 0.5), ("Dv", 1.0 / Building.Ft));
            Select(_floors.ToArray());
            // The queued wall answers the pick started by the pbλh button.
            _b.UiApp.ActiveUIDocument.Selection.PendingPicks.Enqueue(_walls[0].Id);

            Result result = Run("ModifyElements",
                editor =>
                {
                    ContextMenuStrip menu = OpenMenuOn(editor, "U");
                    Assert.False(menu.Items["miSelectPsi"].Visible);
                    Assert.True(menu.Items["miDefineGroundFloorParameters"].Enabled);
                    menu.Items["miDefineGroundFloorParameters"].PerformClick();
                },
                ground =>
                {
                    var vertical = Ui.Find<CheckBox>(ground, "checkBoxVertical");
                    Assert.True(vertical.Checked);
                    vertical.Checked = false;
                    Ui.Find<CheckBox>(ground, "checkBoxHorizontal").Checked = true;
                    Ui.Find<TextBox>(ground, "Dh").Text = "1.2";
                    // The step is registered before the click, because the pick hides the dialog
                    // and shows it again.
                    WhenShownAgain(ground, picked =>
                    {
                        // The picked wall: λh = U × width = 0.25 × 0.4, d_h = its width.
                        Assert.Equal("0.1", Ui.Find<TextBox>(picked, "λh").Text);
                        Ui.Click(picked, "buttonOK");
                    });
                    Ui.Click(ground, "pbλh");
                },
                editorAgain => Ui.Click(editorAgain, "buttonOK"));

            Assert.Equal(Result.Succeeded, result);
            foreach (Floor floor in _floors)
            {
                AssertValue(0.1, floor, "λh");
                // Dh is the typed value, d_h is the picked wall's width, and all vertical values
                // are zeroed.
                AssertValue(1.2, floor, "Dh");
                AssertValue(0.4, floor, "d_h");
                AssertValue(0, floor, "λv");
                AssertValue(0, floor, "Dv");
                AssertValue(0, floor, "d_v");
            }
        }

        [Fact]
        public void A_ground_floor_value_that_is_not_a_number_is_reported_and_nothing_is_written()
        {
            Select(_floors.ToArray());

            Result result = Run("ModifyElements",
                editor => OpenMenuOn(editor, "U").Items["miDefineGroundFloorParameters"].PerformClick(),
                ground =>
                {
                    Ui.Find<CheckBox>(ground, "checkBoxHorizontal").Checked = true;
                    Ui.Find<TextBox>(ground, "λh").Text = "0.3";
                    // The comma and the unit suffix make Dh unparsable.
                    Ui.Find<TextBox>(ground, "Dh").Text = "1,2m";
                    Ui.Click(ground, "buttonOK");
                    // The dialog stays open after OK and the floor is unchanged.
                    Assert.True(ground.Visible);
                    AssertValue(0, _floors[0], "λh");
                    Ui.Click(ground, "buttonCancel");
                },
                box => Ui.Click(box, "OK"),
                editorAgain => Ui.Click(editorAgain, "buttonOK"));

            Assert.Equal(Result.Succeeded, result);
            // The message names the parameter that failed to parse.
            Assert.Contains(string.Format(Text("message018"), "Dh"), _b.LastDialogs);
            foreach (Floor floor in _floors) AssertValue(0, floor, "λh");
        }

        [Fact]
        public void ModifyElements1_edits_without_the_energy_menu_and_a_pick_adds_the_picked_element()
        {
            Select(_walls[0]);
            // The second wall is queued to answer the editor's pick button.
            _b.UiApp.ActiveUIDocument.Selection.PendingPicks.Enqueue(_walls[1].Id);

            Result result = Run("ModifyElements1", editor =>
            {
                Assert.Equal(new[] { _walls[0].Id.Value }, RowIds(editor));
                // The ModifyElements1 editor's grid menu has no Psi item.
                Assert.Null(((FormModifyElements2)editor).elementBrowser.bidBrowser.cmGrid.Items["miSelectPsi"]);
                WhenShownAgain(editor, again =>
                {
                    // After the pick, the grid lists both walls.
                    Assert.Equal(_walls.Select(w => w.Id.Value), RowIds(again));
                    Ui.Click(again, "buttonOK");
                });
                Ui.Click(editor, "buttonPickElement");
            });

            Assert.Equal(Result.Succeeded, result);
        }

        [Fact]
        public void Two_energy_categories_in_the_selection_stop_the_editor_with_a_message()
        {
            // A wall and a floor belong to two different energy categories.
            Select(_walls[0], _floors[0]);

            // The only step answers the message box, because the editor never opens.
            Result result = Run("ModifyElements", box => Ui.Click(box, "OK"));

            Assert.Equal(Result.Cancelled, result);
            Assert.Equal(new[] { Text("messagePleaseSelectOnlyOneCartegory") }, _b.LastDialogs);
        }
    }
}
