/*
 * Declares UtilitiesBE, an internal class with no members, so it holds no state and offers nothing
 * to call, in the building energy Common namespace.
 */
using MelreRel.Revit.Extentions.Energy;
using MelreRel.Revit.Extentions.Utilities;
using MelreRel.Revit.UnitUtilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using MelreRel.Revit.Extentions.Common.Controls;
using MelreRel.Revit.Extentions.Common.Controls.DataSerializations;
using System.Windows.Forms;
using MelreRel.Revit.BuildingEnergy.Normatives;
using MelreRel.Revit.Extentions.Common;
using MelreRel.Licensing;

namespace MelreRel.Revit.BuildingEnergy.Common
{
  internal class UtilitiesBE
  {
  }
}
