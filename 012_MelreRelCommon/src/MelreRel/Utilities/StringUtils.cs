namespace MelreRel.Utilities
{
    /// <summary>
    /// String helpers. Imported with "using static" by the energy calculator, which uses none of
    /// them yet; members added here must not share names with that file's own methods.
    /// </summary>
    public static class StringUtils
    {
    }
}
