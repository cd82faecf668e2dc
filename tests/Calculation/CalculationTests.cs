using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using ClosedXML.Excel;
using MelreRel.Revit.Extentions.Common.Controls;
using MelreRel.Revit.Extentions.Common.Normatives;
using MelreRel.Revit.Extentions.Export;
using MelreRel.Tests.Configuration;
using MelreRel.Tests.Support;
using Xunit;

namespace MelreRel.Tests.Calculation
{
    /// <summary>
    /// The calculation commands on a room 4 × 5 m, 3 m high (STR standard, residential project
    /// data): four exterior walls U 0.25 (the north one with the 1.1 orientation factor), a
    /// 1.2 × 1.5 m window U 1.1 in the south wall, a floor U 0.3 and a roof U 0.15, so
    /// Hel = 0.25·(10.2 + 15 + 13.2 + 15) + 1.1·1.8 + 0.3·20 + 0.15·20 = 24.33 W/K.
    /// Thermal bridges: Ψ 0.1 along the south wall (4 m), Ψ 0.05 round the window (5.4 m) and
    /// Ψ_c 0.05 on every wall along the four 3 m corners: Hψ = 0.4 + 0.27 + 0.6 = 1.27 W/K.
    /// </summary>
    public class CalculationTests
    {
        private const double Hel = 24.33, Hpsi = 1.27, Htr = Hel + Hpsi;
        private const double KWh = 3.6e6 / 0.09290304;

        private static Building OneRoom(out Space room, string standard = "STR 2.01.02-2016")
        {
            var b = new Building(standard);
            room = b.AddSpace("101", 0, 0, 4, 5, 3);
            var south = b.AddWall(room, "S", (0, 0), (4, 0), 3, new XYZ(0, -1, 0));
            var walls = new[]
            {
                south,
                b.AddWall(room, "E", (4, 0), (4, 5), 3, new XYZ(1, 0, 0)),
                b.AddWall(room, "N", (4, 5), (0, 5), 3, new XYZ(0, 1, 0)),
                b.AddWall(room, "W", (0, 5), (0, 0), 3, new XYZ(-1, 0, 0)),
            };
            var window = b.AddWindow(south, 1.2, 1.5);
            b.AddFloorAndRoof(room, 0, 0, 4, 5, 3);
            foreach (var wall in walls) b.Set(b.Doc.GetElement(wall.OriginatingElementId.HostElementId), ("Ψ_c", 0.05));
            b.Set(b.Doc.GetElement(south.OriginatingElementId.HostElementId), ("Ψ", 0.1));
            b.Set(b.Doc.GetElement(window.OriginatingElementId.HostElementId), ("Ψ", 0.05));
            return b;
        }

        private static void OkAnalyticalSpaces(Form form) => Ui.Click(form, "buttonOK");

        /// <summary>Office project data (5 days a week, 12 heating and 12 HVAC hours) for the one-month energy.</summary>
        private static void OfficeData(Building b)
        {
            b.Run("ProjectData", f =>
            {
                ListBox list = Ui.Find<ListBox>(f, "listBoxData");
                list.SelectedItem = list.Items.Cast<object>().First(i => i.ToString().Contains("Office"));
                Ui.Click(f, "buttonOK");
            });
            b.Run("EnergyFor1MonthConfig", f => Ui.Click(f, "buttonOK"));
        }

        [Fact]
        public void Heating_power_writes_the_design_heating_load_of_the_room()
        {
            var b = OneRoom(out Space room);
            // An analysis space whose room no longer resolves is skipped.
            b.Doc.EnergyAnalysisSpaces.Add(new Autodesk.Revit.DB.Analysis.EnergyAnalysisSpace { CADObjectUniqueId = "deleted-room" });
            b.Run("PowerCalculationConfig", f => Ui.Click(f, "buttonOK"));

            Assert.Equal(Result.Succeeded, b.Run("PowerCalculation", OkAnalyticalSpaces));

            Assert.Equal(Hel, b.Get(room, "Hel"), 6);
            Assert.Equal(Hpsi, b.Get(room, "Hψ"), 6);
            Assert.Equal(Htr, b.Get(room, "Htr"), 6);
            Assert.Equal(1.1, b.Get(room, "Dkc"), 6);
            // θet −23 °C: Ph = (Htr + Hve)·43 K.
            double ph = (Htr + b.Get(room, "Hve")) * 43;
            Assert.Equal(ph, b.Get(room, "Ph"), 6);
            Assert.Equal(ph, b.Get(room, "Design Heating Load"), 6);
        }

