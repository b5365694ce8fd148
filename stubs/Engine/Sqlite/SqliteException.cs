// Stands in for the outside SQLite kit used by the library: SqliteException, thrown with SQLite's message when a statement fails.
using System;

public class SqliteException : Exception
{
    public SqliteException(string message, Exception inner) : base(message, inner)
    {
    }
}
