using System;

/// <summary>
/// Marks a field that CSVReader fills from the cell at _Index, or with _DefaultValue when that cell
/// is empty or missing.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class CsvColumnAttribute : Attribute
{
    public readonly int _Index;
    public readonly object _DefaultValue;

    public CsvColumnAttribute(int index, object defaultValue)
    {
        _Index = index;
        _DefaultValue = defaultValue;
    }
}
