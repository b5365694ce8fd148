// Stands in for the outside SQLite kit used by the library: SqliteDatabase, a database file under Application.persistentDataPath, on Microsoft.Data.Sqlite.
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

public class SqliteDatabase
{
    private readonly string path;
    private SqliteConnection connection;

    // The file is opened, and created when missing, by the first statement, not here.
    public SqliteDatabase(string dbName)
    {
        path = Path.Combine(Application.persistentDataPath, dbName);
    }

    // Opens the file (creating it when missing) unless it is open already; callers turn SQLite's errors into SqliteException.
    private SqliteConnection Open()
    {
        if (connection != null)
            return connection;

        Directory.CreateDirectory(Path.GetDirectoryName(path));
        // Without pooling, Close releases the file, so it can be deleted.
        SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder { DataSource = path, Pooling = false };
        SqliteConnection opened = new SqliteConnection(builder.ToString());
        opened.Open();
        // Device builds of SQLite take double-quoted string literals; the bundled library needs this to allow them.
        SQLitePCL.raw.sqlite3_db_config(opened.Handle, SQLitePCL.raw.SQLITE_DBCONFIG_DQS_DML, 1, out _);
        connection = opened;
        return connection;
    }

    public DataTable ExecuteQuery(string query)
    {
        try
        {
            using (SqliteCommand command = Open().CreateCommand())
            {
                command.CommandText = query;
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    DataTable table = new DataTable();
                    while (reader.Read())
                    {
                        DataRow row = new DataRow();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                        }
                        table.Rows.Add(row);
                    }
                    return table;
                }
            }
        }
        catch (Microsoft.Data.Sqlite.SqliteException e)
        {
            throw new SqliteException(e.Message, e);
        }
    }

    public void ExecuteNonQuery(string query)
    {
        try
        {
            using (SqliteCommand command = Open().CreateCommand())
            {
                command.CommandText = query;
                command.ExecuteNonQuery();
            }
        }
        catch (Microsoft.Data.Sqlite.SqliteException e)
        {
            throw new SqliteException(e.Message, e);
        }
    }

    public void Close()
    {
        if (connection != null)
        {
            connection.Dispose();
            connection = null;
        }
    }
}
