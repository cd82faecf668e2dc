/*
 * Returns a Revit document's elements for a Type fixed at construction by passing the document and
 * that Type to CollectorUtils.GetElementsOfCategoryClass on each call.
 */
using Autodesk.Revit.DB;
using MelreRel.Common.ValueProviders.Interfaces;
using MelreRel.ElementUtils;
using System;
using System.Collections.Generic;

namespace MelreRel.BimCore.Services.ElementProviders;

public class ElementsProviderOfType : IValueProvider<Document, List<Element>>
{
    private readonly Type _type;

    public ElementsProviderOfType(Type type)
    {
        // The Type is stored without a null check and reused for every Provide call.
        _type = type;
    }

    public List<Element> Provide(Document doc)
    {
        return CollectorUtils.GetElementsOfCategoryClass(doc, _type);
    }
}
