/*
 * Models a date filter as one of a fixed set of relative ranges or a custom pair of dates.
 * StartDate and EndDate are computed from DateTime.Today on each read, so relative ranges move as
 * the day changes, while Custom returns the dates given to its constructor. AllRanges lists the
 * preset choices for a picker, without Custom, and DisplayName gives each one's label.
 */
using System;

namespace BraveZa.API
{
	public class DateRange : IPickerItem
	{
		#region Stuff
		public enum RangeType
		{
			Anytime,
			Today,
			Tomorrow,
			ThisWeekend,
			NextWeekend,
			Next7Days,
			Next14Days,
			Next30Days,
			Custom
		}

		private DateTime _customStartDate;
		private DateTime _customEndDate;
		public RangeType Type;
		#endregion

		#region Static properties
		/// <summary>
		/// Anytime is declared before AllRanges because static initializers run in textual order,
		/// so the array holds this same instance rather than null.
		/// </summary>
		public static DateRange Anytime = new DateRange(RangeType.Anytime);
		public static DateRange[] AllRanges = new DateRange[] {
			Anytime,
			new DateRange(RangeType.Today), 
			new DateRange(RangeType.Tomorrow), 
			new DateRange(RangeType.ThisWeekend), 
			new DateRange(RangeType.NextWeekend), 
			new DateRange(RangeType.Next7Days), 
			new DateRange(RangeType.Next14Days), 
			new DateRange(RangeType.Next30Days) };

		#endregion

		#region Constructors
		public DateRange(RangeType type)
		{
			Type = type;
		}

		public DateRange(DateTime startDate, DateTime endDate)
		{
			_customStartDate = startDate;
			_customEndDate = endDate;
			Type = RangeType.Custom;
		}
		#endregion

		/// <summary>
		/// A null argument counts as equal only for Anytime. Otherwise ranges are equal when their
		/// computed dates match, whatever their Type, so a Custom range from today to today equals
		/// Today.
		/// </summary>
		public override bool Equals(object obj)
		{
			var compareObj = obj as DateRange;
			if (obj == null)
			{
				return Type == RangeType.Anytime;
			} 
			return this.StartDate == compareObj.StartDate && this.EndDate == compareObj.EndDate;
		}

		/// <summary>
		/// Moves a date to the Friday of its weekend: Saturday steps back one day and Sunday two,
		/// both landing on Friday, and any day from Monday to Friday walks forward to that week's
		/// Friday, so Wednesday gives the Friday two days later.
		/// </summary>
		private DateTime GetThisWeekendStart(DateTime date)
		{
			if (date.DayOfWeek == DayOfWeek.Saturday)
			{
				date = date.AddDays(-1);
			}
			if (date.DayOfWeek == DayOfWeek.Sunday)
			{
				date = date.AddDays(-2);
			}
			while (date.DayOfWeek != DayOfWeek.Friday)
			{
				date = date.AddDays(1);
			}
			return date;
		}

		#region Calculated properties
		public DateTime StartDate
		{
			get
			{
				switch (Type)
				{
					case RangeType.Anytime:
						return DateTime.MinValue;
					case RangeType.Today:
					case RangeType.Next7Days:
					case RangeType.Next14Days:
					case RangeType.Next30Days:
						return DateTime.Today;
					case RangeType.Tomorrow:
						return DateTime.Today.AddDays(1);
					case RangeType.ThisWeekend:
						return GetThisWeekendStart(DateTime.Today);
					case RangeType.NextWeekend:
						return GetThisWeekendStart(DateTime.Today).AddDays(7);
					default:
						return _customStartDate;
				}
			}
		}

		public DateTime EndDate
		{
			get
			{
				switch (Type)
				{
					case RangeType.Anytime:
						return DateTime.MaxValue;
					case RangeType.Today:
						return DateTime.Today;
					case RangeType.Tomorrow:
						return DateTime.Today.AddDays(1);
					case RangeType.ThisWeekend:
						// The weekend runs Friday to Sunday; NextWeekend shifts both ends by seven
						// days, giving Friday+7 to Friday+9.
						return GetThisWeekendStart(DateTime.Today).AddDays(2);
					case RangeType.NextWeekend:
						return GetThisWeekendStart(DateTime.Today).AddDays(9);
					case RangeType.Next7Days:
						return DateTime.Today.AddDays(7);
					case RangeType.Next14Days:
						return DateTime.Today.AddDays(14);
					case RangeType.Next30Days:
						return DateTime.Today.AddDays(30);
					default:
						return _customEndDate;
				}
			}
		}

		public string DisplayName
		{
			get
			{
				switch (Type)
				{
					case RangeType.Anytime:
						return "Anytime";
					case RangeType.Today:
						return "Today";
					case RangeType.Tomorrow:
						return "Tomorrow";
					case RangeType.ThisWeekend:
						return "This Weekend";
					case RangeType.NextWeekend:
						return "Next Weekend";
					case RangeType.Next7Days:
						return "Next 7 Days";
					case RangeType.Next14Days:
						return "Next 14 Days";
					case RangeType.Next30Days:
						return "Next 30 Days";
					case RangeType.Custom:
						return "Between Dates";
				}
				return "Unknown Date Range";
			}
		}
		#endregion 

	}
}
