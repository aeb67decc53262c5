// Stand-in for the Unity SQLite helper (SqliteDatabase, DataTable, DataRow), which no registry serves:
// it hands on to Microsoft.Data.Sqlite, with an in-memory database loaded from the master data's SQL text.
// DataTable and DataRow sit in the global namespace, so the scripts' "using System.Data;" files get these.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;

public class SqliteDatabase
{
	private readonly SqliteConnection connection;

	// path: the SQL file, relative to the program's folder.
	public SqliteDatabase(string path)
	{
		connection = new SqliteConnection("Data Source=:memory:");
		connection.Open();
		using SqliteCommand command = connection.CreateCommand();
		command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, path));
		command.ExecuteNonQuery();
	}

	// args are bound as @0, @1, ...
	public DataTable ExecuteQuery(string sql, params object[] args)
	{
		using SqliteCommand command = connection.CreateCommand();
		command.CommandText = sql;
		for (int i = 0; i < args.Length; i++) command.Parameters.AddWithValue("@" + i, args[i]);
		DataTable table = new DataTable();
		using SqliteDataReader reader = command.ExecuteReader();
		while (reader.Read())
		{
			DataRow row = new DataRow();
			for (int i = 0; i < reader.FieldCount; i++)
			{
				object value = reader.IsDBNull(i) ? null : reader.GetValue(i);
				if (value is long l && l >= int.MinValue && l <= int.MaxValue) value = (int)l;
				row.values.TryAdd(reader.GetName(i), value);
			}
			table.Rows.Add(row);
		}
		return table;
	}
}

public class DataTable
{
	public readonly List<DataRow> Rows = new List<DataRow>();
}

public class DataRow
{
	internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

	// null for NULL or an unknown column.
	public object this[string column] { get { return values.TryGetValue(column, out object v) ? v : null; } }
}
