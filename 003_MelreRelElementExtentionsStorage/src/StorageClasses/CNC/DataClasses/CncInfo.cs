/*
 * Declares two enums, one of CNC operation commands and one of CNC machine or output types.
 * Members take implicit values counting up from 0 in declaration order, so inserting or reordering
 * one shifts the integer value of every later member.
 */
namespace MelreRel.ElementExtentions.StorageClasses.CNC.DataClasses
{
    public enum CncCommand
    {
        Dimple,
        Swage,
        End_Truss,
        Lip_Cut,
        Notch,
        Straight_Cut,
        K,
        V,
        A,
        P,
        NONE
    }
    public enum CncType
    {
        Metroll,
        Howick,
        SimpleLog,
        HowickMetroll,
        HowickMetrollLog,
        /// <summary>
        /// None has value 5, so default(CncType) is Metroll and not None.
        /// </summary>
        None,
        PinacleX5,
        HundeggerSC1,
        HundeggerBvx21,
        RandekCutSawSPL728,
        BTLX,
        WUP,
        CDT4,
        BTL,
        BtlCltPanels,
        MetCon,
        ScotSim,
        HowickV2,
        RoyalAMS_XL206,
        BvxCltPanels, 
        Pinnacle,
        EasyFrameEstiFrame,
        SpidaCncMachine,
        KnudsonKfsT1420,
        MiTekEhxIN4HornetSaw,
        Arkitech,
        EasyFrameEzx
    }
}
