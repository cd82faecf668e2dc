/*
 * Sets up a small heated building as a test fixture. The constructor adds a level and then
 * configures the project by driving the add-in's own commands through Run. Run hands each dialog
 * that opens to a queued Ui step. The constructor then creates wall, window, floor and roof types
 * and gives them energy values with Set. Tests then call AddSpace for each room, followed by
 * AddWall, AddWindow and AddFloorAndRoof; these attach analysis surfaces to the space that
 * AddSpace registered, so AddSpace must come first. All lengths are taken in metres and converted
 * to feet through Ft and P.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using MelreRel.Revit.BuildingEnergy.Core;
using MelreRel.Revit.UnitUtilities;

namespace MelreRel.Tests.Support
{
    /// <summary>
    /// A small building in a stand-in document, configured as a user would configure it: the
    /// calculation standard chosen, the shared parameters created and the project data set through
    /// the add-in's own commands; then the energy values of the elements are set. Rooms are boxes of
    /// metres on one level; each has its analysis space with walls, floor, roof and openings named
    /// Orientation-Room[-Room2]-Exposure-Type.
    /// </summary>
    public class Building
    {
        /// <summary>
        /// Metres per foot; every metric length is divided by it, so the 0.4 m wall width becomes
        /// about 1.312 ft.
        /// </summary>
        public const double Ft = 0.3048;

        public UIApplication UiApp { get; }
        public Document Doc => UiApp.ActiveUIDocument.Document;
        public Level Level { get; }
        public WallType WallType { get; private set; }
        public FamilySymbol WindowType { get; private set; }
        public ElementType FloorType { get; private set; }
        public ElementType RoofType { get; private set; }
        public List<Space> Spaces { get; } = new List<Space>();

        public Building(string standard = "STR 2.01.02-2016")
        {
            var app = new Autodesk.Revit.ApplicationServices.Application();
            // The new metric project document is made the active UIDocument, which is where Doc
            // reads from.
            UiApp = new UIApplication(app) { ActiveUIDocument = new UIDocument(app.NewProjectDocument(UnitSystem.Metric)) };
            Level = Doc.AddElement(new Level { Name = "Level 1" }, BuiltInCategory.OST_Levels);
            // Configure runs three add-in commands before any type exists.
            Configure(standard);
            WallType = Doc.AddElement(new WallType { Name = "Exterior 400", FamilyName = "Basic Wall", Width = 0.4 / Ft }, BuiltInCategory.OST_Walls);
            WindowType = Doc.AddElement(new FamilySymbol { Name = "1200x1500", FamilyName = "Window" }, BuiltInCategory.OST_Windows);
            FloorType = Doc.AddElement(new FloorType { Name = "Slab 300", FamilyName = "Floor" }, BuiltInCategory.OST_Floors);
            RoofType = Doc.AddElement(new RoofType { Name = "Roof 400", FamilyName = "Basic Roof" }, BuiltInCategory.OST_Roofs);
            // Set throws if any of these names is missing on the type; the window gets zero for ki
            // and ke.
            Set(WallType, ("U-Value", 0.25), ("ki", 60000.0), ("ke", 60000.0), ("Rse", 0.04), ("Rsi", 0.13));
            Set(WindowType, ("U-Value", 1.1), ("ki", 0.0), ("ke", 0.0), ("Rse", 0.04), ("Rsi", 0.13));
            Set(FloorType, ("U-Value", 0.3), ("ki", 80000.0), ("ke", 80000.0), ("Rse", 0.04), ("Rsi", 0.17));
            Set(RoofType, ("U-Value", 0.15), ("ki", 20000.0), ("ke", 20000.0), ("Rse", 0.04), ("Rsi", 0.10));
        }

        /// <summary>Runs one of the add-in's Core actions behind the licence check, answering its dialogs with the steps.</summary>
        public Result Run(string action, params Action<Form>[] steps)
        {
            // Core.uiApp is static, so it points at whichever Building ran last.
            Core.uiApp = UiApp;
            Core core = new Core { action = action, transactionName = action };
            // Steps are queued before StartProtected because the dialogs open while it runs.
            // Disposing the Ui afterwards stops its polling timer.
            using (Ui ui = new Ui())
            {
                foreach (Action<Form> step in steps) ui.Then(step);
                core.StartProtected();
                LastDialogs = ui.Seen;
            }
            return core.Result;
        }

        /// <summary>
        /// LastDialogs is null until the first Run. After construction it holds the dialogs seen by
        /// the ProjectData run.
        /// </summary>
        public List<string> LastDialogs { get; private set; }

        /// <summary>
        /// Runs three commands in this order: choose the calculation standard from the list box,
        /// create shared parameters, then accept the project data dialog with OK.
        /// </summary>
        private void Configure(string standard)
        {
            Run("SelectCalculationStandard", form =>
            {
                var list = Ui.Find<ListBox>(form, "listBoxStandards");
                list.SelectedItem = standard;
                Ui.Click(form, "buttonOK");
            });
            Run("CreateSharedParameters");
            Run("ProjectData", form => Ui.Click(form, "buttonOK"));
        }

        /// <summary>Sets parameter values in a transaction of their own; temperatures are given in °C.</summary>
        public void Set(Element element, params (string name, object value)[] values)
        {
            // Uses one transaction per call. It is committed only after every value has been set,
            // because an exception leaves the using block before Commit.
            using (Transaction t = new Transaction(Doc))
            {
                t.Start("set");
                foreach (var (name, value) in values)
                {
                    Parameter p = element.LookupParameter(name) ?? throw new InvalidOperationException($"{name} is not on {element}");
                    bool ok;
                    switch (value)
                    {
                        case string s: ok = p.Set(s); break;
                        case int i: ok = p.Set(i); break;
                        case bool b: ok = p.Set(b ? 1 : 0); break;
                        default:
                            double d = Convert.ToDouble(value);
                            // Adds 273.15 to temperature parameters, so 20 °C is stored as 293.15.
                            ok = p.Definition.GetDataType() == SpecTypeId.HvacTemperature ? p.Set(d + 273.15) : p.Set(d);
                            break;
                    }
                    if (!ok) throw new InvalidOperationException($"{name} could not be set on {element}");
                }
                t.Commit();
            }
        }

        /// <summary>A heated box room x0..x1, y0..y1 [m], height [m], with its analysis space and no surfaces yet.</summary>
        public Space AddSpace(string number, double x0, double y0, double x1, double y1, double height, bool heated = true, double teta = 20)
        {
            Space space = Doc.AddElement(new Space { LevelId = Level.Id }, BuiltInCategory.OST_MEPSpaces);
            space.Number = number;
            space.Name = "Room " + number;
            // Converts square metres to square feet: a 5 x 4 m room gives 20 / 0.3048² ≈ 215.28.
            space.Area = (x1 - x0) * (y1 - y0) / Ft / Ft;
            // Volume is divided by Ft three times, once per dimension.
            space.Volume = (x1 - x0) * (y1 - y0) * height / Ft / Ft / Ft;
            space.AddParameter(BuiltInParameter.ROOM_HEIGHT, height / Ft);
            space.AddParameter(BuiltInParameter.ROOM_OUTDOOR_AIRFLOW_PARAM, 0.0);
            space.AddParameter(BuiltInParameter.ROOM_DESIGN_HEATING_LOAD_PARAM);
            space.AddParameter(BuiltInParameter.ROOM_DESIGN_COOLING_LOAD_PARAM);
            // The location point is the centre of the footprint at floor level.
            space.Location = new LocationPoint(P(x0 + (x1 - x0) / 2, y0 + (y1 - y0) / 2, 0));
            space.BoundingBox = new BoundingBoxXYZ(P(x0, y0, 0), P(x1, y1, height));
            // heated sets both "Warm space" and "Heated space", and teta sets both θit and θitwe.
            Set(space, ("Energy Analysis", true), ("Warm space", heated), ("Heated space", heated), ("θit", teta), ("θitwe", teta), ("Floor Number", 1));
            // The analysis space is linked to the room by UniqueId, which is the key AnalysisSpace
            // looks it up by.
            Doc.EnergyAnalysisSpaces.Add(new EnergyAnalysisSpace { CADObjectUniqueId = space.UniqueId, SpaceName = space.Name, Area = space.Area });
            Spaces.Add(space);
            return space;
        }

        /// <summary>
        /// Single throws if the space was never passed to AddSpace.
        /// </summary>
        public EnergyAnalysisSpace AnalysisSpace(Space space) => Doc.EnergyAnalysisSpaces.Single(s => s.CADObjectUniqueId == space.UniqueId);

        /// <summary>
        /// A wall from a to b [m, at z = 0] of the given height, facing the outward direction, as a
        /// surface of the space named orientation-room[-other]-exposure-W.
        /// </summary>
        public EnergyAnalysisSurface AddWall(Space space, string orientation, (double x, double y) a, (double x, double y) b, double height, XYZ outward, string exposure = "E", Space other = null, Wall wall = null)
        {
            // Passing an existing wall reuses it, for example for a wall shared by two rooms, and
            // skips creating the geometry.
            if (wall == null)
            {
                wall = Doc.AddElement(new Wall { LevelId = Level.Id, Orientation = outward }, BuiltInCategory.OST_Walls);
                wall.ChangeTypeId(WallType.Id);
                wall.Location = new LocationCurve(Line.CreateBound(P(a.x, a.y, 0), P(b.x, b.y, 0)));
                wall.BoundingBox = new BoundingBoxXYZ(P(Math.Min(a.x, b.x), Math.Min(a.y, b.y), 0), P(Math.Max(a.x, b.x), Math.Max(a.y, b.y), height));
            }
            // Plan length in metres: from (0,0) to (3,4) gives 5.
            double length = Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y));
            // For example, orientation "N", room "1", other room "2" and exposure "I" give
            // "N-1-2-I-W"; without another room the name is "N-1-E-W".
            string name = $"{orientation}-{space.Number}-{(other != null ? other.Number + "-" : "")}{exposure}-W";
            // Points ordered so that the right-hand normal points outward.
            var points = new[] { P(a.x, a.y, 0), P(b.x, b.y, 0), P(b.x, b.y, height), P(a.x, a.y, height) };
            var loop = new Polyloop(points);
            // If the loop's normal points away from outward, the corners are reversed so that it
            // faces outward.
            if (loop.Direction.DotProduct(outward) < 0) loop = new Polyloop(Enumerable.Reverse(points).ToList());
            // Exposure "I" makes an interior wall; any other exposure makes an exterior wall.
            return AddSurface(space, name, wall, exposure == "I" ? EnergyAnalysisSurfaceType.InteriorWall : EnergyAnalysisSurfaceType.ExteriorWall,
                exposure == "I" ? gbXMLSurfaceType.InteriorWall : gbXMLSurfaceType.ExteriorWall, height, length, loop);
        }

        /// <summary>A window of width x height [m] in the middle of a wall surface.</summary>
        public EnergyAnalysisOpening AddWindow(EnergyAnalysisSurface wallSurface, double width, double height)
        {
            // The cast needs a surface made by AddWall, whose originating element is a Wall.
            Wall wall = (Wall)Doc.GetElement(wallSurface.OriginatingElementId.HostElementId);
            FamilyInstance window = Doc.AddElement(new FamilyInstance { Host = wall, FacingOrientation = wall.Orientation, LevelId = Level.Id }, BuiltInCategory.OST_Windows);
            window.ChangeTypeId(WindowType.Id);
            // The window is centred on the wall loop's centroid. along runs from the first to the
            // second corner and is scaled to half the width in feet, so 1.2 m gives about 1.97 ft.
            XYZ c = wallSurface.GetPolyloop().Centroid;
            XYZ along = (wallSurface.GetPolyloop().GetPoints()[1] - wallSurface.GetPolyloop().GetPoints()[0]).Normalize() * (width / 2 / Ft);
            XYZ up = XYZ.BasisZ * (height / 2 / Ft);
            // The opening takes the wall surface's name.
            var opening = new EnergyAnalysisOpening
            {
                Name = wallSurface.Name,
                OpeningType = EnergyAnalysisOpeningType.Window,
                OriginatingElementId = new LinkElementId(window.Id),
                CADObjectUniqueId = window.UniqueId,
                OriginatingElementDescription = "Window: 1200x1500",
                Height = height / Ft,
                Width = width / Ft,
            };
            // Corners go bottom-left, bottom-right, top-right, top-left around the centre.
            opening.Polyloops.Add(new Polyloop(new[] { c - along - up, c + along - up, c + along + up, c - along + up }));
            wallSurface.Openings.Add(opening);
            return opening;
        }

        /// <summary>The floor (on the ground) and the roof of a box room.</summary>
        public void AddFloorAndRoof(Space space, double x0, double y0, double x1, double y1, double height)
        {
            Floor floor = Doc.AddElement(new Floor { LevelId = Level.Id }, BuiltInCategory.OST_Floors);
            floor.ChangeTypeId(FloorType.Id);
            floor.AddParameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM, 0.0);
            // The floor corners wind opposite to the roof's, so by the right-hand rule the floor
            // faces down and the roof faces up. Height is the y extent and width is the x extent.
            AddSurface(space, $"B-{space.Number}-E-F", floor, EnergyAnalysisSurfaceType.ExteriorFloor, gbXMLSurfaceType.SlabOnGrade, y1 - y0, x1 - x0,
                new Polyloop(new[] { P(x0, y0, 0), P(x0, y1, 0), P(x1, y1, 0), P(x1, y0, 0) }));
            RoofBase roof = Doc.AddElement(new FootPrintRoof { LevelId = Level.Id }, BuiltInCategory.OST_Roofs);
            roof.ChangeTypeId(RoofType.Id);
            AddSurface(space, $"T-{space.Number}-E-R", roof, EnergyAnalysisSurfaceType.Roof, gbXMLSurfaceType.Roof, y1 - y0, x1 - x0,
                new Polyloop(new[] { P(x0, y0, height), P(x1, y0, height), P(x1, y1, height), P(x0, y1, height) }));
        }

        /// <summary>
        /// Converts height and width from metres to feet, and uses the origin element's category
        /// name as the description.
        /// </summary>
        private EnergyAnalysisSurface AddSurface(Space space, string name, Element origin, EnergyAnalysisSurfaceType surfaceType, gbXMLSurfaceType type, double height, double width, Polyloop loop)
        {
            var surface = new EnergyAnalysisSurface
            {
                Name = name,
                SurfaceType = surfaceType,
                Type = type,
                OriginatingElementId = new LinkElementId(origin.Id),
                CADObjectUniqueId = origin.UniqueId,
                OriginatingElementDescription = origin.Category.Name,
                Height = height / Ft,
                Width = width / Ft,
            };
            surface.Polyloops.Add(loop);
            // Throws, through AnalysisSpace, if the space has no registered analysis space.
            AnalysisSpace(space).Surfaces.Add(surface);
            return surface;
        }

        /// <summary>
        /// Converts a point given in metres to internal feet.
        /// </summary>
        public static XYZ P(double x, double y, double z) => new XYZ(x / Ft, y / Ft, z / Ft);

        /// <summary>A value read back in display units (°C for temperatures, W for powers).</summary>
        public double Get(Element element, string name)
        {
            Parameter p = element.LookupParameter(name);
            // Returns NaN for a missing parameter rather than throwing, unlike Set.
            return p == null ? double.NaN : UnitsFromApiConversionExtensionMethods.To_Parameter_Dut(p.AsDouble(), p);
        }
    }
}
