// Stand-in for Vici.CoolStorage's CSObject: one row of the MapTo table, a field per column of the property's name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace Vici.CoolStorage
{
	public abstract class CSObject
	{
		private readonly Dictionary<string, object> _Fields = new Dictionary<string, object>();

		public bool IsNew { get; private set; } = true;

		/// <summary>The stored value, the OneToMany list, or the default of the property's type.</summary>
		protected internal object GetField(string name)
		{
			lock (_Fields)
			{
				object value;
				if (_Fields.TryGetValue(name, out value)) return value;
				var prop = GetType().GetProperty(name);
				if (prop == null) return null;
				var type = prop.PropertyType;
				if (typeof(ICSList).IsAssignableFrom(type))
				{
					var list = (ICSList)Activator.CreateInstance(type, true);
					list.Attach(this, prop.GetCustomAttribute<OneToManyAttribute>());
					return _Fields[name] = list;
				}
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
		}

		protected internal void SetField(string name, object value)
		{
			lock (_Fields) _Fields[name] = value;
		}

		/// <summary>Inserts or updates the row, then saves the OneToMany children, in one transaction.</summary>
		public void Save()
		{
			lock (CSConfig.Sync)
			{
				var table = CSTable.For(GetType());
				bool outer = CSConfig.Transaction == null;
				if (outer) CSConfig.Transaction = CSConfig.Connection.BeginTransaction();
				try
				{
					Write(table);
					List<ICSList> lists;
					lock (_Fields) lists = _Fields.Values.OfType<ICSList>().ToList();
					foreach (var list in lists) list.Save();
					if (outer) CSConfig.Transaction.Commit();
				}
				finally
				{
					if (outer)
					{
						CSConfig.Transaction.Dispose();
						CSConfig.Transaction = null;
					}
				}
			}
		}

		private void Write(CSTable table)
		{
			var keyProp = table.Key == null ? null : GetType().GetProperty(table.Key);
			bool clientKey = keyProp != null && keyProp.IsDefined(typeof(ClientGeneratedAttribute), true);
			List<string> columns;
			lock (_Fields)
				columns = table.Columns.Where(c => c == table.Key ? IsNew && clientKey
					: _Fields.ContainsKey(c) || IsNew && GetType().GetProperty(c) != null).ToList();
			var values = columns.Select(c => GetField(c)).ToList();
			string sql;
			if (IsNew)
				sql = "INSERT INTO " + CSConfig.Quote(table.Name) + (columns.Count == 0 ? " DEFAULT VALUES"
					: " (" + string.Join(",", columns.Select(CSConfig.Quote)) + ") VALUES (" + string.Join(",", columns.Select((c, i) => "@p" + i)) + ")");
			else
			{
				if (columns.Count == 0) return;
				sql = "UPDATE " + CSConfig.Quote(table.Name) + " SET " + string.Join(",", columns.Select((c, i) => CSConfig.Quote(c) + "=@p" + i))
					+ " WHERE " + CSConfig.Quote(table.Key) + "=@p" + columns.Count;
				values.Add(GetField(table.Key));
			}
			using (var cmd = CSConfig.Command(sql, values.ToArray())) cmd.ExecuteNonQuery();
			if (IsNew && !clientKey && table.Key != null)
				using (var cmd = CSConfig.Command("SELECT last_insert_rowid()"))
					SetField(table.Key, ToPropertyType(cmd.ExecuteScalar(), keyProp));
			IsNew = false;
		}

		private static object ToPropertyType(object value, PropertyInfo prop)
		{
			return value == null || prop == null ? value : Convert.ChangeType(value, prop.PropertyType, CultureInfo.InvariantCulture);
		}

		internal static List<CSObject> Query(Type type, string filter, string paramName, object paramValue, bool first)
		{
			lock (CSConfig.Sync)
			{
				var result = new List<CSObject>();
				var sql = "SELECT * FROM " + CSConfig.Quote(CSTable.For(type).Name) + " WHERE " + filter + (first ? " LIMIT 1" : "");
				using (var cmd = CSConfig.Command(sql))
				{
					cmd.Parameters.AddWithValue(paramName, paramValue ?? DBNull.Value);
					using (var reader = cmd.ExecuteReader())
						while (reader.Read()) result.Add(Load(type, reader));
				}
				return result;
			}
		}

		private static CSObject Load(Type type, SqliteDataReader reader)
		{
			var obj = (CSObject)Activator.CreateInstance(type);
			for (int i = 0; i < reader.FieldCount; i++)
			{
				var name = reader.GetName(i);
				obj._Fields[name] = ToPropertyType(reader.IsDBNull(i) ? null : reader.GetValue(i), type.GetProperty(name));
			}
			obj.IsNew = false;
			return obj;
		}
	}

	public abstract class CSObject<T, TKey> : CSObject where T : CSObject<T, TKey>, new()
	{
		public static T New()
		{
			return new T();
		}

		/// <summary>The row with this primary key, or null when there is none.</summary>
		public static T ReadSafe(TKey key)
		{
			lock (CSConfig.Sync)
				return (T)Query(typeof(T), CSConfig.Quote(CSTable.For(typeof(T)).Key) + " = @key", "@key", key, true).FirstOrDefault();
		}

		/// <summary>The first row matching filter, whose one parameter paramName is paramValue, or null.</summary>
		public static T ReadFirst(string filter, string paramName, object paramValue)
		{
			return (T)Query(typeof(T), filter, paramName, paramValue, true).FirstOrDefault();
		}
	}
}
