namespace MelreRel.Revit.BuildingEnergy.Analysis.EnergyData
{
    /// <summary>
    /// Holds the energy balance values of one space. Totals are built from _wd and _we parts, so
    /// SetQtr, SetQve and SetQgain must run before SetQh and SetQc.
    /// </summary>
    public class agaEnergyDataBase
    {
        public double Hel;              // [W/m2]   Měrný tepelný odpor konstrukce
        public double Hpsi;             // [w/mK]   Korekční parametr tepelného mostu
        public double Hg;               // [W/K]  Korekční parametr tepelného mostu
        public double Hge;              // [W/K]  Korekční parametr tepelného mostu
        public double Hgi;              // [W/K]  Korekční parametr tepelného mostu

        public double Am;               // [m2]     Aktivní teoretická plocha místnosti / zóny
        public double Cm;               // [J/m3K]  Specifická tepelná kapacita vzduchu v místnosti
        public double dt;               // [m]      Charakteristický rozměr místnosti
        public double dw;               // [m]      Tloušťka stěny zóny zóny

        public double ka;               // [W/m2K]
        public double k;                // [W/m2K]
        public double U;                // [W/m2k]  Tepelná vodivost konstrukce

        public double Hde;              // [W/K]    Tepelný odpor difuzní ventilace
        public double He;               // [W/K]  Teplotní tok
        public double Hev
        ;              // [W/K]  Teplotní odpor
        public double Hin;              // [W/K]    Hodnota odporu proti průniku tepla zvenku do interiéru konstrukcí prostupující obalem budovy
        public double Hnv;              // [W/K]    Dodatečná spárovitost

        public double Fi_sol;           // [W]
        public double Fi_sop;           // [W]  Výpočtové tepelné zatížení při vytápění  
        public double Fi_oc;            // [W]  Výpočtové tepelné zatížení od lidí        
        public double Fi_ap;            // [W]  Výpočtové tepelné zatížení od osvětlení     
        public double Fi_em;            // [W]  Výpočtové tepelné zatížení od elektromotorů     
        public double Fi_eq;            // [W]        
        public double Fi_hc;            // [W]        
        public double Fi_gain;          // [W]  Vnitřní tepelné zatížení budovy nebo sousední místnosti teplem

        public double P;                // [l/s]    Intenzita větrání budovy nebo sousední místnosti
        public double Pde;              // [l/s]    Intenzita výměny vzduchu přirozeným větráním 
        public double Pel;              // [l.s-1]  Intenzita výměny vzduchu mezi zónou a venkovním prostředím přes prostup     
        public double Pev;              // [l.s-1]  Intenzita výměny vzduchu v důsledku infiltrace či exfiltrace v dané místnosti      
        public double Pg;               // [l.s-1]  Intenzita výměny vzduchu v zóně při kontaktu se zeminou     
        public double Ph;               // [l/s]    Intenzita výměn vzduchu při vytápění     
        public double Pin;              //          Intenzita infiltrace v budově
        public double Pnv;              //          Intenzita výměny vzduchu na základě dodatečné spárovitosti       
        public double Ppsi;             // [l.s-1]  Intenzita výměny vzduchu v zóně na základě umístění do lineárního tepelného mostu     
        public double Prh;              // [l.s-1]    
                
