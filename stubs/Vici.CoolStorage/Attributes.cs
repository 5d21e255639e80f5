// Stand-in for Vici.CoolStorage's mapping attributes: MapTo, ClientGenerated, OneToMany.
using System;

namespace Vici.CoolStorage
{
	[AttributeUsage(AttributeTargets.Class)]
	public class MapToAttribute : Attribute
	{
		public MapToAttribute(string table)
		{
			Table = table;
		}

		public string Table { get; private set; }
	}

	/// <summary>The key is set by the program before the first Save, not given by the database.</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class ClientGeneratedAttribute : Attribute
	{
	}

	/// <summary>Children whose ForeignKey column holds this object's LocalKey field.</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class OneToManyAttribute : Attribute
	{
		public string LocalKey { get; set; }
		public string ForeignKey { get; set; }
	}
}
