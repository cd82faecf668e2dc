// Stand-in for the Revit API (Autodesk.Revit.DB.Analysis), the host program: the energy analysis
// model. There is no geometry engine: the model returns the analysis spaces, surfaces and openings
// the document was given (Document.EnergyAnalysisSpaces), named as the host would name them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Analysis
{
    public enum EnergyAnalysisSurfaceType
    {
        Roof = 0,
        ExteriorWall = 1,
        InteriorWall = 2,
        Ceiling = 3,
        InteriorFloor = 4,
        ExteriorFloor = 5,
        Shading = 6,
        Air = 7,
        Underground = 8,
        Floor = 9,
        Wall = 10,
    }

    public enum gbXMLSurfaceType
    {
        InteriorWall,
        ExteriorWall,
        Roof,
        InteriorFloor,
        Shade,
        UndergroundWall,
        UndergroundSlab,
        Ceiling,
        Air,
        UndergroundCeiling,
        RaisedFloor,
        SlabOnGrade,
        FreestandingColumn,
        EmbeddedColumn,
    }

    public enum EnergyAnalysisOpeningType { Door, Window, Skylight, Air }

    public class EnergyAnalysisDetailModelOptions
    {
        public bool SimplifyCurtainSystems { get; set; }
        public bool IncludeShadingSurfaces { get; set; }
    }

    public class EnergyAnalysisDetailModel : Element
    {
        private List<EnergyAnalysisSpace> _spaces;

        /// <summary>Builds the model from the analysis spaces the document holds; needs an open transaction.</summary>
        public static EnergyAnalysisDetailModel Create(Document document, EnergyAnalysisDetailModelOptions options)
        {
            document.RequireTransaction();
            if (document.EnergyAnalysisSpaces.Count == 0)
                throw new InvalidOperationException("The energy analysis model could not be created: the model has no rooms or spaces.");
            EnergyAnalysisDetailModel model = document.AddElement(new EnergyAnalysisDetailModel());
            model._spaces = document.EnergyAnalysisSpaces.ToList();
            foreach (EnergyAnalysisSpace space in model._spaces)
            {
                model.Add(space);
                foreach (EnergyAnalysisSurface surface in space.Surfaces)
                {
                    model.Add(surface);
                    foreach (EnergyAnalysisOpening opening in surface.Openings) model.Add(opening);
                }
            }
            return model;
        }

        private void Add(Element element)
        {
            if (!element.IsValidObject) Document.AddElement(element);
        }

        internal override IEnumerable<Element> Dependents =>
            _spaces.Cast<Element>().Concat(GetAnalyticalSurfaces()).Concat(GetAnalyticalOpenings()).ToList();

        public IList<EnergyAnalysisSpace> GetAnalyticalSpaces() => _spaces.ToList();

        public IList<EnergyAnalysisSurface> GetAnalyticalSurfaces() => _spaces.SelectMany(s => s.Surfaces).ToList();

        public IList<EnergyAnalysisOpening> GetAnalyticalOpenings() => GetAnalyticalSurfaces().SelectMany(s => s.Openings).ToList();
    }

    public class EnergyAnalysisSpace : Element
    {
        /// <summary>Unique id of the room or space the analysis space was made from.</summary>
        public string CADObjectUniqueId { get; set; }
        public string SpaceName { get; set; }
        /// <summary>Area in square feet.</summary>
        public double Area { get; set; }
        public double InnerVolume { get; set; }
        public IList<EnergyAnalysisSurface> Surfaces { get; } = new List<EnergyAnalysisSurface>();

        public IList<EnergyAnalysisSurface> GetAnalyticalSurfaces() => Surfaces.ToList();
    }

    public abstract class EnergyAnalysisObject : Element
    {
        /// <summary>Unique id of the element the object was made from.</summary>
        public string CADObjectUniqueId { get; set; }
        /// <summary>The element the object was made from, in the host document or through a link.</summary>
        public LinkElementId OriginatingElementId { get; set; }
        public string OriginatingElementDescription { get; set; } = "";
        public double Height { get; set; }
        public double Width { get; set; }
        public IList<Polyloop> Polyloops { get; } = new List<Polyloop>();

        public IList<Polyloop> GetPolyloops() => Polyloops.ToList();

        public Polyloop GetPolyloop() => Polyloops.FirstOrDefault();
    }

    public class EnergyAnalysisSurface : EnergyAnalysisObject
    {
        public EnergyAnalysisSurfaceType SurfaceType { get; set; }
        public gbXMLSurfaceType Type { get; set; }
        public IList<EnergyAnalysisOpening> Openings { get; } = new List<EnergyAnalysisOpening>();

        public IList<EnergyAnalysisOpening> GetAnalyticalOpenings() => Openings.ToList();
    }

    public class EnergyAnalysisOpening : EnergyAnalysisObject
    {
        public EnergyAnalysisOpeningType OpeningType { get; set; }
    }
}

namespace Autodesk.Revit.DB
{
    /// <summary>A closed planar loop of points.</summary>
    public class Polyloop
    {
        private readonly List<XYZ> _points;

        public Polyloop(IList<XYZ> points) { _points = points.ToList(); }

        public IList<XYZ> GetPoints() => _points.ToList();

        public int NumberOfVertices => _points.Count;

        /// <summary>Area in square feet.</summary>
        public double ComputeArea() => AreaVector().GetLength() / 2;

        /// <summary>Unit normal, by the right-hand rule over the points' order.</summary>
        public XYZ Direction => AreaVector().Normalize();

        /// <summary>Area centroid of the planar loop.</summary>
        public XYZ Centroid
        {
            get
            {
                XYZ normal = Direction;
                XYZ origin = _points[0];
                XYZ sum = XYZ.Zero;
                double total = 0;
                for (int i = 1; i < _points.Count - 1; i++)
                {
                    double area = (_points[i] - origin).CrossProduct(_points[i + 1] - origin).DotProduct(normal) / 2;
                    sum += (origin + _points[i] + _points[i + 1]) / 3 * area;
                    total += area;
                }
                if (Math.Abs(total) < 1e-12)
                    return _points.Aggregate(XYZ.Zero, (a, p) => a + p) / _points.Count;
                return sum / total;
            }
        }

        private XYZ AreaVector()
        {
            XYZ sum = XYZ.Zero;
            for (int i = 0; i < _points.Count; i++)
                sum += _points[i].CrossProduct(_points[(i + 1) % _points.Count]);
            return sum;
        }
    }
}
