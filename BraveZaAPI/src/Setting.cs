/*
 * Maps rows of the Setting table to objects with CoolStorage; GetSetting reads the first row whose
 * Name equals the key, passed as a query parameter.
 */
using System;
using Vici.CoolStorage;

namespace BraveZa.API
{
	[MapTo("Setting")]
	public class Setting : CSObject<Setting, Int32>
	{
		public const String DBVersionKey = "DBVersion";
		public const String DevelopmentVersionKey = "DevelopmentVersion";

		public Int32 Id { get { return (Int32)GetField("Id"); } }
		public String Name { get { return (String)GetField("Name"); } set { SetField("Name", value); } }
		public String Value { get { return (String)GetField("Value"); } set { SetField("Value", value); } }

		public Setting() { }

		public static Setting GetSetting(String key)
		{
			return ReadFirst("Name = @name", "@name", key);
		}

	}
}
