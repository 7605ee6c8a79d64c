/*
 * Writes atom results as an Excel 2003 XML Spreadsheet workbook to the context's output stream.
 * Start must run first, because it creates the XML writer every other method uses. A normal
 * response calls WriteHeader, then WriteDetail (one worksheet per table), then WriteParameters (a
 * worksheet of parameter values), then WriteFooter, which closes the Workbook element the header
 * opened; End then flushes and closes the writer. WriteTicket and WriteException each write a
 * complete workbook of their own, header to footer. Column styles are chosen from each column's
 * .NET type, so numbers and dates become typed cells.
 */
using System;
using System.Xml;
using System.Data;
using MS.Services;
using MS.Services.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace MS.Services.Generators
{
	[ConfigurationElementType(typeof(MS.Services.Configuration.ExcelGeneratorData))]
	public class ExcelGenerator : BaseGenerator
	{
		/// <summary>
		/// Created in Start and null until then, so every write method depends on Start having run.
		/// </summary>
		XmlTextWriter writer;
		string extension;
		string mimeType;

		public ExcelGenerator(GeneratorData generatorData)
		{
			ExcelGeneratorData excel = generatorData as ExcelGeneratorData;

			extension = excel.Extension;
			mimeType = excel.MimeType;
		}

		public override void Start(IBriteZaContext context)
		{
			base.Start (context);
			// Formatting.None writes no indentation; the raw styles block in the header carries
			// its own line breaks.
			writer = new XmlTextWriter(context.BaseStream, context.Encoding);
			writer.Formatting = Formatting.None;
		}

		public override string Extension
		{
			get { return extension; }
		}

		public override string MimeType
		{
			get { return mimeType; }
		}

		public override void WriteHeader(bool writeResponseTag)
		{
			// False writes standalone="no" in the declaration. The mso-application instruction
			// marks the XML as an Excel workbook.
			writer.WriteStartDocument(false);
			writer.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");

			// Workbook is left open here and closed by WriteFooter, so each header must be paired
			// with a footer.
			writer.WriteStartElement("Workbook");
			writer.WriteAttributeString("xmlns", "urn:schemas-microsoft-com:office:spreadsheet");
			writer.WriteAttributeString("xmlns:o", "urn:schemas-microsoft-com:office:office");
			writer.WriteAttributeString("xmlns:x", "urn:schemas-microsoft-com:office:excel");
			writer.WriteAttributeString("xmlns:ss", "urn:schemas-microsoft-com:office:spreadsheet");
			writer.WriteAttributeString("xmlns:html", "http://www.w3.org/TR/REC-html40");

			writer.WriteStartElement("DocumentProperties");
			writer.WriteAttributeString("xmlns", "urn:schemas-microsoft-com:office:office");
			// Author is the service and atom names joined by a dot, for example Sales.GetOrders.
			writer.WriteElementString("Author", Service.Name + "." + Atom.Name);
			writer.WriteElementString("LastAuthor", "");
			DateTime now = DateTime.UtcNow;
			// This is UTC in ISO 8601 form ending in Z, with each part zero-padded; month 3 and
			// hour 9 become 03 and 09.
			string date = string.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}Z", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
			writer.WriteElementString("Created", date);
			writer.WriteElementString("LastSaved", date);
			writer.WriteElementString("Version", "11.6408");
			writer.WriteEndElement();

			// The writer inserts this text without checking it. The ss and x prefixes resolve
			// through the namespace attributes already written on Workbook. The block declares the
			// styles the worksheets refer to: CB for heading cells, and String, Number and
			// DateTime for the column types that GetColumnTypes picks. The Default style applies
			// the #,##0 number format.
			writer.WriteRaw("<ExcelWorkbook xmlns='urn:schemas-microsoft-com:office:excel'>\r\n" +
                                        "<WindowHeight>8700</WindowHeight>\r\n" +
                                        "<WindowWidth>15195</WindowWidth>\r\n" +
                                        "<WindowTopX>0</WindowTopX>\r\n" +
                                        "<WindowTopY>90</WindowTopY>\r\n" +
                                        "<ActiveSheet>1</ActiveSheet>\r\n" +
                                        "<ProtectStructure>False</ProtectStructure>\r\n" +
                                        "<ProtectWindows>False</ProtectWindows>\r\n" +
                                        "</ExcelWorkbook>\r\n" +
                                        "<Styles>\r\n" +
                                        "<Style ss:ID='Default' ss:Name='Normal'>\r\n" +
                                           "<Alignment ss:Vertical='Bottom' />\r\n" +
                                           "<Borders />\r\n" +
                                           "<Font x:CharSet='162' />\r\n" +
                                           "<Interior />\r\n" +
                                           "<NumberFormat ss:Format='#,##0' />\r\n" +
                                           "<Protection />\r\n" +
                                        "</Style>\r\n" +
                                        "<Style ss:ID='CB'>\r\n" +
                                           "<Alignment ss:Horizontal='Center' ss:Vertical='Bottom' ss:WrapText='1' />\r\n" +
                                           "<Font ss:FontName='Tahoma' x:CharSet='162' x:Family='Swiss' ss:Size='9' ss:Bold='1' />\r\n" +
                                           "<Protection x:HideFormula='1' />\r\n" +
                                        "</Style>\r\n" +
                                        "<Style ss:ID='String'>\r\n</Style>\r\n" +
                                        "<Style ss:ID='Number'>\r\n" +
                                            "<Alignment ss:Horizontal='Right' ss:Vertical='Bottom' ss:WrapText='1' />\r\n" +
                                            "<NumberFormat ss:Format='#,##0'/>\r\n" +
                                        "</Style>\r\n" +
											   "<Style ss:ID='DateTime'>\r\n" +
											   "\t<NumberFormat ss:Format='General Date'/>\r\n" +
										  "</Style>\r\n" +
                                        "</Styles>");
		}

		public override void WriteDetail(DataSet dataSet)
		{
			// When the atom returns no data set, nothing is written here, and a normal response
			// holds only the parameters sheet.
			if (Atom.ReturnDataSet)
			{
				foreach (DataTable table in dataSet.Tables)
					WriteTable(table);
			}
		}

		public override void WriteParameters()
		{
			// Execution values are keyed by parameter name and looked up below for each configured
			// parameter.
			System.Collections.Hashtable parametersValues = Context.Parameters.ExecutionCollection;

			writer.WriteStartElement("Worksheet");
			writer.WriteAttributeString("ss:Name", "Parameters");
			writer.WriteStartElement("WorksheetOptions");
			writer.WriteAttributeString("xmlns", "urn:schemas-microsoft-com:office:excel");
			writer.WriteElementString("ProtectObjects", "False");
			writer.WriteElementString("ProtectScenarios", "False");
			writer.WriteEndElement();
			writer.WriteStartElement("Table");
			writer.WriteAttributeString("ss:ExpandedColumnCount", "3");
			// The row count is the execution values plus one for the heading row.
			writer.WriteAttributeString("ss:ExpandedRowCount", (parametersValues.Count + 1).ToString());
			writer.WriteAttributeString("x:FullColumns", "1");
			writer.WriteAttributeString("x:FullRows", "1");
			writer.WriteStartElement("Row");
			WriteCell("CB", "String", "Name");
			WriteCell("CB", "String", "Value");
			WriteCell("CB", "String", "Direction");
			writer.WriteEndElement();

			object value;
			// One row is written per configured parameter, in configuration order. A parameter
			// with no entry in the execution values, or a null one, gets an empty Value cell.
			foreach (ParameterData param in Atom.Parameters)
			{
				writer.WriteStartElement("Row");
				// The two-argument WriteCell sets no StyleID, so these cells keep the Default
				// style.
				WriteCell("String", param.Name);
				value = parametersValues[param.Name];
				WriteCell("String", value == null ? "" : value.ToString());
				WriteCell("String", param.Direction.ToString());
				writer.WriteEndElement();
			}

			// Closes Table and then Worksheet, leaving Workbook open for WriteFooter.
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		public override void WriteRaw(string text)
		{
			writer.WriteRaw(text);
		}

		/// <summary>
		/// WriteEndElement closes the Workbook left open by WriteHeader; WriteEndDocument then
		/// closes anything still open and ends the document.
		/// </summary>
		public override void WriteFooter(bool writeResponseTag)
		{
			writer.WriteEndElement();
			writer.WriteEndDocument();

		}

		/// <summary>
		/// Writes a complete workbook with one sheet, named Parameters like the parameters sheet,
		/// holding a single heading-styled cell with the ticket text.
		/// </summary>
		public override void WriteTicket(string ticket)
		{
			WriteHeader(true);
			writer.WriteStartElement("Worksheet");
			writer.WriteAttributeString("ss:Name", "Parameters");
			writer.WriteStartElement("WorksheetOptions");
			writer.WriteAttributeString("xmlns", "urn:schemas-microsoft-com:office:excel");
			writer.WriteElementString("ProtectObjects", "False");
			writer.WriteElementString("ProtectScenarios", "False");
			writer.WriteEndElement();
			writer.WriteStartElement("Table");
			writer.WriteAttributeString("ss:ExpandedColumnCount", "2");
			writer.WriteAttributeString("ss:ExpandedRowCount", "1");
			writer.WriteAttributeString("x:FullColumns", "1");
			writer.WriteAttributeString("x:FullRows", "1");
			writer.WriteStartElement("Row");
			WriteCell("CB", "String", ticket);
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
			WriteFooter(true);
		}

		/// <summary>
		/// Writes a complete workbook with a Message row. For a BriteZaException it adds ID and
		/// Status rows, which is why the declared row count is 3 rather than 1.
		/// </summary>
		public override void WriteException(Exception ex)
		{
			BriteZaException msEx = ex as BriteZaException;

			WriteHeader(false);
			writer.WriteStartElement("Worksheet");
			writer.WriteAttributeString("ss:Name", "Parameters");
			writer.WriteStartElement("WorksheetOptions");
			writer.WriteAttributeString("xmlns", "urn:schemas-microsoft-com:office:excel");
			writer.WriteElementString("ProtectObjects", "False");
			writer.WriteElementString("ProtectScenarios", "False");
			writer.WriteEndElement();
			writer.WriteStartElement("Table");
			writer.WriteAttributeString("ss:ExpandedColumnCount", "2");
			writer.WriteAttributeString("ss:ExpandedRowCount", msEx != null ? "3" : "1");
			writer.WriteAttributeString("x:FullColumns", "1");
			writer.WriteAttributeString("x:FullRows", "1");
			writer.WriteStartElement("Row");
			WriteCell("CB", "String", "Message");
			WriteCell("CB", "String", ex.Message);
			writer.WriteEndElement();

			if (msEx != null)
			{
				writer.WriteStartElement("Row");
				WriteCell("CB", "String", "ID");
				WriteCell("CB", "String", msEx.Id);
				writer.WriteEndElement();

				writer.WriteStartElement("Row");
				WriteCell("CB", "String", "Status");
				WriteCell("CB", "String", msEx.StatusText);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
			writer.WriteEndElement();
			WriteFooter(false);
		}

		/// <summary>
		/// Flushing first pushes any buffered XML to the context stream. Closing an XmlTextWriter
		/// built on a stream also closes that stream.
		/// </summary>
		public override void End()
		{
			writer.Flush();
			writer.Close();
		}

		#region Auxiliar
		/// <summary>
		/// Maps each column to a style ID. byte, short, int, long, float, double and decimal map to
		/// Number, and DateTime maps to DateTime. Every other type, including sbyte, the unsigned
		/// integers and bool, maps to String.
		/// </summary>
		private string[] GetColumnTypes(DataTable table)
		{
			string[] columnTypes = new string[table.Columns.Count];
			for (int i = 0; i < table.Columns.Count; i++)
			{
				DataColumn column = table.Columns[i];
				Type type = column.DataType;

				if (type.Equals(typeof(int)) || type.Equals(typeof(short)) || type.Equals(typeof(long)) || type.Equals(typeof(byte)) || type.Equals(typeof(double)) || type.Equals(typeof(float)) || type.Equals(typeof(decimal)))
					columnTypes[i] = "Number";
				else if (type.Equals(typeof(DateTime)))
				{
					columnTypes[i] = "DateTime";
				}
				else
					columnTypes[i] = "String";
			}

			return columnTypes;
		}

		/// <summary>
		/// Writes one worksheet named after the table. Column elements first give each column its
		/// type's style, then comes a heading row of captions, then one row per data row in table
		/// order.
		/// </summary>
		private void WriteTable(DataTable table)
		{
			int columnsCount = table.Columns.Count;
			int rowsCount = table.Rows.Count;
			int i = 0, j = 0;

			string[] columnsTypes = GetColumnTypes(table);

			writer.WriteStartElement("Worksheet");
			writer.WriteAttributeString("ss:Name", table.TableName);
			writer.WriteStartElement("WorksheetOptions");
			writer.WriteAttributeString("xmlns", "urn:schemas-microsoft-com:office:excel");
			writer.WriteElementString("ProtectObjects", "False");
			writer.WriteElementString("ProtectScenarios", "False");
			writer.WriteEndElement();
			writer.WriteStartElement("Table");
			writer.WriteAttributeString("ss:ExpandedColumnCount", columnsCount.ToString());
			// The row count adds one for the caption row.
			writer.WriteAttributeString("ss:ExpandedRowCount", (rowsCount + 1).ToString());
			writer.WriteAttributeString("x:FullColumns", "1");
			writer.WriteAttributeString("x:FullRows", "1");
			for (i = 0; i < columnsCount; i++)
			{
				writer.WriteStartElement("Column");
				// ss:Index is 1-based, so column 0 is written as index 1.
				writer.WriteAttributeString("ss:Index", (i + 1).ToString());
				writer.WriteAttributeString("ss:StyleID", columnsTypes[i]);
				writer.WriteAttributeString("ss:AutoFitWidth", "1");
				writer.WriteEndElement();
			}

			writer.WriteStartElement("Row");
			for (i = 0; i < columnsCount; i++)
			{
				WriteCell("CB", "String", table.Columns[i].Caption);
			}
			writer.WriteEndElement();

			DataRowCollection rows = table.Rows;
			for (i = 0; i < rowsCount; i++)
			{
				DataRow row = rows[i];
				writer.WriteStartElement("Row");
				for (j = 0; j < columnsCount; j++)
				{
					// Numbers are written in the invariant culture; a null is an empty String cell.
					string value = row[j].GetType().Equals(typeof(DateTime)) ? GetDateValue((DateTime)row[j]) : Convert.ToString(row[j], System.Globalization.CultureInfo.InvariantCulture);
					// The cell's style is always its column's type style. The data type matches
					// that style except for DBNull, which becomes String with the empty text
					// Convert.ToString gives it. For example, a decimal 1234.5 is written as a
					// Number cell with the text 1234.5.
					WriteCell(columnsTypes[j], row[j] == DBNull.Value ? "String" : columnsTypes[j], value);
				}
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		private void WriteCell(string style, string dataType, string value)
		{
			writer.WriteStartElement("Cell");
			writer.WriteAttributeString("ss:StyleID", style);
			writer.WriteStartElement("Data");
			writer.WriteAttributeString("ss:Type", dataType);
			// WriteString escapes markup characters, so values cannot break the XML structure.
			writer.WriteString(value);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// This overload writes no StyleID, so the cell keeps its column's style, or Default where
		/// no Column element sets one.
		/// </summary>
		private void WriteCell(string dataType, string value)
		{
			writer.WriteStartElement("Cell");
			writer.WriteStartElement("Data");
			writer.WriteAttributeString("ss:Type", dataType);
			writer.WriteString(value);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Builds yyyy-MM-ddTHH:mm:ss.fff with no time zone, padding by hand; the year is not
		/// padded. Milliseconds get up to two leading zeros: 7 gives .007 and 45 gives .045.
		/// </summary>
		private string GetDateValue(DateTime dt)
		{
			System.Text.StringBuilder result = new System.Text.StringBuilder(15);
			result.Append(dt.Year.ToString());
			result.Append("-");
			result.Append((dt.Month < 10 ? "0" : "") + dt.Month.ToString());
			result.Append("-");
			result.Append((dt.Day < 10 ? "0" : "") + dt.Day.ToString());
			result.Append("T");
			result.Append((dt.Hour < 10 ? "0" : "") + dt.Hour.ToString());
			result.Append(":");
			result.Append((dt.Minute< 10 ? "0" : "") + dt.Minute.ToString());
			result.Append(":");
			result.Append((dt.Second < 10 ? "0" : "") + dt.Second.ToString());
			result.Append(".");
			result.Append((dt.Millisecond < 100 ? "0" : "") + (dt.Millisecond< 10 ? "0" : "") + dt.Millisecond.ToString());

			return result.ToString();
		}
		#endregion
	}
}
