namespace GlobalConstants
{
    /// <summary>
    /// Placeholder: the target of a using alias in other assemblies (no member is used). It also
    /// records the namespace GlobalConstants in this assembly's metadata.
    /// </summary>
    public static class RevitSystemParameterMelreRel
    {
    }
}