        public double Q;                // [kWh]     Kritérium posouzení energetické náročnosti
        public double Q_wd;             // [kWh]
        public double Q_we;             // [kWh]      
        public double Qel;              // [kWh]     Přenos tepla konstrukcí    
        public double Qel_wd;           // [kWh]
        public double Qel_we;           // [kWh]
        public double Qpsi;             // [kWh]     Celkové ročně vypočtené ztráty nebo zisky do interiéru danou zónou / místností na základě přítomnosti lineárního tepelného mostu     
        public double Qpsi_wd;          // [kWh]
        public double Qpsi_we;          // [kWh]
        public double Qg;               // [kWh]     Celkové ročně vypočtené ztráty nebo zisky do interiéru danou zónou / místností na základě přítomnosti konstrukce bodového tepelného mostu
        public double Qg_wd;            // [kWh]
        public double Qg_we;            // [kWh]
        public double Qh;               // [kWh]     Celková spotřeba tepla na vytápění eventuálně chlazení [kWh]
        public double Qh_wd;            // [kWh]
        public double Qh_we;            // [kWh]
        public double Qc;               // [kWh]     Potřeba chladu na chlazení v rámci eventuálního chlazení zóny
        public double Qc_wd;            // [kWh]
        public double Qc_we;            // [kWh]
        public double Qev;              // [kWh]     Potřeba tepla ve vzduchu při větrání
        public double Qev_wd;           // [kWh]
        public double Qev_we;           // [kWh]
        public double Qin;              // [kWh]        
        public double Qin_wd;           // [kWh]
        public double Qin_we;           // [kWh]
        public double Qnv;              // [kWh]        
        public double Qnv_wd;           // [kWh]
        public double Qnv_we;           // [kWh]
        public double Qde;              // [kWh]    Návrhová tepelná ztráta difůzní ventilací
        public double Qde_wd;           // [kWh]
        public double Qde_we;           // [kWh]        
        public double Qint;             // [kWh]     Celkové ročně vypočtené vnitřní zisky do interiéru danou zónou             
        public double Qint_wd;          // [kWh]
        public double Qint_we;          // [kWh]
        public double Qsol;             // [kWh]        
        public double Qsol_wd;          // [kWh]
        public double Qsol_we;          // [kWh]
        public double Qso;              // [kWh]        
        public double Qso_wd;           // [kWh]
        public double Qso_we;           // [kWh]
        public double Qsop;             // [kWh]        
        public double Qsop_wd;          // [kWh]
        public double Qsop_we;          // [kWh]
        public double Qoc;              // [kWh]        
        public double Qoc_wd;           // [kWh]
        public double Qoc_we;           // [kWh]
        public double Qap;              // [kWh]        
        public double Qap_wd;           // [kWh]
        public double Qap_we;           // [kWh]
        public double Qem;              // [kWh]        
        public double Qem_wd;           // [kWh]
        public double Qem_we;           // [kWh]
        public double Qeq;              // [kWh]        
        public double Qeq_wd;           // [kWh]
        public double Qeq_we;           // [kWh]
        public double Qhw;              // [kWh]        
        public double Qhw_wd;           // [kWh]
        public double Qhw_we;           // [kWh]
        public double Qgain;            // [kWh]     Celkové ročně vypočtené vnitřní zisky danou místností celkem
        public double Qgain_wd;         // [kWh]
        public double Qgain_we;         // [kWh]
        public double Qve;              // [kWh]     
        public double Qve_wd;           // [kWh]
        public double Qve_we;           // [kWh]
        public double Qtr;              // [kWh]     Celkové ročně vypočtené ztráty konstrukcemi obalu dané odděleným prostorem
        public double Qtr_wd;           // [kWh]
        public double Qtr_we;           // [kWh]

        public double alphaH;           //          Součinitel nutnosti vytápění tepelné bilance
        public double eta_gnH;          //          Stupeň využití tepelných zisků tepelné bilance v režimu vytápění
        public double eta_gnH_wd;
        public double eta_gnH_we;
        public double eta_gnC;          //          Stupeň využití tepelných zisků tepelné bilance v režimu chlazení
        public double eta_gnC_wd;
        public double eta_gnC_we;
        public double tau;              // [h]

        public double ared;
        public int aredCalc;

        public double gama;             // [-]
        public double gama_wd;          // [-]
        public double gama_we;           // [-]

        public double Is;               // [W/m2]     

        /// <summary>
        /// Hge and Hgi are not part of this sum.
        /// </summary>
        public double GetHtr()
        {
            return Hel + Hpsi + Hg;
        }
        /// <summary>
        /// Same sum as GetHv, so change both together.
        /// </summary>
        public double GetHve()
        {
            return Hev + Hin + Hnv + Hde;
        }
        public void SetFi_gain()
        {
            Fi_gain = GetFi_gain();
        }
        /// <summary>
        /// Sums all seven loads including Fi_sol, and SetFi_gain stores the result.
        /// </summary>
        public double GetFi_gain()
        {
            return Fi_sol + Fi_sop + Fi_oc + Fi_ap + Fi_em + Fi_eq + Fi_hc;
        }

        /// <summary>
        /// Qh is the sum of the two parts, each taken from stored part values, e.g. Qtr_wd 500 +
        /// Qve_wd 200 − 0.9 × Qgain_wd 300 = 430. Results are not clamped and can be negative.
        /// </summary>
        public void SetQh()
        {
            Qh_wd = CalculateQh_wd();
            Qh_we = CalculateQh_we();
            Qh = Qh_wd + Qh_we;
        }
        /// <summary>
        /// Works from the component sums, not the _wd/_we split, so it can differ from the Qh that
        /// SetQh stores.
        /// </summary>
        public double CalculateQh()
        {
            return GetQtr() + GetQve() - eta_gnH * Qgain;
        }
        public double CalculateQh_wd()
        {
            return Qtr_wd + Qve_wd - eta_gnH_wd * Qgain_wd;
        }
        public double CalculateQh_we()
        {
            return Qtr_we + Qve_we - eta_gnH_we * Qgain_we;
        }