        [Fact]
        public void Cooling_power_writes_the_design_cooling_load_of_the_room()
        {
            var b = OneRoom(out Space room);
            b.Run("PowerCalculationCoolConfig", f => Ui.Click(f, "buttonOK"));

            Assert.Equal(Result.Succeeded, b.Run("PowerCalculationCool", OkAnalyticalSpaces));

            // θet 28 °C against 20 °C inside: the load is the transmission and ventilation gain.
            Assert.Equal((Htr + b.Get(room, "Hve")) * 8, b.Get(room, "Design Cooling Load"), 6);
        }

        [Fact]
        public void Energy_for_one_month_writes_the_monthly_results_on_the_room_and_the_project()
        {
            var b = OneRoom(out Space room);
            foreach (var wall in b.AnalysisSpace(room).Surfaces.Where(s => s.Name.EndsWith("-W")))
                b.Set(b.Doc.GetElement(wall.OriginatingElementId.HostElementId), ("α", 0.6));
            b.Run("EnergyFor1MonthConfig", f => Ui.Click(f, "buttonOK"));

            Assert.Equal(Result.Succeeded, b.Run("EnergyFor1Month", OkAnalyticalSpaces));

            // Opaque walls: Rse·U·A·(α·Is − 0.5·45) with January's Is N 10, E 17, S 38, W 17 W/m²;
            // the sky takes more than the sun gives on all but the south wall.
            double sop = 0.04 * 0.25 * (12 * (0.6 * 10 - 22.5) + 2 * 15 * (0.6 * 17 - 22.5) + 10.2 * (0.6 * 38 - 22.5));
            Assert.Equal(sop, b.Get(room, "Φsop"), 6);

            // January, θet −4.9 °C, 31 days of 24 h.
            double qtr = Htr * 24.9 * 31 * 24 / 1000;
            // Results are kept to three decimals.
            Assert.Equal(qtr, Q(b, room, "Qtr"), 2);
            double qh = Q(b, room, "Qtr") + Q(b, room, "Qve") - b.Get(room, "ηgnh") * Q(b, room, "Qgain");
            Assert.Equal(qh, Q(b, room, "Qh"), 2);
            Assert.Equal(Q(b, room, "Qh"), Q(b, b.Doc.ProjectInformation, "Qh"), 6);
        }

        [Fact]
        public void An_ntvp_typed_in_project_data_is_read_as_typed_and_energy_is_shown_in_kWh()
        {
            var b = OneRoom(out Space room);
            b.Run("ProjectData", f =>
            {
                ConfigurationTests.Edit(f, "ntv", "0");
                ConfigurationTests.Edit(f, "ntvp", "1.5");
                Ui.Click(f, "buttonOK");
            });
            b.Run("EnergyFor1MonthConfig", f => Ui.Click(f, "buttonOK"));

            Assert.Equal(Result.Succeeded, b.Run("EnergyFor1Month", OkAnalyticalSpaces));

            // 1.5 l/(s·m²) on 20 m² of a 60 m³ room: 1.5 · 3.6 · 20 / 60 = 1.8 air changes per hour.
            Assert.Equal(1.8, b.Get(room, "ntv"), 6);
            Assert.Equal(Htr * 24.9 * 31 * 24 / 1000, (double)BidBrowserModify2.GetCellValue(room.LookupParameter("Qtr")), 2);
        }

