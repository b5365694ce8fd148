// Stands in for the outside SQLite kit used by the library: DataTable and DataRow, the rows of a query as column name to value.
using System.Collections.Generic;

public class DataTable
{
    public List<DataRow> Rows { get; } = new List<DataRow>();
}

// Values as SQLite gives them: long, double, string, byte[], or null.
public class DataRow : Dictionary<string, object>
{
}
