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
/// it is made afresh from the bundled SQL text, as the wrapper copies its bundled database; a file
/// there that is SQL text (a downloaded update) is made into the database in its place. Each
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
		bool text = File.Exists(path) && !IsDatabase(path);
		if (File.Exists(path) && !text && File.GetLastWriteTimeUtc(source) <= File.GetLastWriteTimeUtc(path)) return;
		string script = File.ReadAllText(text ? path : source);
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

	/// <summary>An SQLite file starts with "SQLite format 3" and a zero byte.</summary>
	private static bool IsDatabase(string path)
	{
		byte[] head = new byte[16];
		using (FileStream f = File.OpenRead(path)) f.ReadExactly(head, 0, (int)System.Math.Min(16, f.Length));
		return System.Text.Encoding.ASCII.GetString(head) == "SQLite format 3\0";
	}

	private SqliteConnection Open()
	{
		SqliteConnection connection = new SqliteConnection(m_connectionString);
		connection.Open();
		return connection;
	}
}