        [Fact]
        public void Mechanical_ventilation_loses_energy_only_in_its_hours()
        {
            var b = OneRoom(out Space room);
            b.Set(room, ("Mechanical ventilation", true), ("Outdoor Airflow", 1.0));
            OfficeData(b);

            Assert.Equal(Result.Succeeded, b.Run("EnergyFor1Month", OkAnalyticalSpaces));

            // Office: 12 HVAC hours on each of the 250/365·31 usage days of January, none at weekends.
            double qev = b.Get(room, "Hev") * (b.Get(room, "θit_WD") + 4.9) * 250.0 / 365 * 31 * 12 / 1000;
            Assert.True(qev > 1);
            Assert.Equal(qev, Q(b, room, "Qev"), 2);
        }

        [Fact]
        public void Energy_for_the_season_counts_its_days()
        {
            var b = OneRoom(out Space room);
            b.Run("EnergyForSeasonConfig", f => Ui.Click(f, "buttonOK"));

            Assert.Equal(Result.Succeeded, b.Run("EnergyForSeason", OkAnalyticalSpaces));

            // 225 days at a mean of 0.3 °C.
            Assert.Equal(Htr * 19.7 * 225 * 24 / 1000, Q(b, room, "Qtr"), 2);
        }

        [Fact]
        public void Energy_for_twelve_months_writes_the_monthly_table_to_a_workbook()
        {
            var b = OneRoom(out Space room);
            b.Run("EnergyFor12MonthsConfig", f =>
            {
                Ui.Find<ListBox>(f, "listBoxData").SelectedItem = Ui.Find<ListBox>(f, "listBoxData").Items.Cast<object>().First(i => i.ToString().Contains("Per space"));
                Ui.Click(f, "buttonOK");
            });

            Assert.Equal(Result.Succeeded, b.Run("EnergyFor12Months"));

            double[] teta = { -4.9, -4.2, -0.3, 6.1, 12.4, 15.8, 17.3, 16.4, 11.8, 6.6, 1.4, -2.4 };
            int[] days = Enumerable.Range(1, 12).Select(m => DateTime.DaysInMonth(DateTime.Now.Year, m)).ToArray();
            using (var workbook = new XLWorkbook(Excel.LastExportedFile))
            {
                var rows = workbook.Worksheet(1).RowsUsed().ToList();
                var header = rows[0].Cells().Select(c => c.GetString()).ToList();
                var tetaRow = rows.First(r => r.Cell(2).GetString() == "θet");
                var qtrRow = rows.First(r => r.Cell(2).GetString() == "Qtr");
                for (int m = 1; m <= 12; m++)
                {
                    int column = header.IndexOf("M" + m.ToString("00")) + 1;
                    Assert.Equal(teta[m - 1], tetaRow.Cell(column).GetDouble(), 6);
                    Assert.InRange(qtrRow.Cell(column).GetDouble() - Htr * (20 - teta[m - 1]) * days[m - 1] * 24 / 1000, -0.001, 0.001);
                }
            }
            // The project keeps December.
            Assert.Equal(-2.4, b.Get(b.Doc.ProjectInformation, "θet"), 6);
        }

