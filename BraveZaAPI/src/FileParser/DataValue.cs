/*
 * Holds one field's text from a parsed record together with the DataField that describes it. The
 * constructor cleans the text once through ParseValue, applying the field's replacement pairs and
 * then stripping surrounding quotes, and Value converts the cleaned text to the field's DataType
 * each time it is read. Empty text becomes a type default, and conversion errors are written to
 * the console rather than thrown.
 */
using System;

namespace BraveZa.API.FileParser
{
	/// <summary>
	/// Represents a single data value in a record
	/// </summary>
	public class DataValue
	{
		/// <summary>
		/// Create new instance of <see cref="DataValue"/>
		/// </summary>
		/// <param name="dataField">DataField object</param>
		public DataValue(DataField dataField, string valueString)
		{
			m_DataField = dataField;
			m_ValueString = valueString;
			// Cleaning happens only here, so assigning ValueString or DataField later does not
			// rerun replacements or quote stripping.
			ParseValue();
		}

		/// <summary>
		/// Get Or Set the value string
		/// </summary>
		public string ValueString
		{
			get
			{
				if (m_ValueString == null)
					return string.Empty;
				return m_ValueString;
			}
			set
			{
				m_ValueString = value;
			}
		}

		private DataField m_DataField;
		private string m_ValueString;

		/// <summary>
		/// Get or set the data field object reference
		/// </summary>
		public DataField DataField
		{
			get
			{
				return m_DataField;
			}
			set
			{
				m_DataField = value;
			}
		}

		/// <summary>
		/// Get the value converted to data type as defined in the <see cref="DataField.DataType"/>
		/// </summary>
		public object Value
		{
			get
			{
				if (DataField.DataType == DataFieldDataType.String)
				{
					// Reads the field directly, so a null string stays null here although
					// ValueString turns it into an empty string.
					return this.m_ValueString;
				}
				else if (DataField.DataType == DataFieldDataType.Date)
				{
					try
					{
						if (string.IsNullOrEmpty(ValueString))
							return DateTime.MinValue;
						// With a format such as "yyyyMMdd" the text must match it exactly; without
						// one, Convert.ToDateTime uses the current culture. A failure is logged
						// and Value falls through to null.
						if (DataField.DataFormat != null && DataField.DataFormat != string.Empty)
							return DateTime.ParseExact(ValueString, DataField.DataFormat, System.Globalization.CultureInfo.InvariantCulture);
						else
							return Convert.ToDateTime(ValueString);
					}
					catch(Exception ex)
					{ Console.WriteLine(ex.ToString());}
				}
				else if (DataField.DataType == DataFieldDataType.Boolean)
				{
					try
					{
						if (string.IsNullOrEmpty(ValueString))
							return false;
						// Convert.ToBoolean accepts only "true" or "false" in any case, so "1"
						// throws, is logged, and yields null.
						return Convert.ToBoolean(ValueString);
					}
					catch (Exception ex)
					{ Console.WriteLine(ex.ToString()); }
				}
				else if (DataField.DataType == DataFieldDataType.Decimal)
				{
					try
					{
						if (string.IsNullOrEmpty(ValueString))
							return new decimal(0);
						decimal dec;
						// Unparseable text gives zero, not null; NumberStyles.Number allows a sign
						// and thousands separators, so "1,234.50" gives 1234.50.
						if (!decimal.TryParse(ValueString, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out dec))
						{
							return new decimal(0);
						}
						return dec;
					}
					catch (Exception ex)
					{ Console.WriteLine(ex.ToString()); }
				}
				else if (DataField.DataType == DataFieldDataType.Double)
				{
					try
					{
						if (string.IsNullOrEmpty(ValueString))
							return 0.0;
						double doubleValue;
						// Parses with the invariant culture, like the Decimal branch.
						if (!double.TryParse(ValueString, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out doubleValue))
						{
							return 0.0;
						}
						return doubleValue;
					}
					catch (Exception ex)
					{ Console.WriteLine(ex.ToString()); }
				}
				else if (DataField.DataType == DataFieldDataType.Int)
				{
					try
					{
						if (string.IsNullOrEmpty(ValueString))
							return 0;
						int intValue;
						// Uses the current culture and integer style only, so "12.5" fails and
						// gives zero.
						if (!Int32.TryParse(ValueString, out intValue))
						{
							return 0;
						}
						return intValue;
					}
					catch (Exception ex)
					{ Console.WriteLine(ex.ToString()); }
				}

				// Reached for a type with no branch above and after any logged exception.
				return null;
			}
		}

		#region " Functions "

		void ParseValue()
		{
			if (!string.IsNullOrEmpty(m_ValueString) && m_DataField.ReplaceString != null && m_DataField.ReplaceString.Length == m_DataField.ReplaceValue.Length)
			{
				// Pairs are applied in order on the running result, so the pairs "a" to "b" then
				// "b" to "c" turn "a" into "c".
				for (int i = 0; i < m_DataField.ReplaceString.Length; i++)
				{
					m_ValueString = m_ValueString.Replace(m_DataField.ReplaceString[i], m_DataField.ReplaceValue[i]);
				}
			}

			if (m_DataField.Quoted && !string.IsNullOrEmpty(m_ValueString))
			{
				// Removes at most one quote from each end; a value of two quote characters loses
				// one here and the other below, leaving an empty string.
				if (m_ValueString.StartsWith("\""))
					m_ValueString = m_ValueString.Substring(1);

				if (m_ValueString.EndsWith("\""))
				{
					if (m_ValueString.Length > 1)
						m_ValueString = m_ValueString.Substring(0, m_ValueString.Length - 1);
					else
						m_ValueString = string.Empty;
				}
			}
		}

		#endregion
	}
}
