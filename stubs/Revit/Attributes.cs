// Stand-in for the Revit API (Autodesk.Revit.*), the host program: the attributes, exceptions and
// namespaces the add-in names. Revit cannot run here; this plain stand-in holds only what the code calls.
using System;

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual, ReadOnly }

    public enum RegenerationOption { Manual }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }
        public TransactionMode Mode { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { Option = option; }
        public RegenerationOption Option { get; }
    }
}

namespace Autodesk.Revit.Exceptions
{
    /// <summary>The user cancelled an interactive operation, such as picking an element.</summary>
    public class OperationCanceledException : Exception
    {
        public OperationCanceledException(string message) : base(message) { }
    }

    /// <summary>A document was changed while no transaction was open.</summary>
    public class ModificationOutsideTransactionException : InvalidOperationException
    {
        public ModificationOutsideTransactionException(string message) : base(message) { }
    }
}

// Namespaces the add-in imports without using a type from them.
namespace Autodesk.Revit.DB.Plumbing { public static class PlumbingNamespace { } }
namespace Autodesk.Revit.DB.Structure { public static class StructureNamespace { } }
namespace Autodesk.Revit.DB.Electrical { public static class ElectricalNamespace { } }
namespace Autodesk.Revit.UI.Events { public static class UIEventsNamespace { } }
