using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace MelreRel.Geometry;

public static class PolyLoopUtils
{
    /// <summary>The loop's edges as lines, the closing edge included; points that coincide make no line.</summary>
    public static IEnumerable<Line> GetLines(Application app, Polyloop loop)
    {
        IList<XYZ> points = loop.GetPoints();
        List<Line> lines = new List<Line>();
        for (int i = 0; i < points.Count; i++)
        {
            XYZ start = points[i];
            XYZ end = points[(i + 1) % points.Count];
            if (start.DistanceTo(end) > LineUtils.Tolerance)
                lines.Add(Line.CreateBound(start, end));
        }
        return lines;
    }

    /// <summary>Sum of the edge lengths, closing edge included, in feet.</summary>
    public static double GetPerimeter(this Polyloop loop)
    {
        IList<XYZ> points = loop.GetPoints();
        double perimeter = 0;
        for (int i = 0; i < points.Count; i++)
            perimeter += points[i].DistanceTo(points[(i + 1) % points.Count]);
        return perimeter;
    }
}
