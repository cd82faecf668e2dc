/*
 * Wraps one Revit energy-analysis space together with the room or space element it came from. The
 * constructor builds a surface wrapper for every analytical surface of the space, passing each one
 * the same spatial element and minusCount. Because of this, the space holds its surfaces from the
 * moment it is created. Extra objects are attached afterwards, one at a time, through
 * AddAdditionalObject. SetNullValues writes 0.0 into a fixed set of result parameters on the
 * spatial element, replacing whatever values those parameters held before.
 */
using MelreRel.ElementUtils;
using MelreRel.Revit.Extentions.Common;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using System.Collections.Generic;
using System.Linq;

namespace MelreRel.Revit.BuildingEnergy.Analysis.EnergyData
{
    /// <summary>
    /// Расчет анализа Space
    /// </summary>
    public class agaEnergyAnalysisSpace : agaEnergyDataBase
    {
        /// <summary>
        /// The Revit analysis space passed to the constructor. Its analytical surfaces are read
        /// only once, during construction, so later changes to it are not reflected in Surfaces.
        /// </summary>
        public EnergyAnalysisSpace EnergyElement;
        /// <summary>
        /// Element whose parameters SetNullValues writes to. The same element is also handed to
        /// every surface wrapper built in the constructor.
        /// </summary>
        public SpatialElement SpatialElement;
        /// <summary>
        /// Holds one wrapper per analytical surface of the space, filled once by the constructor.
        /// No method in this class adds to it or removes from it afterwards.
        /// </summary>
        public List<agaEnergyAnalysisSurface> Surfaces;
        /// <summary>
        /// Stays null until the first AddAdditionalObject call, so code that reads it must check
        /// for null rather than expect an empty list.
        /// </summary>
        public List<agaEnergyAnalysisAdditionalObject> AdditionalObjects;
        /// <summary>
        /// Neither flag is assigned inside this class, so both stay false unless code outside the
        /// class sets them.
        /// </summary>
        public bool IsUnheted;
        public bool Agregation;

        /// <summary>
        /// Surfaces is created before the loop runs, so it is never null after construction, even
        /// when the space has no analytical surfaces.
        /// </summary>
        public agaEnergyAnalysisSpace(SpatialElement spatialElement, EnergyAnalysisSpace space, int minusCount) :
            base()
        {
            EnergyElement = space;
            SpatialElement = spatialElement;
            Surfaces = new List<agaEnergyAnalysisSurface>();
            // The surfaces returned by GetAnalyticalSurfaces are copied with ToList before
            // looping. A space with no surfaces leaves Surfaces empty, and the wrappers keep the
            // order in which Revit returns the surfaces.
            foreach (EnergyAnalysisSurface analyticalEnergySurface in space.GetAnalyticalSurfaces().ToList())
            {
                // Unlike the opening wrapper, the space does not parse its own name here.
                // minusCount is only passed through to each surface wrapper.
                agaEnergyAnalysisSurface surface = new agaEnergyAnalysisSurface(spatialElement, analyticalEnergySurface, minusCount);
                Surfaces.Add(surface);
            }
        }

        /// <summary>
        /// Attaches one object to this space. The argument is not checked, so a null is stored like
        /// any other entry.
        /// </summary>
        public void AddAdditionalObject(agaEnergyAnalysisAdditionalObject AdditionalObject)
        {
            // The list is created on the first call. Duplicates are not checked, so adding the
            // same object twice stores it twice.
            if (AdditionalObjects == null) AdditionalObjects = new List<agaEnergyAnalysisAdditionalObject>();
            AdditionalObjects.Add(AdditionalObject);
        }

