using System;

/// <summary>
/// Names the spreadsheet column a configuration field comes from.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class ColumnAttribute : Attribute
{
    public ColumnAttribute(string name)
    {
        Name = name;
    }

    public string Name { get; private set; }
}

/// <summary>
/// Names the spreadsheet (and its sheet) a configuration table comes from.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
public class ExcelAttribute : Attribute
{
    public ExcelAttribute(string file, Type type)
        : this(file, type, 0)
    {
    }

    public ExcelAttribute(string file, Type type, int sheet)
    {
        File = file;
        Type = type;
        Sheet = sheet;
    }

    public string File { get; private set; }
    public Type Type { get; private set; }
    public int Sheet { get; private set; }
}
