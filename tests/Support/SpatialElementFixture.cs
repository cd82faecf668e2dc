/*
 * Adds a space numbered as given, named "Space " plus the number, with an area in square feet that
 * defaults to 100.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace MelreRel.Tests.Support
{
    /// <summary>Builds spaces for test documents.</summary>
    public static class SpatialElementFixture
    {
        public static Space Space(Document doc, string number, double areaSquareFeet = 100)
        {
            Space space = doc.AddElement(new Space(), BuiltInCategory.OST_MEPSpaces);
            space.Number = number;
            space.Name = "Space " + number;
            // The area is stored as given, without unit conversion.
            space.Area = areaSquareFeet;
            return space;
        }
    }
}
