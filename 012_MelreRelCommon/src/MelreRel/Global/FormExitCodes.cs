namespace MelreRel.Global
{
    /// <summary>
    /// Why a browser form closed, read by the code that showed it. A new form's code is Nothing,
    /// which asks for no action.
    /// </summary>
    public enum FormExitCodes
    {
        Nothing = 0,
        Ok,
        Refresh,
        RequireUpdate,
        DataSelected,
        PickElementFromDocument,
        DefineGroundFloorParameters,
        ModifyForRefresh,
        TermodynamicBuildingModel,
    }
}
