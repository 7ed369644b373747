using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Loads a CSV TextAsset from Resources and reads it as one T per non-empty line, with no header
/// line; the cells are split at commas.
/// </summary>
public class CSVReader<T> : IEnumerable<T>, IDisposable where T : new()
{
    ResourceRequest m_Request;

    public void Loading(string path)
    {
        m_Request = Resources.LoadAsync<TextAsset>(path);
    }

    public bool IsEndLoad()
    {
        return m_Request != null && m_Request.isDone;
    }

    public IEnumerator<T> GetEnumerator()
    {
        var fields = typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        foreach (string line in ((TextAsset)m_Request.asset).text.Split('\n'))
        {
            if (line.Trim().Length == 0) continue;

            string[] cells = line.TrimEnd('\r').Split(',');
            T row = new T();
            foreach (var field in fields)
            {
                var column = field.GetCustomAttribute<CsvColumnAttribute>();
                if (column == null) continue;

                // A string is kept as it is, a float is read in the invariant culture, an enum by name.
                string cell = column._Index < cells.Length ? cells[column._Index] : "";
                if (cell.Length == 0)
                {
                    field.SetValue(row, column._DefaultValue);
                }
                else if (field.FieldType.IsEnum)
                {
                    field.SetValue(row, Enum.Parse(field.FieldType, cell));
                }
                else
                {
                    field.SetValue(row, Convert.ChangeType(cell, field.FieldType, CultureInfo.InvariantCulture));
                }
            }
            yield return row;
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public void Dispose()
    {
        m_Request = null;
    }
}
