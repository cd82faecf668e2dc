using Autodesk.Revit.DB;
using Microsoft.VisualBasic;

namespace MelreRel.Geometry;

public static class LineUtils
{
    /// <summary>Lines closer than this, in internal units (feet), count as the same.</summary>
    public const double Tolerance = 1e-6;

    /// <summary>
    /// True when both lines have the same end points within the tolerance, in either order, so a
    /// reversed edge of a neighbouring loop counts as equal.
    /// </summary>
    public static bool AreLinesEqual(Line a, Line b)
    {
        if (a == null || b == null) return false;
        XYZ a0 = CurveUtils.GetEndPoint(a, 0), a1 = CurveUtils.GetEndPoint(a, 1);
        XYZ b0 = CurveUtils.GetEndPoint(b, 0), b1 = CurveUtils.GetEndPoint(b, 1);
        return (a0.IsAlmostEqualTo(b0, Tolerance) && a1.IsAlmostEqualTo(b1, Tolerance))
            || (a0.IsAlmostEqualTo(b1, Tolerance) && a1.IsAlmostEqualTo(b0, Tolerance));
    }

    /// <summary>True for a line along Z, False for any other direction, UseDefault when the line has no direction.</summary>
    public static TriState IsLineVertical(Line line)
    {
        XYZ vector = CurveUtils.GetEndPoint(line, 1) - CurveUtils.GetEndPoint(line, 0);
        if (vector.IsZeroLength()) return TriState.UseDefault;
        XYZ direction = vector.Normalize();
        return System.Math.Abs(System.Math.Abs(direction.Z) - 1) < Tolerance ? TriState.True : TriState.False;
    }
}
