// Namespaces and helper classes of the add-in that its files import (`using`, `using static`,
// aliases) without calling a member.
namespace MelreRel.Revit.Extentions.Analysis { }
namespace MelreRel.Revit.Extentions.BID { }
namespace MelreRel.Revit.Extentions.Common.ConstParameters { }
namespace MelreRel.Revit.Extentions.Common.SettingsData { }
namespace MelreRel.Revit.Extentions.Common.Translators.Data { }
namespace MelreRel.Revit.Extentions.DirectShapes { }
namespace MelreRel.Revit.Extentions.Filters { }
namespace MelreRel.Revit.Extentions.MyLogger { }
namespace MelreRel.Revit.Extentions.Spaces { }
namespace MelreRel.Revit.Extentions.Utilities.Access { }
namespace MelreRel.Revit.Extentions.Utilities.Analitics { }
namespace MelreRel.Revit.Extentions.Utilities.Reports { }
namespace MelreRel.Revit.EnergyCalculators { }
namespace MelreRel.Revit.EnergyCalculators.Common { }
namespace MelreRel.Revit.EnergyCalculators.Contours { }
namespace MelreRel.Revit.ICustomExporter { }
namespace MelreRel.Revit.BuildingEnergy.Analysis.Gbxml { }
namespace MelreRel.Revit.BuildingEnergy.Analysis.AnalyticalModelUtilsMelreRel { }
namespace MelreRel.Revit.BuildingEnergy.Analysis.InnerConditions { }
namespace MelreRel.Revit.BuildingEnergy.Gbxml2ElementConstants { }

namespace MelreRel.Revit.BuildingEnergy
{
    internal static class BuildingEnergyUtils { }
}

namespace MelreRel.Revit.BuildingEnergy.Analysis
{
    internal static class EnergyRevitUtils { }
}

namespace MelreRel.Revit.BuildingEnergy.Schedules.TableData
{
    internal class Format { }
}

namespace MelreRel.Revit.Extentions.ExtentionClassBE
{
    internal class FunctionExtentionBE { }
}