        /// <summary>
        /// Mirrors SetQh: each part is its gains minus eta_gnC times that part's losses, and Qc is
        /// the sum of the parts.
        /// </summary>
        public void SetQc()
        {
            Qc_wd = CalculateQc_wd();
            Qc_we = CalculateQc_we();
            Qc = Qc_wd + Qc_we;
        }
        /// <summary>
        /// Reads the stored Qgain, Qtr and Qve, so SetQgain, SetQtr and SetQve must run first:
        /// Qgain 800 − 0.6 × 1000 = 200. A negative result is kept.
        /// </summary>
        public double CalculateQc()
        {
            return Qgain - eta_gnC * (Qtr + Qve);
        }

        public double CalculateQc_wd()
        {
           return Qgain_wd - eta_gnC_wd * (Qtr_wd + Qve_wd);
        }

        public double CalculateQc_we()
        {
           return Qgain_we - eta_gnC_we * (Qtr_we + Qve_we);
        }

        /// <summary>
        /// Unlike SetQh and SetQtr, the total is summed from its own components rather than from
        /// the two parts. It matches Qgain_wd + Qgain_we only if those components do.
        /// </summary>
        public void SetQgain()
        {
            Qgain = GetQgain();
            Qgain_wd = GetQgain_wd();
            Qgain_we = GetQgain_we();
        }
        public double GetQgain()
        {
            // Qso and Qsop are the terms SetQsol adds and the rest are the terms of SetQint, so
            // the gain equals Qsol plus Qint. Adding Qsol or Qint here would count them twice.
            return Qso + Qsop + Qoc + Qap + Qem + Qeq + Qhw;
        }
        public double GetQgain_wd()
        {
            return Qso_wd + Qsop_wd + Qoc_wd + Qap_wd + Qem_wd + Qeq_wd + Qhw_wd;
        }
        public double GetQgain_we()
        {
            return Qso_we + Qsop_we + Qoc_we + Qap_we + Qem_we + Qeq_we + Qhw_we;
        }

        /// <summary>
        /// Uses the stored totals Qel, Qpsi and Qg, while SetQtr builds Qtr from the two parts.
        /// </summary>
        public double GetQtr()
        {
            return Qel + Qpsi + Qg;
        }

        public double GetQtr_wd()
        {
            return Qel_wd + Qpsi_wd + Qg_wd;
        }

        public double GetQtr_we()
        {
            return Qel_we + Qpsi_we + Qg_we;
        }

        /// <summary>
        /// Each part sums its own components and Qtr is their sum, e.g. 300 + 120 = 420.
        /// </summary>
        public void SetQtr()
        {
            Qtr_wd = Qel_wd + Qpsi_wd + Qg_wd;
            Qtr_we = Qel_we + Qpsi_we + Qg_we;
            Qtr = Qtr_wd + Qtr_we;
        }

        /// <summary>
        /// Same sums as GetQv, GetQv_wd and GetQv_we, so keep them in step.
        /// </summary>
        public double GetQve()
        {
            return Qev + Qin + Qnv + Qde;
        }

        public double GetQve_wd()
        {
            return Qev_wd + Qin_wd + Qnv_wd + Qde_wd;
        }

        public double GetQve_we()
        {
            return Qev_we + Qin_we + Qnv_we + Qde_we;
        }

        /// <summary>
        /// Parts first, then the total from them, so Qve equals Qve_wd + Qve_we after this call.
        /// </summary>
        public void SetQve()
        {
            Qve_wd = GetQve_wd();
            Qve_we = GetQve_we();
            Qve = Qve_wd + Qve_we;
        }

        public double GetHv()
        {
            return Hev + Hin + Hnv + Hde; ;
        }

        public double GetQv()
        {
            return Qev + Qin + Qnv + Qde;
        }

        public double GetQv_wd()
        {
            return Qev_wd + Qin_wd + Qnv_wd + Qde_wd;
        }

        public double GetQv_we()
        {
            return Qev_we + Qin_we + Qnv_we + Qde_we;
        }

        /// <summary>
        /// Q holds only transmission plus ventilation, with no gains: Qtr_wd 500 + Qv_wd 200 gives
        /// Q_wd 700.
        /// </summary>
        public void SetQ()
        {
            Q_wd = GetQtr_wd() + GetQv_wd();
            Q_we = GetQtr_we() + GetQv_we();
            Q = Q_wd + Q_we;
        }

        public void SetQsol()
        {
            Qsol_wd = Qso_wd + Qsop_wd;
            Qsol_we = Qso_we + Qsop_we;
            Qsol = Qsol_wd + Qsol_we;
        }

        /// <summary>
        /// Covers the gains other than the two solar terms, which go to Qsol instead.
        /// </summary>
        public void SetQint()
        {
            Qint_wd = Qoc_wd + Qap_wd + Qem_wd + Qeq_wd + Qhw_wd;
            Qint_we = Qoc_we + Qap_we + Qem_we + Qeq_we + Qhw_we;
            Qint = Qint_wd + Qint_we;
        }
    }
}
