// Utility classes and namespaces the add-in imports (`using` and `using static`) without calling a
// member; metadata records a namespace only through its types.
namespace MelreRel.Geometry
{
    public static class GeometryUtils { }

    public static class LinearAlgebra { }
}

namespace MelreRel.Geometry.RoomUtils
{
    public static class RoomUtils { }
}

namespace MelreRel.Geometry.SplitUtils
{
    public static class SplitUtils { }
}

namespace MelreRel.Geometry.Objects { public static class ObjectsNamespace { } }
namespace MelreRel.Geometry.PlaneOrthogonalToAxis { public static class PlaneOrthogonalToAxisNamespace { } }
namespace MelreRel.Geometry.Profile { public static class ProfileNamespace { } }
namespace MelreRel.Geometry.Profile.CurveSequence { public static class CurveSequenceNamespace { } }
namespace MelreRel.Geometry.Profile.CurveSequence.PolygonUtilities { public static class PolygonUtilitiesNamespace { } }
namespace MelreRel.Geometry.Profile.PlanarCurveSequence { public static class PlanarCurveSequenceNamespace { } }
namespace MelreRel.Geometry.Profile.PlanarCurveSequence.PolygonUtilities { public static class PolygonUtilitiesNamespace { } }
