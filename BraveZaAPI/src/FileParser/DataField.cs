using System;

namespace BraveZa.API.FileParser
{
	/// <summary>
	/// Represent the field in the data file to be parsed
	/// </summary>
	public class DataField
	{
		/// <summary>
		/// Create new instance of DataField object
		/// </summary>
		public DataField(string name, DataFieldDataType dataType, DataFieldType fieldType)
		{
			m_Name = name;
			m_DataType = dataType;
			m_FieldType = fieldType;
		}

		/// <summary>
		/// Create new instance of DataField object
		/// </summary>
		public DataField(string name, DataFieldDataType dataType, DataFieldType fieldType, int startPosition, int length, DataFieldTrim trim, string dataFormat)
		{
			m_Name = name;
			m_DataType = dataType;
			m_FieldType = fieldType;
			m_StartPosition = startPosition;
			m_Length = length;
			m_Trim = trim;
			m_DataFormat = dataFormat;
		}

		/// <summary>
		/// Create new instance of DataField object
		/// </summary>
		public DataField(string name, DataFieldDataType dataType, DataFieldType fieldType, int startPosition, int length, DataFieldTrim trim)
			: this(name, dataType, fieldType, startPosition, length, trim, null)
		{
		}

		/// <summary>
		/// Create new instance of DataField object
		/// </summary>
		public DataField(string name, DataFieldDataType dataType, string delimiter, string dataFormat)
		{
			m_Name = name;
			m_DataType = dataType;
			m_Delimiter = delimiter;
			m_FieldType = DataFieldType.VariableLength;
			m_DataFormat = dataFormat;
		}

		/// <summary>
		/// Create new instance of DataField object
		/// </summary>
		public DataField(string name, DataFieldDataType dataType, string delimiter)
			: this(name, dataType, delimiter, null)
		{
		}

		/// <summary>
		/// Create new instance of DataField object
		/// </summary>
		public DataField(string name, DataFieldDataType dataType, string delimiter, bool quoted)
			: this(name, dataType, delimiter, null)
		{
			m_Quoted = quoted;
		}

		/// <summary>
		/// Create new instance of DataField object
		/// </summary>
		public DataField(string name, DataFieldDataType dataType, string delimiter, string[] replaceString, string[] replaceValue, bool quoted)
			: this(name, dataType, delimiter, null)
		{
			m_ReplaceString = replaceString;
			m_ReplaceValue = replaceValue;
			m_Quoted = quoted;
		}

		/// <summary>
		/// Create new instance of DataField object
		/// </summary>
		public DataField(string name, DataFieldDataType dataType, DataFieldType fieldType, int startPosition, int length)
		{
			m_Name = name;
			m_DataType = dataType;
			m_FieldType = fieldType;
			m_StartPosition = startPosition;
			m_Length = length;
		}

		private string[] m_ReplaceString;

		/// <summary>
		/// Replace one string with another one
		/// </summary>
		public string[] ReplaceString
		{
			get
			{
				return m_ReplaceString;
			}
			set
			{
				m_ReplaceString = value;
			}
		}

		private string[] m_ReplaceValue;

		/// <summary>
		/// Replace one string with another one
		/// </summary>
		public string[] ReplaceValue
		{
			get
			{
				return m_ReplaceValue;
			}
			set
			{
				m_ReplaceValue = value;
			}
		}

		private DataFieldTrim m_Trim;

		/// <summary>
		/// Get or set the variable that determines if value has either to be trimmed left or right side
		/// </summary>
		public DataFieldTrim Trim
		{
			get
			{
				return m_Trim;
			}
			set
			{
				m_Trim = value;
			}
		}

		private string m_Name;

		/// <summary>
		/// Get or set the name of the parsed field
		/// </summary>
		public string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				m_Name = value;
			}
		}

		private DataFieldDataType m_DataType;

		/// <summary>
		/// Get or set the data type of the parsed field
		/// </summary>
		public DataFieldDataType DataType
		{
			get
			{
				return m_DataType;
			}
			set
			{
				m_DataType = value;
			}
		}

		/// <summary>
		/// Fields default to fixed length unless a delimiter constructor is used.
		/// </summary>
		private DataFieldType m_FieldType = DataFieldType.FixedLength;

		/// <summary>
		/// Get or set the variable that determines if the field is variable or fixed lengthed
		/// </summary>
		public DataFieldType FieldType
		{
			get
			{
				return m_FieldType;
			}
			set
			{
				m_FieldType = value;
			}
		}

		/// <summary>
		/// -1 means no start position is set, and such a fixed field then parses as empty.
		/// </summary>
		private int m_StartPosition = -1;

		/// <summary>
		///  Specifies the start position of the field (zero based) - for fixed length delimit parser only
		/// </summary>
		public int StartPosition
		{
			get
			{
				return m_StartPosition;
			}
			set
			{
				m_StartPosition = value;
			}
		}

		private int m_Length;

		/// <summary>
		/// Specifies the length of the field - for fixed length delimit parser only
		/// </summary>
		public int Length
		{
			get
			{
				return m_Length;
			}
			set
			{
				m_Length = value;
			}
		}

		/// <summary>
		/// The default delimiter is ";"; the special value "EOL" takes the rest of the line.
		/// </summary>
		private string m_Delimiter = ";";

		/// <summary>
		/// Specifies the delimiter between each field - for delimited variable lenghted parser only
		/// </summary>
		public string Delimiter
		{
			get
			{
				return m_Delimiter;
			}
			set
			{
				m_Delimiter = value;
			}
		}

		/// <summary>
		/// Only used for Date fields; when it is set the value is parsed exactly with the invariant
		/// culture.
		/// </summary>
		private string m_DataFormat;

		/// <summary>
		/// If not empty, this string should be used to parse the value to DateTime
		/// </summary>
		public string DataFormat
		{
			get
			{
				return m_DataFormat;
			}
			set
			{
				m_DataFormat = value;
			}
		}

		private bool m_Quoted;
		/// <summary>
		/// Determines if the value string is to be quoted
		/// </summary>
		public bool Quoted
		{
			get
			{
				return m_Quoted;
			}
			set
			{
				m_Quoted = value;
			}
		}
	}
}
