using System;

namespace MelreRel.Licensing
{
    /// <summary>
    /// Thrown by a licence check that refuses: the protected tool must not run.
    /// </summary>
    [Serializable]
    public class LicenceException : Exception
    {
        public LicenceException(string message) : base(message)
        {
        }
    }
}