        [Fact]
        public void An_unheated_neighbour_settles_between_the_outside_and_the_heated_room()
        {
            var b = OneRoom(out Space heated);
            Space cold = b.AddSpace("102", 4, 0, 8, 5, 3, heated: false);
            var shared = b.AnalysisSpace(heated).Surfaces.Single(s => s.Name == "E-101-E-W");
            shared.Name = "E-101-102-I-W";
            shared.SurfaceType = Autodesk.Revit.DB.Analysis.EnergyAnalysisSurfaceType.InteriorWall;
            Wall wall = (Wall)b.Doc.GetElement(shared.OriginatingElementId.HostElementId);
            b.AddWall(cold, "W", (4, 5), (4, 0), 3, new XYZ(-1, 0, 0), "I", heated, wall);
            b.AddWall(cold, "S", (4, 0), (8, 0), 3, new XYZ(0, -1, 0));
            b.AddWall(cold, "E", (8, 0), (8, 5), 3, new XYZ(1, 0, 0));
            b.AddWall(cold, "N", (8, 5), (4, 5), 3, new XYZ(0, 1, 0));
            b.AddFloorAndRoof(cold, 4, 0, 8, 5, 3);
            b.Run("PowerCalculationConfig", f => Ui.Click(f, "buttonOK"));

            Assert.Equal(Result.Succeeded, b.Run("PowerCalculation", OkAnalyticalSpaces));

            // The shared wall: 15 m², U corrected for an inside surface, 1/(1/0.25 − 0.04 + 0.13),
            // plus its Ψ_c corners (0.05 along two 3 m edges shared with the heated room's walls
            // are the heated room's); to the outside 0.25·(12·1.1 + 15 + 12) + 0.3·20 + 0.15·20.
            double toHeated = 15 / (1 / 0.25 - 0.04 + 0.13);
            double toOutside = 0.25 * (12 * 1.1 + 15 + 12) + 6 + 3 + b.Get(cold, "Hψ") + b.Get(cold, "Hve");
            double expected = (toHeated * 20 + toOutside * -23) / (toHeated + toOutside);
            Assert.Equal(expected, b.Get(cold, "θit"), 1);
            Assert.InRange(b.Get(cold, "θit"), -23, 20);
        }

        [Fact]
        public void The_weekend_loss_to_a_neighbour_follows_its_weekend_temperature()
        {
            var b = OneRoom(out Space room, "DIN V 18599");
            Space next = b.AddSpace("102", 4, 0, 8, 5, 3);
            var shared = b.AnalysisSpace(room).Surfaces.Single(s => s.Name == "E-101-E-W");
            shared.Name = "E-101-102-I-W";
            shared.SurfaceType = Autodesk.Revit.DB.Analysis.EnergyAnalysisSurfaceType.InteriorWall;
            b.AddWall(next, "W", (4, 5), (4, 0), 3, new XYZ(-1, 0, 0), "I", room, (Wall)b.Doc.GetElement(shared.OriginatingElementId.HostElementId));
            b.AddWall(next, "S", (4, 0), (8, 0), 3, new XYZ(0, -1, 0));
            b.AddWall(next, "E", (8, 0), (8, 5), 3, new XYZ(1, 0, 0));
            b.AddWall(next, "N", (8, 5), (4, 5), 3, new XYZ(0, 1, 0));
            b.AddFloorAndRoof(next, 4, 0, 8, 5, 3);
            OfficeData(b);
            Assert.Equal(Result.Succeeded, b.Run("EnergyFor1Month", OkAnalyticalSpaces));
            double qel = Q(b, room, "Qel"), weekend = b.Get(next, "θit_WE");

            // The neighbour is kept cooler at weekends only.
            b.Set(next, ("θitwe", 16.0));
            Assert.Equal(Result.Succeeded, b.Run("EnergyFor1Month", OkAnalyticalSpaces));

            // The shared wall, 15 / (1/0.25 − 0.04 + 0.13) W/K, on January's 115/365·31 weekend days.
            double change = 15 / (1 / 0.25 - 0.04 + 0.13) * (weekend - b.Get(next, "θit_WE")) * 115.0 / 365 * 31 * 24 / 1000;
            Assert.True(change > 1);
            Assert.Equal(change, Q(b, room, "Qel") - qel, 2);
        }

        [Fact]
        public void A_room_with_external_doors_and_no_area_per_person_has_no_door_loss()
        {
            var b = OneRoom(out Space room);
            b.Set(room, ("Special Mark", "T"));
            b.Run("PowerCalculationConfig", f => Ui.Click(f, "buttonOK"));

            Assert.Equal(Result.Succeeded, b.Run("PowerCalculation", OkAnalyticalSpaces));

            Assert.Equal(0, b.Get(room, "Hde"));
            Assert.Equal((Htr + b.Get(room, "Hve")) * 43, b.Get(room, "Design Heating Load"), 6);
        }

