// Stand-in for Vici.CoolStorage's CSConfig and CSDatabase: one SQLite file through Microsoft.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;

namespace Vici.CoolStorage
{
	public enum SqliteOption
	{
		Create,
		NoCreate
	}

	public static class CSConfig
	{
		internal static readonly object Sync = new object();
		internal static SqliteConnection Connection;
		internal static SqliteTransaction Transaction;
		internal static readonly Dictionary<string, CSTable> Tables = new Dictionary<string, CSTable>();

		/// <summary>Closes the open file, if any, and opens path (none when null); the callback runs when the file was made new.</summary>
		public static void SetDB(string path, SqliteOption option = SqliteOption.Create, Action creationCallback = null)
		{
			lock (Sync)
			{
				if (Connection != null)
				{
					Connection.Dispose();
					Connection = null;
					SqliteConnection.ClearAllPools();
				}
				Tables.Clear();
				if (path == null) return;
				bool created = !File.Exists(path);
				var builder = new SqliteConnectionStringBuilder
				{
					DataSource = path,
					Pooling = false,
					Mode = option == SqliteOption.Create ? SqliteOpenMode.ReadWriteCreate : SqliteOpenMode.ReadWrite
				};
				var connection = new SqliteConnection(builder.ToString());
				connection.Open();
				Connection = connection;
				if (created && creationCallback != null) creationCallback();
			}
		}

		public static bool HasDB()
		{
			lock (Sync) return Connection != null;
		}

		internal static SqliteCommand Command(string sql, params object[] values)
		{
			if (Connection == null) throw new InvalidOperationException("No database: call CSConfig.SetDB first");
			var cmd = Connection.CreateCommand();
			cmd.CommandText = sql;
			cmd.Transaction = Transaction;
			for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
			return cmd;
		}

		internal static string Quote(string name)
		{
			return "\"" + name.Replace("\"", "\"\"") + "\"";
		}
	}

	public static class CSDatabase
	{
		public static int ExecuteNonQuery(string sql)
		{
			lock (CSConfig.Sync)
				using (var cmd = CSConfig.Command(sql)) return cmd.ExecuteNonQuery();
		}
	}

	/// <summary>A table's columns and primary key column, read from the file once per SetDB.</summary>
	internal class CSTable
	{
		internal string Name;
		internal string Key;
		internal readonly List<string> Columns = new List<string>();

		internal static CSTable For(Type type)
		{
			var map = (MapToAttribute)Attribute.GetCustomAttribute(type, typeof(MapToAttribute));
			var name = map != null ? map.Table : type.Name;
			CSTable table;
			if (CSConfig.Tables.TryGetValue(name, out table)) return table;
			table = new CSTable { Name = name };
			using (var cmd = CSConfig.Command("SELECT name, pk FROM pragma_table_info(@p0)", name))
			using (var reader = cmd.ExecuteReader())
				while (reader.Read())
				{
					table.Columns.Add(reader.GetString(0));
					if (reader.GetInt64(1) == 1) table.Key = reader.GetString(0);
				}
			if (table.Columns.Count == 0) throw new InvalidOperationException("No table " + name + " in the database");
			return CSConfig.Tables[name] = table;
		}
	}
}
