using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Microsoft.VisualBasic;

namespace MelreRel.Geometry;

public static class VectorUtils
{
    /// <summary>Unit vector from the curve's start to its end.</summary>
    public static XYZ GetVectorOfCurve(Curve curve)
    {
        return (CurveUtils.GetEndPoint(curve, 1) - CurveUtils.GetEndPoint(curve, 0)).Normalize();
    }

    /// <summary>
    /// Whether the point lies on the left of the line through origin along direction, seen from
    /// up: True on the left, False on the right, UseDefault on the line.
    /// </summary>
    public static TriState isOnTheLeft(Application app, XYZ origin, XYZ direction, XYZ up, XYZ point)
    {
        double side = direction.CrossProduct(point - origin).DotProduct(up);
        if (System.Math.Abs(side) < LineUtils.Tolerance) return TriState.UseDefault;
        return side > 0 ? TriState.True : TriState.False;
    }
}