        /// <summary>
        /// A room 10 × 10 m, 3 m high, with walls U 0.25 and 0.4 m thick and a floor whose analysis
        /// surface is an underground slab; λgr 2 W/(m·K), periodic penetration depth δ 2 m.
        /// </summary>
        private static Building GroundRoom(out Space room, out Autodesk.Revit.DB.Analysis.EnergyAnalysisSurface floor)
        {
            var b = new Building();
            room = b.AddSpace("101", 0, 0, 10, 10, 3);
            b.AddWall(room, "S", (0, 0), (10, 0), 3, new XYZ(0, -1, 0));
            b.AddWall(room, "E", (10, 0), (10, 10), 3, new XYZ(1, 0, 0));
            b.AddWall(room, "N", (10, 10), (0, 10), 3, new XYZ(0, 1, 0));
            b.AddWall(room, "W", (0, 10), (0, 0), 3, new XYZ(-1, 0, 0));
            b.AddFloorAndRoof(room, 0, 0, 10, 10, 3);
            floor = b.AnalysisSpace(room).Surfaces.Single(s => s.Name == "B-101-E-F");
            floor.Type = Autodesk.Revit.DB.Analysis.gbXMLSurfaceType.UndergroundSlab;
            return b;
        }

        [Fact]
        public void A_basement_floor_loses_heat_by_its_depth_and_its_walls_thickness()
        {
            var b = GroundRoom(out Space room, out var floor);
            // The room lies 3 m below the ground, its walls in the soil; the floor is U 1.0.
            floor.Name = "B-101-U-F";
            foreach (var wall in b.AnalysisSpace(room).Surfaces.Where(s => s.Name.EndsWith("-W")))
            {
                wall.Name = wall.Name.Replace("-E-", "-U-");
                wall.SurfaceType = Autodesk.Revit.DB.Analysis.EnergyAnalysisSurfaceType.Wall;
                wall.Type = Autodesk.Revit.DB.Analysis.gbXMLSurfaceType.UndergroundWall;
            }
            b.Set(b.FloorType, ("U-Value", 1.0));
            b.Set(b.Doc.ProjectInformation, ("Ground Elevation", 3 / Building.Ft));
            b.Run("PowerCalculationConfig", f => Ui.Click(f, "buttonOK"));

            Assert.Equal(Result.Succeeded, b.Run("PowerCalculation", OkAnalyticalSpaces));

            // EN ISO 13370. Walls, h 3 m, dw = λ/U = 8 m, dt = 0.4 + 8 m:
            // 120 m² · 2λ/(πh) · (1 + 0.5dt/(dt + h)) · ln(h/dw + 1).
            double walls = 120 * 4 / (Math.PI * 3) * (1 + 0.5 * 8.4 / 11.4) * Math.Log(3 / 8.0 + 1);
            // Floor, z 3 m, dt = 0.4 + λ/U = 2.4 m, B' = 100 / (0.5 · 40) = 5 m:
            // 100 m² · 2λ/(πB' + dt + 0.5z) · ln(πB'/(dt + 0.5z) + 1).
            double slab = 100 * 4 / (Math.PI * 5 + 2.4 + 1.5) * Math.Log(Math.PI * 5 / 3.9 + 1);
            Assert.Equal(walls + slab, b.Get(room, "Hg"), 6);
        }

        [Fact]
        public void Edge_insulation_lowers_the_ground_loss_of_a_floor_once()
        {
            var b = GroundRoom(out Space room, out var floor);
            // Horizontal edge insulation 1 m wide, 0.1 m thick, λ 0.04 W/(m·K).
            b.Set(b.Doc.GetElement(floor.OriginatingElementId.HostElementId), ("Dh", 1 / Building.Ft), ("d_h", 0.1 / Building.Ft), ("λh", 0.04));
            b.Run("PowerCalculationConfig", f => Ui.Click(f, "buttonOK"));

            Assert.Equal(Result.Succeeded, b.Run("PowerCalculation", OkAnalyticalSpaces));

            // EN ISO 13370: P 40 m, B' 5 m, dt = λ/U = 6.67 m ≥ B', so Uo = λ/(0.457B' + dt);
            // d' = (d/λh − d/λ)·λ = 4.9 m, ΔΨ = −λ/π · (ln(D/dt + 1) − ln(D/(dt + d') + 1)).
            double dt = 2 / 0.3, d = 4.9;
            double uo = 2 / (0.457 * 5 + dt);
            double dPsi = -2 / Math.PI * (Math.Log(1 / dt + 1) - Math.Log(1 / (dt + d) + 1));
            Assert.Equal(100 * (uo + 2 * dPsi / 5), b.Get(room, "Hg"), 6);
            double e = Math.Exp(-1 / 2.0);
            Assert.Equal(0.37 * 40 * 2 * ((1 - e) * Math.Log(2 / (dt + d) + 1) + e * Math.Log(2 / dt + 1)), b.Get(room, "Hge"), 6);
        }

