/*
 * Keeps an in-memory list of pairs linking a Revit element to an element inserted for it, appended
 * through AddItem and removed by matching the inserted element's UniqueId.
 */
using System.Collections.Generic;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace MelreRel.ElementExtentions.StorageClasses
{
    public class InsertedElementData
    {
        /// <summary>
        /// Public and assignable, so it can be set to null; both AddItem overloads and Delete check
        /// for that.
        /// </summary>
        public List<InsertedElementDataItem> Items;

        public InsertedElementData()
        {
            Items = new List<InsertedElementDataItem>();
        }

        /// <summary>
        /// Builds the pair and appends it through the other overload; duplicates are not checked.
        /// </summary>
        public InsertedElementDataItem AddItem(Element RelatedElement, Element InsertedElement)
        {
            InsertedElementDataItem item = new InsertedElementDataItem();
            item.RelatedElement = RelatedElement;
            item.InsertedElement = InsertedElement;
            AddItem(item);
            return item;
        }

        public void AddItem(InsertedElementDataItem item)
        {
            if (Items == null)
            {
                Items = new List<InsertedElementDataItem>();
            };
            Items.Add(item);
        }

        /// <summary>
        /// Removes only the first item whose inserted element has the same UniqueId; the break
        /// right after Remove ends the enumeration of the changed list. Nothing changes when no
        /// item matches.
        /// </summary>
        public void Delete(Element Inserted)
        {
            if (Items != null)
            {
                foreach (InsertedElementDataItem item in Items)
                {
                    if (item.InsertedElement.UniqueId == Inserted.UniqueId)
                    {
                        Items.Remove(item);
                        break;
                    }
                }
            };
        }
    }
}
