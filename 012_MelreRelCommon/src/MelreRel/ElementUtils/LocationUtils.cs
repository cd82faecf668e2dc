using Autodesk.Revit.DB;

namespace MelreRel.ElementUtils
{
    /// <summary>
    /// The location of an element as a point or a curve.
    /// </summary>
    public static class LocationUtils
    {
        /// <summary>
        /// The location point (rooms, spaces, point-based families); null when the element is not
        /// located by a point.
        /// </summary>
        public static XYZ GetLocationPointPoint(this Element e)
        {
            return (e?.Location as LocationPoint)?.Point;
        }

        /// <summary>
        /// The location curve (walls, line-based elements); null when the element is not located by
        /// a curve.
        /// </summary>
        public static Curve GetLocationCurveCurve(this Element e)
        {
            return (e?.Location as LocationCurve)?.Curve;
        }
    }
}
