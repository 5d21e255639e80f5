// Stand-in for Vici.CoolStorage's CSList: the OneToMany children of an object, read from the database on first use.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Vici.CoolStorage
{
	internal interface ICSList
	{
		void Attach(CSObject owner, OneToManyAttribute relation);
		void Save();
	}

	public class CSList<T> : IEnumerable<T>, ICSList where T : CSObject
	{
		private CSObject _Owner;
		private OneToManyAttribute _Relation;
		private List<T> _Items;
		private bool _Deleted;

		internal CSList()
		{
		}

		void ICSList.Attach(CSObject owner, OneToManyAttribute relation)
		{
			_Owner = owner;
			_Relation = relation;
		}

		private List<T> Items
		{
			get
			{
				lock (CSConfig.Sync)
				{
					if (_Items == null)
						_Items = _Owner.IsNew ? new List<T>()
							: CSObject.Query(typeof(T), CSConfig.Quote(_Relation.ForeignKey) + " = @key", "@key", _Owner.GetField(_Relation.LocalKey), false).Cast<T>().ToList();
					return _Items;
				}
			}
		}

		public int Count
		{
			get { return Items.Count; }
		}

		public T this[int index]
		{
			get { return Items[index]; }
		}

		public void Add(T item)
		{
			Items.Add(item);
		}

		/// <summary>Empties the list; the stored children are deleted when the owner is saved.</summary>
		public void DeleteAll()
		{
			lock (CSConfig.Sync)
			{
				_Items = new List<T>();
				_Deleted = true;
			}
		}

		public IEnumerator<T> GetEnumerator()
		{
			return Items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		void ICSList.Save()
		{
			var key = _Owner.GetField(_Relation.LocalKey);
			if (_Deleted)
			{
				var sql = "DELETE FROM " + CSConfig.Quote(CSTable.For(typeof(T)).Name) + " WHERE " + CSConfig.Quote(_Relation.ForeignKey) + " = @p0";
				using (var cmd = CSConfig.Command(sql, key)) cmd.ExecuteNonQuery();
				_Deleted = false;
			}
			if (_Items == null) return;
			foreach (var item in _Items)
			{
				item.SetField(_Relation.ForeignKey, key);
				item.Save();
			}
		}
	}
}