        [Theory]
        [InlineData("STR 2.01.02-2016")]
        [InlineData("DIN V 18599")]
        [InlineData("ISO 13790")]
        public void The_standard_chooses_how_set_back_lowers_the_inside_temperature(string standard)
        {
            // Office project data: 5 days a week, 12 heating hours, weekends off, set-back 4 K
            // on weekdays and 6 K on weekends.
            var b = OneRoom(out Space room, standard);
            OfficeData(b);

            Assert.Equal(Result.Succeeded, b.Run("EnergyFor1Month", OkAnalyticalSpaces));

            double tau = b.Get(room, "τ"), wd = b.Get(room, "θit_WD"), we = b.Get(room, "θit_WE");
            double insideToMean = 20 - b.Get(b.Doc.ProjectInformation, "θetm");
            switch (standard.Split(' ')[0])
            {
                case "STR":
                    // The 168-hour mean: (5·12·20 + 5·12·16 + 2·24·14)/168.
                    Assert.Equal(2832.0 / 168, wd, 6);
                    Assert.Equal(wd, we, 6);
                    break;
                case "DIN":
                    Assert.Equal(Math.Max(20 - 0.13 * 12 / 24 * Math.Exp(-tau / 250) * insideToMean, 18), wd, 6);
                    Assert.Equal(Math.Max(20 - 0.2 * (1 - 0.4 * tau / 250) * insideToMean, 14), we, 6);
                    break;
                case "ISO":
                    // τ lies between 0.2 and 3 times the daily off-time but below 3 times the
                    // weekend: the set point stays.
                    Assert.InRange(tau, 2.4, 144);
                    Assert.Equal(20, wd, 6);
                    Assert.Equal(20, we, 6);
                    break;
            }
        }

        [Fact]
        public void A_calculation_stops_with_its_message_when_input_is_missing()
        {
            var b = OneRoom(out Space room);
            b.Run("EnergyFor1MonthConfig", f => Ui.Click(f, "buttonOK"));
            ProjectInfo info = b.Doc.ProjectInformation;

            // A location the normative tables do not list: no θet table for the project.
            b.Set(info, ("Location", "Nowhere"));
            Assert.Equal(Result.Failed, b.Run("EnergyFor1Month", f => Ui.Click(f, "OK")));
            Assert.Equal(new[] { "Energy model initialization failed." }, b.LastDialogs);
            b.Set(info, ("Location", "Vilnius"));

            // qot below 0.1.
            b.Set(info, ("qot", 0.05));
            Assert.NotEqual(Result.Succeeded, b.Run("EnergyFor1Month", f => Ui.Click(f, "OK")));
            Assert.Equal(" qot value must be double type", b.LastDialogs.Single());
            b.Set(info, ("qot", 7.0));

            // No calculation standard chosen.
            b.Set(info, (CalculationStandard.CalculationStandard_ParameterName, ""));
            Assert.NotEqual(Result.Succeeded, b.Run("PowerCalculation", f => Ui.Click(f, "OK")));
            Assert.Contains("Getting square meters.", b.LastDialogs.Single());
            Assert.Equal(0, b.Get(room, "Design Heating Load"));
        }

        /// <summary>An energy result in kWh.</summary>
        private static double Q(Building b, Element element, string name) => element.LookupParameter(name).AsDouble() / KWh;
    }
}
