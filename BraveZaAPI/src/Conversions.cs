/*
 * Extension that parses a string as a double with the invariant culture after turning commas into
 * dots, so "1,5" gives 1.5; null or unparseable text gives double.MinValue.
 */
using System;
using System.Globalization;

namespace BraveZa.API
{
	public static class Conversions
	{
		public static double ToDouble(this string val)
		{
			if (val == null) return double.MinValue;
			double dVal = double.MinValue;
			if (double.TryParse(val.Replace(",", "."), NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out dVal))
				return dVal;
			return double.MinValue;
		}

	}
}
