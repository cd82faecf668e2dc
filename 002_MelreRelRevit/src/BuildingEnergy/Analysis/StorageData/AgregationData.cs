/*
 * Plain container that pairs a Number with Agregate totals for Qh, Qc and area and their a- and
 * u-suffixed variants, all starting at zero.
 */
namespace MelreRel.Revit.BuildingEnergy.Analysis.StorageData
{
    public class AgregationData
    {
        public string Number;



        public double Agregate_Qh = 0;
        public double Agregate_Qc = 0;
        public double Agregate_Area = 0;



        public double Agregate_Qha = 0;
        public double Agregate_Qca = 0;
        public double Agregate_Qcu = 0;
        public double Agregate_Qhu = 0;

        public double Agregate_AreaU = 0;
    }
}