        /// <summary>
        /// Makes one call per parameter name, each writing 0.0 to SpatialElement. The calls do not
        /// depend on each other, so their order has no effect. The method reads nothing from the
        /// analysis data and changes no field of this object.
        /// </summary>
        public void SetNullValues()
        {
            // Local alias only; every write goes to the same element object held in
            // SpatialElement.
            var sp = SpatialElement;
            // Zeros for All Rooms
            sp.SetParameterValue(EnergyParametersConstantsBE.Am_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.ared_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.dt_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.dw_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.EtaGnc_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.EtaGnc_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.EtaGnh_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.EtaGnh_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.EtaGnh_we_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.EtaHr_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.alphaH_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.gama_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.gama_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.gama_we_ParameterName, 0.0);
            // Names are written in groups by their leading symbol. A new result parameter that
            // must also start at zero needs one more line added to its group.
            sp.SetParameterValue(EnergyParametersConstantsBE.Dkc_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Tau_ParameterName, 0.0);
            // The H-prefixed names come next. Each is set once and has no _wd or _we variant.
            sp.SetParameterValue(EnergyParametersConstantsBE.Hde_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Hel_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Hev_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Hg_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Hge_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Hgi_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Hin_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Hnv_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Hpsi_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Htr_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Hve_ParameterName, 0.0);
            // Cm and the Fi_ names are also single entries, zeroed in the same way.
            sp.SetParameterValue(EnergyParametersConstantsBE.Cm_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Fi_ap_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Fi_gain_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Fi_oc_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Fi_sol_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Fi_sop_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Fi_em_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Fi_hc_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Fi_eq_ParameterName, 0.0);
            // The P-prefixed names are likewise single entries, with no _wd or _we variants.
            sp.SetParameterValue(EnergyParametersConstantsBE.P_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Pde_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Pel_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Pev_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Pg_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Ph_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Pin_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Pnv_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Ppsi_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Prh_ParameterName, 0.0);
            // The Psi_ names close the single-entry block before the Q group begins.
            sp.SetParameterValue(EnergyParametersConstantsBE.Psi_b_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Psi_c_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Psi_gf_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Psi_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Psi_s_ParameterName, 0.0);
            // From here on, most Q names come as a triplet: the base name, then its _wd and _we
            // forms. All three are zeroed the same way.
            sp.SetParameterValue(EnergyParametersConstantsBE.Q_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Q_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Q_we_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qap_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qap_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qap_we_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qc_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qc_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qc_we_ParameterName, 0.0);
            // Qca and Qcu have no _wd or _we forms, so they stand alone between the Qc and Qde
            // triplets.
            sp.SetParameterValue(EnergyParametersConstantsBE.Qca_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qcu_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qde_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qde_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qde_we_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qel_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qel_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qel_we_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qem_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qem_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qem_we_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qeq_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qeq_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qeq_we_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qev_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qev_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qev_we_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qg_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qg_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qg_we_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qgain_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qgain_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qgain_we_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qh_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qh_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qh_we_ParameterName, 0.0);
            // Qha and Qhu are also single entries, placed between the Qh and Qhw triplets.
            sp.SetParameterValue(EnergyParametersConstantsBE.Qha_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qhu_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qhw_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qhw_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qhw_we_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qin_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qin_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qin_we_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qint_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qint_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qint_we_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qnv_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qnv_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qnv_we_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qoc_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qoc_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qoc_we_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qpsi_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qpsi_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qpsi_we_ParameterName, 0.0);
            // Qso, Qsol and Qsop are three separate triplets with distinct names, so all nine
            // names are written.
            sp.SetParameterValue(EnergyParametersConstantsBE.Qso_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qso_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qso_we_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qsol_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qsol_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qsol_we_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qsop_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qsop_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qsop_we_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qtr_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qtr_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qtr_we_ParameterName, 0.0);
            // The Qve triplet is the last write. Once it completes, every name listed in this
            // method has been passed 0.0.
            sp.SetParameterValue(EnergyParametersConstantsBE.Qve_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qve_wd_ParameterName, 0.0);
            sp.SetParameterValue(EnergyParametersConstantsBE.Qve_we_ParameterName, 0.0);
        }
    }
}
