// A namespace the add-in imports without using a type from it; metadata records a namespace only
// through its types.
namespace MelreRel.ElementExtentions.Objects
{
    public static class ObjectsNamespace { }
}
