using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using MelreRel.Revit.BuildingEnergy.Analysis;
using MelreRel.Tests.Support;
using Xunit;
using Xunit.Abstractions;

namespace MelreRel.Tests.Calculation
{
    public class CalculationTests
    {
        private readonly ITestOutputHelper _out;
        public CalculationTests(ITestOutputHelper output) { _out = output; }

        [Fact]
        public void Heating_power_of_one_room()
        {
            var b = new Building();
            Space s = b.AddSpace("101", 0, 0, 4, 5, 3);
            var south = b.AddWall(s, "S", (0, 0), (4, 0), 3, new XYZ(0, -1, 0));
            b.AddWall(s, "E", (4, 0), (4, 5), 3, new XYZ(1, 0, 0));
            b.AddWall(s, "N", (4, 5), (0, 5), 3, new XYZ(0, 1, 0));
            b.AddWall(s, "W", (0, 5), (0, 0), 3, new XYZ(-1, 0, 0));
            b.AddWindow(south, 1.2, 1.5);
            b.AddFloorAndRoof(s, 0, 0, 4, 5, 3);
            b.Run("PowerCalculationConfig", f => Ui.Click(f, "buttonOK"));

            Result r = b.Run("PowerCalculation", f => { _out.WriteLine("dialog " + f.Name + " " + f.Text); Ui.Click(f, "buttonOK"); });
            foreach (var d in b.LastDialogs) _out.WriteLine("seen: " + d);
            _out.WriteLine("Result " + r);
            foreach (var n in new[] { "Hel", "Hψ", "Htr", "Hve", "Ph", "Prh", "Design Heating Load", "θit" })
                _out.WriteLine(n + " = " + b.Get(s, n));
            Assert.Equal(Result.Succeeded, r);
        }
    }
}
