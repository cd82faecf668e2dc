/*
 * Lets hash-based collections compare Revit lines, using LineUtils for equality and hashing the
 * joined text of both endpoints.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace MelreRel.Geometry;
public class LineComparer : IEqualityComparer<Line>
{
    public bool Equals(Line x, Line y)
    {
        return LineUtils.AreLinesEqual(x, y);
    }

    public int GetHashCode(Line obj)
    {
        try
        {
            var end0 = CurveUtils.GetEndPoint(obj, 0);
            var end1 = CurveUtils.GetEndPoint(obj, 1);
            return
            $"{end0}{end1}"
                .GetHashCode();
        }
        catch
        {
        }

        // Reached only when reading an endpoint throws, so the line falls back to its own hash.
        return obj.GetHashCode();
    }
}
