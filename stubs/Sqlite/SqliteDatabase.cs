/*
 * Stand-in for the SQLite wrapper (SqliteDatabase, DataTable, DataRow) over Microsoft.Data.Sqlite.
 * The bundled database ships as SQL text (a sqlite3 .dump script): StreamingAssets/<dbName>.sql.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

public class DataRow : Dictionary<string, object>
{
	/// <summary>A column the row lacks reads as null.</summary>
	public new object this[string column]
	{
		get
		{
			object value;
			return TryGetValue(column, out value) ? value : null;
		}
		set { base[column] = value; }
	}
}

public class DataTable
{
	public List<string> Columns = new List<string>();
	public List<DataRow> Rows = new List<DataRow>();
}

/// <summary>
/// Opens persistentDataPath/&lt;dbName&gt;. When that file is missing, or the bundled copy is newer,
/// it is made afresh from the bundled SQL text, as the wrapper copies its bundled database. Each
/// query opens and closes the file.
/// </summary>
public class SqliteDatabase
{
	private readonly string m_connectionString;

	public SqliteDatabase(string dbName)
	{
		string path = Path.Combine(Application.persistentDataPath, dbName);
		string source = Path.Combine(Application.streamingAssetsPath, dbName + ".sql");
		m_connectionString = new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString();
		if (File.Exists(path) && File.GetLastWriteTimeUtc(source) <= File.GetLastWriteTimeUtc(path)) return;
		string script = File.ReadAllText(source);
		File.Delete(path);
		using (SqliteConnection connection = Open())
		using (SqliteCommand command = connection.CreateCommand())
		{
			command.CommandText = script;
			command.ExecuteNonQuery();
		}
	}

	/// <summary>
	/// Rows of the query's result; integers read as int (as the wrapper reads them), reals as
	/// double, text as string, blobs as byte[], NULL as null.
	/// </summary>
	public DataTable ExecuteQuery(string query)
	{
		DataTable table = new DataTable();
		using (SqliteConnection connection = Open())
		using (SqliteCommand command = connection.CreateCommand())
		{
			command.CommandText = query;
			using (SqliteDataReader reader = command.ExecuteReader())
			{
				for (int i = 0; i < reader.FieldCount; i++) table.Columns.Add(reader.GetName(i));
				while (reader.Read())
				{
					DataRow row = new DataRow();
					for (int i = 0; i < reader.FieldCount; i++)
					{
						object value = reader.GetValue(i);
						row[table.Columns[i]] = value is long ? unchecked((int)(long)value) : value is System.DBNull ? null : value;
					}
					table.Rows.Add(row);
				}
			}
		}
		return table;
	}

	private SqliteConnection Open()
	{
		SqliteConnection connection = new SqliteConnection(m_connectionString);
		connection.Open();
		return connection;
	}
}
