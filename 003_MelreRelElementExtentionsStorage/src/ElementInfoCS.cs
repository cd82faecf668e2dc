/*
 * Wraps one element together with its host, for a family instance, and its room, for a room or a
 * space. When readValues is set, the constructor reads names, numbers and parameter texts once
 * into read-only properties. Each of these falls back to an empty string, so views bound to them
 * never see null, and later model changes are not picked up.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;

namespace MelreRel.ElementExtentions
{
    /// <summary>
    /// Display wrapper of an element: the row object of the element browsers and the input of the
    /// element filters. Texts are read when readValues is set; otherwise only the element is kept.
    /// </summary>
    public class ElementInfoCS
    {
        public ElementInfoCS(Element element, bool readValues)
        {
            Element = element;
            // Only a family instance can have a host. For any other element, or an instance
            // without a host, HostElement stays null and the host texts stay empty.
            HostElement = (element as FamilyInstance)?.Host;
            Room = element as Room ?? (element as Space)?.Room;
            // Without readValues, every text property keeps its empty initializer.
            if (!readValues) return;

            Document = element.Document?.Title ?? "";
            Category = element.Category?.Name ?? "";
            // Family is filled only when the looked-up type is an ElementType, so an element
            // without a type gets an empty Type and Family.
            Element type = element.Document?.GetElement(element.GetTypeId());
            Type = type?.Name ?? "";
            Family = (type as ElementType)?.FamilyName ?? "";
            // An element with no level or phase gives an invalid id, for which GetElement returns
            // null, so the name becomes empty.
            Level = element.Document?.GetElement(element.LevelId)?.Name ?? "";
            Phase = element.Document?.GetElement(element.CreatedPhaseId)?.Name ?? "";
            Mark = Text(element, BuiltInParameter.ALL_MODEL_MARK);
            Department = Text(element, BuiltInParameter.ROOM_DEPARTMENT);
            // Only a space fills SpaceName and SpaceNumber; a room's name and number come through
            // Room below.
            if (element is Space space)
            {
                SpaceName = space.Name;
                SpaceNumber = space.Number;
            }
            RoomName = (Room as SpatialElement)?.Name ?? "";
            RoomNumber = (Room as SpatialElement)?.Number ?? "";
            // These parameters are found by name, and a parameter that is not stored as a string
            // gives null from AsString, which becomes an empty text.
            ZoneName = element.LookupParameter("Zone")?.AsString() ?? "";
            Functionality = element.LookupParameter("Functionality")?.AsString() ?? "";
            SystemType = element.LookupParameter("System Type")?.AsString() ?? "";
            SystemName = element.LookupParameter("System Name")?.AsString() ?? "";
            BID_Keynote = element.LookupParameter("BID_Keynote")?.AsString() ?? "";
            BID_Phase = element.LookupParameter("BID_Phase")?.AsString() ?? "";
            if (HostElement != null)
            {
                Element hostType = HostElement.Document?.GetElement(HostElement.GetTypeId());
                HostType = hostType?.Name ?? "";
                HostFamily = (hostType as ElementType)?.FamilyName ?? "";
                HostID = HostElement.Id.ToString();
                HostMark = Text(HostElement, BuiltInParameter.ALL_MODEL_MARK);
            }
        }

        public Element Element { get; }
        public Element HostElement { get; }
        /// <summary>The room itself, or for a space the room it lies in; null otherwise.</summary>
        public Element Room { get; }
        /// <summary>
        /// Id, ToString and the wrapper's own reads use Element without a check, so the wrapper
        /// needs a non-null element.
        /// </summary>
        public ElementId Id => Element.Id;

        public string Document { get; } = "";
        public string Category { get; } = "";
        public string Department { get; } = "";
        public string Family { get; } = "";
        public string SpaceName { get; } = "";
        public string SpaceNumber { get; } = "";
        public string Type { get; } = "";
        public string Level { get; } = "";
        public string Phase { get; } = "";
        public string RoomName { get; } = "";
        public string RoomNumber { get; } = "";
        public string ZoneName { get; } = "";
        public string Functionality { get; } = "";
        public string HostFamily { get; } = "";
        public string HostType { get; } = "";
        public string Mark { get; } = "";
        public string SystemType { get; } = "";
        public string SystemName { get; } = "";
        public string HostID { get; } = "";
        public string HostMark { get; } = "";
        public string BID_Keynote { get; } = "";
        public string BID_Phase { get; } = "";

        /// <summary>
        /// Converts the wrapper back to its element; a null wrapper gives null instead of throwing.
        /// </summary>
        public static explicit operator Element(ElementInfoCS info) => info?.Element;

        public override string ToString() => Element.Name;

        /// <summary>
        /// Returns an empty text when the built-in parameter is missing or does not hold a string.
        /// </summary>
        private static string Text(Element element, BuiltInParameter parameter) => element.get_Parameter(parameter)?.AsString() ?? "";
    }
}
