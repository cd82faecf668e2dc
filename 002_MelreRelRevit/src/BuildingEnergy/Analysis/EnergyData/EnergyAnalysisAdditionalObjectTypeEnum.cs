/*
 * Lists extra energy-analysis object kinds, with zero meaning undefined and one meaning corner.
 */
namespace MelreRel.Revit.BuildingEnergy.Analysis.EnergyData
{
    public enum EnergyAnalysisAdditionalObjectTypeEnum
    {
        Undefined = 0,
        Corner = 1
    }
}
