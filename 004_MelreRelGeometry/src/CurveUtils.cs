using Autodesk.Revit.DB;

namespace MelreRel.Geometry;

public static class CurveUtils
{
    /// <summary>End point 0 (start) or 1 (end) of the curve.</summary>
    public static XYZ GetEndPoint(Curve curve, int index)
    {
        return curve.GetEndPoint(index);
    }

    /// <summary>True when both end points lie at the same height.</summary>
    public static bool IsHorizontal(Curve curve)
    {
        return System.Math.Abs(GetEndPoint(curve, 0).Z - GetEndPoint(curve, 1).Z) < LineUtils.Tolerance;
    }
}
