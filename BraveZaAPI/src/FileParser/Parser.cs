using System.Collections.Generic;
using System.IO;

namespace BraveZa.API.FileParser
{
	/// <summary>
	/// File Parser class that generates Records
	/// </summary>
	public class Parser
	{
		#region " Contructors "

		/// <summary>
		/// Create new instance of <see cref="Parser"/>
		/// </summary>
		/// <param name="fields">Field list, <see cref="DataField"/></param>
		/// <param name="content">Content string to be parsed</param>
		public Parser(IList<DataField> fields, string content)
		{
			m_Fields = fields;
			m_Content = content;
		}

		/// <summary>
		/// Create new instance of <see cref="Parser"/>
		/// </summary>
		/// <param name="content">Content string to be parsed</param>
		public Parser(string content)
		{
			m_Content = content;
		}
		#endregion

		#region " public properties "

		private readonly string m_Content;
		private IList<DataRecord> m_Records;
		private IList<DataField> m_Fields;

		/// <summary>
		/// Get the list of <see cref="DataRecord"/> parsed
		/// </summary>
		public IList<DataRecord> Records
		{
			get
			{
				return m_Records;
			}
		}

		#endregion

		#region " public functions "

		/// <summary>
		/// Create <see cref="Parser"/> object from reading specified datafile and parse it with the fields information
		/// </summary>
		/// <param name="fields">List of fields <see cref="DataField"/></param>
		/// <param name="fileName">File name to parse</param>
		public static Parser FromFile(string fileName, IList<DataField> fields)
		{
			string content;
			using (StreamReader sr = new StreamReader(fileName))
			{
				content = sr.ReadToEnd();
			}
			return FromString(content, fields);
		}

		/// <summary>
		/// Create <see cref="Parser"/> object from parsing the specified string with the fields information
		/// </summary>
		/// <param name="fields">List of fields <see cref="DataField"/></param>
		/// <param name="fileContent">Content to parse</param>
		public static Parser FromString(string fileContent, IList<DataField> fields)
		{
			return new Parser(fields, fileContent);
		}

		/// <summary>
		/// Add field to Metadata
		/// </summary>
		public void AddField(DataField field)
		{
			if (m_Fields == null)
				m_Fields = new List<DataField>();
			m_Fields.Add(field);
		}

		/// <summary>
		/// Remove field to Metadata
		/// </summary>
		/// <param name="field">The <see cref="DataField"/> object to remove from Metadata</param>
		public void RemoveField(DataField field)
		{
			if (m_Fields == null)
				return;

			m_Fields.Remove(field);
		}

		/// <summary>
		/// Remove field to Parser
		/// </summary>
		/// <param name="fieldName">The field name to remove from Metadata</param>
		public void RemoveField(string fieldName)
		{
			if (m_Fields == null)
				return;

			foreach (DataField field in m_Fields)
			{
				if (field.Name == fieldName)
				{
					RemoveField(field);
					break;
				}
			}
		}

		/// <summary>
		/// Parse the file content
		/// </summary>
		public void Parse()
		{
			StringReader stringReader = new StringReader(m_Content);
			m_Records = new List<DataRecord>();
			string line = string.Empty;
			while ((line = stringReader.ReadLine()) != null)
			{
				DataRecord record = new DataRecord(m_Fields, line);
				record.Parse();
				m_Records.Add(record);
			}
		}

		#endregion
	}
}
