using Autodesk.Revit.DB;

namespace MelreRel.Geometry;

public static class AngleUtils
{
    /// <summary>Angle between the vectors in radians, 0 to PI; null when either has no length.</summary>
    public static double? GetAngleNullable(XYZ a, XYZ b)
    {
        if (a == null || b == null || a.IsZeroLength() || b.IsZeroLength()) return null;
        return a.AngleTo(b);
    }
}
