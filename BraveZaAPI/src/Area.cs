/*
 * Defines the London area choices for a picker: one root area covering all of London and five
 * major areas, each tagged with a LondonArea value and an AreaLevel. The static MajorAreas array
 * lists the root first, and GetRootAreaForMajorArea looks entries up there by LondonArea. Two
 * areas are equal when their Name strings match, and ToString returns that Name.
 */
using System;
using System.Linq;

namespace BraveZa.API
{
	public class Area : IPickerItem
	{
		#region Fields
		public static Area RootArea = new Area()
		{
			Name = String.Empty, 
			MajorArea = LondonArea.All, 
			DisplayName = "All London",
			Level = AreaLevel.AllAreas
		};

		public static Area[] MajorAreas = new Area[] {
			RootArea,
			new Area() { Name="central", MajorArea = LondonArea.Central, DisplayName = "Central", Level = AreaLevel.MajorArea },
			new Area() { Name="east", MajorArea = LondonArea.East, DisplayName = "East", Level = AreaLevel.MajorArea },
			new Area() { Name="west", MajorArea = LondonArea.West, DisplayName = "West", Level = AreaLevel.MajorArea },
			new Area() { Name="south", MajorArea = LondonArea.South, DisplayName = "South", Level = AreaLevel.MajorArea },
			new Area() { Name="north", MajorArea = LondonArea.North, DisplayName = "North", Level = AreaLevel.MajorArea }
		};
		#endregion

		#region Properties
		private string m_Name;
		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		private LondonArea m_MajorArea;
		public LondonArea MajorArea
		{
			get { return m_MajorArea; }
			set { m_MajorArea = value; }
		}

		private string m_DisplayName;
		public string DisplayName
		{
			get { return m_DisplayName; }
			set { m_DisplayName = value; }
		}

		private AreaLevel m_Level;
		public AreaLevel Level
		{
			get { return m_Level; }
			set { m_Level = value; }
		}


		#endregion

		#region Constructors
		public Area()
		{
		}
		#endregion
		/// <summary>
		/// Only Name is compared, so the copy built by GetRootAreaForMajorArea, with its "All "
		/// display name, still equals the MajorAreas entry it came from.
		/// </summary>
		public override bool Equals(object obj)
		{
			var compareObj = obj as Area;
			if (compareObj == null)
				return false;
			return this.Name.Equals(compareObj.Name);
		}

		public override string ToString()
		{
			return this.Name;
		}

		public enum AreaLevel
		{
			AllAreas, MajorArea, MinorArea
		}
		public enum LondonArea
		{
			All, Central, East, West, South, North
		}

		public static Area GetRootAreaForMajorArea(LondonArea majorArea)
		{
			// Single throws if zero or several entries match, and the array holds one entry per
			// LondonArea value. LondonArea.East gives a new Area named "east" shown as "All East",
			// while LondonArea.All returns the shared RootArea itself.
			Area area = MajorAreas.Single(a => a.MajorArea == majorArea);
			if (area == RootArea)
				return area;
			else
				return new Area()
				{
					Name = area.Name,
					MajorArea = majorArea,
					Level = AreaLevel.MajorArea,
					DisplayName = "All " + area.DisplayName
				};
		}
	}

}
