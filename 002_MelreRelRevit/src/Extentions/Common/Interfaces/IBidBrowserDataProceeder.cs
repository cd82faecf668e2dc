using System.Collections.Generic;
using System.Data;
using MelreRel.ElementExtentions;

namespace MelreRel.Revit.Extentions.Common.Interfaces
{
    /// <summary>
    /// A browser controller that prepares the browser's table and its parameters before the
    /// browser shows them.
    /// </summary>
    public interface IBidBrowserDataProceeder
    {
        void PrepareBidBrowserData(DataTable data, ref Dictionary<string, ParameterInfo> parameters);
    }
}
