namespace GlobalConstants.RoomAreaConstantsMelreRel
{
    /// <summary>
    /// Placeholder: other assemblies import the namespace GlobalConstants.RoomAreaConstantsMelreRel,
    /// which exists in their metadata only through a public type.
    /// </summary>
    public static class RoomAreaConstantsMelreRelNamespace
    {
    }
}
