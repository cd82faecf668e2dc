using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;

namespace MelreRel.ElementUtils
{
    /// <summary>
    /// Finds elements of a document: by id or unique id, behind an energy-analysis object, or by
    /// class.
    /// </summary>
    public static class CollectorUtils
    {
        /// <summary>
        /// The element with this unique id; null when the document or id is null or nothing has it.
        /// </summary>
        public static Element GetElement(Document doc, string uniqueId)
        {
            if (doc == null || string.IsNullOrEmpty(uniqueId)) return null;
            return doc.GetElement(uniqueId);
        }

        /// <summary>
        /// The element with this id; null when the document or id is null or nothing has it.
        /// </summary>
        public static Element GetElement(Document doc, ElementId id)
        {
            if (doc == null || id == null || id == ElementId.InvalidElementId) return null;
            return doc.GetElement(id);
        }

        /// <summary>
        /// The wall, floor, roof or other element an analysis surface was made from, in the host
        /// document or in a linked one; null when it cannot be found.
        /// </summary>
        public static Element GetOriginatingElement(Document doc, EnergyAnalysisSurface surface)
        {
            if (surface == null) return null;
            return GetOriginatingElement(doc, surface.OriginatingElementId, surface.CADObjectUniqueId);
        }

        /// <summary>
        /// The window, door or other element an analysis opening was made from, in the host
        /// document or in a linked one; null when it cannot be found.
        /// </summary>
        public static Element GetOriginatingElement(Document doc, EnergyAnalysisOpening opening)
        {
            if (opening == null) return null;
            return GetOriginatingElement(doc, opening.OriginatingElementId, opening.CADObjectUniqueId);
        }

        /// <summary>
        /// The document's elements whose class is the given type (or derives from it).
        /// </summary>
        public static List<Element> GetElementsOfCategoryClass(Document doc, Type type)
        {
            if (doc == null || type == null) return new List<Element>();
            return new FilteredElementCollector(doc).OfClass(type).ToElements().ToList();
        }

        /// <summary>
        /// The host element when the link id names one, otherwise the element inside the linked
        /// document of the link instance; the element with the object's unique id when neither
        /// gives one.
        /// </summary>
        private static Element GetOriginatingElement(Document doc, LinkElementId linkElementId, string cadObjectUniqueId)
        {
            if (doc == null) return null;
            Element element = null;
            try
            {
                if (linkElementId != null)
                {
                    if (linkElementId.HostElementId != ElementId.InvalidElementId)
                    {
                        element = GetElement(doc, linkElementId.HostElementId);
                    }
                    else if (linkElementId.LinkInstanceId != ElementId.InvalidElementId && linkElementId.LinkedElementId != ElementId.InvalidElementId)
                    {
                        RevitLinkInstance link = GetElement(doc, linkElementId.LinkInstanceId) as RevitLinkInstance;
                        element = GetElement(link?.GetLinkDocument(), linkElementId.LinkedElementId);
                    }
                }
            }
            catch (Exception)
            {
            }

            return element ?? GetElement(doc, cadObjectUniqueId);
        }
    }
}
