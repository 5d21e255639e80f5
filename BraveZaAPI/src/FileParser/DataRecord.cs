using System;
using System.Collections.Generic;
using System.Linq;

namespace BraveZa.API.FileParser
{
	/// <summary>
	/// Represents a single record in file
	/// </summary>
	public class DataRecord
	{
		/// <summary>
		/// Create new instance of <see cref="DataRecord"/> object
		/// </summary>
		public DataRecord(IList<DataField> fields, string recordValueString)
		{
			m_Fields = fields;
			m_RecordValueString = recordValueString;
		}

		private IList<DataValue> m_Values;

		/// <summary>
		/// Get the list of data values, <see cref="DataValue"/>
		/// </summary>
		public IList<DataValue> Values
		{
			get
			{
				return m_Values;
			}
		}

		/// <summary>
		/// Get the data value of the specified field name
		/// </summary>
		public DataValue this[string name]
		{
			get
			{
				return GetValue(name);
			}
		}

		/// <summary>
		/// Override - Get the string of all the fields and its value
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (DataValue value in m_Values)
			{
				if (sb.Length > 0)
					sb.Append(", ");
				sb.Append(value.DataField.Name);
				sb.Append(":");
				sb.Append(value.ValueString);
			}
			return sb.ToString();
		}

		private readonly IList<DataField> m_Fields;
		private readonly string m_RecordValueString;

		/// <summary>
		/// Parse the record value string and extract the data from each field
		/// </summary>
		public void Parse()
		{
			if (m_RecordValueString == null)
				return;
			m_Values = new List<DataValue>();

			int offset = 0;
			foreach (var field in m_Fields)
			{
				string fieldValue = string.Empty;
				switch (field.FieldType)
				{
					case DataFieldType.VariableLength:
						int delimPosition = m_RecordValueString.IndexOf(field.Delimiter, offset);

						// For "EOL" the search result is replaced by the line end, so the field
						// takes the rest of the line even when no delimiter is found.
						if (field.Delimiter == "EOL")
						{
							delimPosition = m_RecordValueString.Length;
						}
						
						// When no delimiter is found the value stays empty and the offset does not
						// move.
						if (delimPosition == -1)
						{
						}
						else
						{
							fieldValue = m_RecordValueString.Substring(offset, delimPosition - offset);
							// Skips exactly one character, so the code assumes single-character
							// delimiters. For "a;b" the first field is "a" and the offset moves to
							// 2.
							offset = delimPosition + 1;
						}

						break;
					case DataFieldType.FixedLength:
					default:
						// A fixed field that reaches past the end of the line is left empty rather
						// than cut short.
						if (field.StartPosition >= 0 && field.StartPosition + field.Length <= m_RecordValueString.Length)
						{
							fieldValue = m_RecordValueString.Substring(field.StartPosition, field.Length);
							if (fieldValue != null)
							{
								if (field.Trim == DataFieldTrim.Left)
									fieldValue = fieldValue.TrimStart(' ');
								else if (field.Trim == DataFieldTrim.Right)
									fieldValue = fieldValue.TrimEnd(' ');
							}
						}
						break;
				}
				DataValue value = new DataValue(field, fieldValue);
				m_Values.Add(value);
			}
		}

		/// <summary>
		/// Get the data value with specified name
		/// </summary>
		/// <param name="name">the name of the parsed field</param>
		public DataValue GetValue(string name)
		{
			foreach (DataValue value in m_Values)
			{
				if (value.DataField.Name == name)
					return value;
			}

			return null;
		}
	}
}
