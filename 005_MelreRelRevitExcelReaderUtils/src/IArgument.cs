namespace MelreRel.Revit.ExcelReader.Utils;

/// <summary>A value an argument carries, readable through this interface only.</summary>
public interface IArgument<T>
{
    T Value { get; }
}
