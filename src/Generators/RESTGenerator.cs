using System;
using System.Data;
using System.IO;
using System.Xml;

using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

using MS.Services.Configuration;

using YB.EnterpriseLibrary.XSLTManager;

namespace MS.Services.Generators
{
	/// <summary>
	/// A Generator Implementation to give a REST XML Result
	/// </summary>
	[ConfigurationElementType(typeof(RESTGeneratorData))]
	public class RESTGenerator : BaseGenerator
	{
		#region Private Members
		
		/// <summary>
		/// An XmlTextWriter connected to the response stream
		/// </summary>
		private XmlTextWriter writer;

		/// <summary>
		/// The Extension for this generator. (remainder: Static)
		/// </summary>
		private readonly string extension;

		/// <summary>
		/// DescriptionURL if it's defined, string.Empty otherwise
		/// </summary>
		private readonly string descUrl;

		/// <summary>
		/// The response's mime type
		/// </summary>
		private string mimeType;

		/// <summary>
		/// An XSLT Name for processing the result obtained
		/// </summary>
		private string xsltManagerName;

		/// <summary>
		/// Flag indicating an XSLT is in effect
		/// </summary>
		private bool hasXslt;

		/// <summary>
		/// The XSLT Manager to perform the response transform
		/// </summary>
		private XSLTManager xsltManager;

		/// <summary>
		/// The original filter for the response
		/// </summary>
		private Stream baseStream;

		#endregion

		#region Constructores

		/// <summary>
		/// Any data other than RESTGeneratorData leaves every field unset, so Extension and
		/// MimeType return null and no XSLT name is configured.
		/// </summary>
		public RESTGenerator(GeneratorData generatorData)
		{
			var data = generatorData as RESTGeneratorData;
			if(data == null) return;
            
			extension = data.Extension;
			descUrl = data.DescriptionUrl;
			xsltManagerName = data.XsltManagerName;
			mimeType = data.MimeType;
		}

		#endregion

		#region Properties

		/// <summary>
		/// File Extension for this generator
		/// </summary>
		public override string Extension
		{
			get { return extension; }
		}

		/// <summary>
		/// MIME Type for this result
		/// </summary>
		public override string MimeType
		{
			get	{ return mimeType; }
		}

		#endregion

		#region Overridable Methods

		/// <summary>
		/// Starts the response generation
		/// </summary>
		/// <param name="context"></param>
		public override void Start(IBriteZaContext context)
		{
			// A request parameter "XsltManagerName" takes precedence over the configured name and
			// overwrites the field. Otherwise an XSLT applies only when a configured name is
			// non-empty.
			string xsltManagerNameParam = context.Parameters.ParameterCollection["XsltManagerName"];
			if (xsltManagerNameParam != null)
			{
				hasXslt = true;
				xsltManagerName = xsltManagerNameParam;
			}
			else
			{
				hasXslt = !string.IsNullOrEmpty(xsltManagerName);
			}

			if (hasXslt)
			{
				// A name containing '{' is expanded from the request parameters before the manager
				// is looked up.
				if (xsltManagerName.IndexOf('{') >= 0)
				{
					xsltManagerName = Helper.ParseParameters(context, xsltManagerName);
				}
				xsltManager = XSLTFactory.GetXSLTManager(xsltManagerName);
				// The XSLT's mime type replaces the configured one, because the client receives
				// the transformed output.
				mimeType = xsltManager.MimeType;
			}

			// With an XSLT, the XML is built in memory so End can transform it into the real
			// response stream. Without one, it is written straight to the response.
			baseStream = !hasXslt ? context.BaseStream : new MemoryStream();

			writer = new XmlTextWriter(new StreamWriter(baseStream, context.Encoding));

			base.Start(context);
		}
		
		/// <summary>
		/// Write an individual header of a result
		/// </summary>
		public override void WriteHeader(bool writeResponseTag)
		{
			// Opens the root Result element. WriteFooter closes it, so every header needs a
			// matching footer.
			writer.WriteStartDocument(false);
			writer.WriteStartElement("Result");
			writer.WriteAttributeString("Service", Service.Name); 
			writer.WriteAttributeString("Atom", Atom.Name);
			if (!string.IsNullOrEmpty(descUrl)) writer.WriteAttributeString("DescriptionURL", descUrl);
		}

		/// <summary>
		/// Write a DataSet as a REST XML
		/// </summary>
		/// <param name="dataSet">The DataSet to be returned</param>
		public override void WriteDetail(DataSet dataSet)
		{
			// If the atom does not return a DataSet, nothing at all is written for it.
			if (Atom.ReturnDataSet)
			{
				writer.WriteStartElement("DataSet");
				foreach (DataTable table in dataSet.Tables)
				{
					WriteTable(writer, table);
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Write an XML node of the given Data Table
		/// </summary>
		/// <param name="writer">the XmlTextWriter to be used</param>
		/// <param name="table">The table to be written</param>
		private void WriteTable(XmlTextWriter writer, DataTable table)
		{
			writer.WriteStartElement("Table");
			writer.WriteAttributeString("Name", table.TableName);
			writer.WriteStartElement("Columns");
			// Column names are collected once per table, and each row then reads its cells by the
			// same position.
			int ncols = table.Columns.Count;
			string[] cols = new string[ncols];
			for (int i = 0; i < ncols; i++)
			{
				WriteColumn(writer, table.Columns[i]);
				cols[i] = table.Columns[i].ColumnName;
			}
			
			writer.WriteEndElement();
			
			writer.WriteStartElement("Rows");
			foreach (DataRow row in table.Rows)
			{
				WriteRow(writer, row, cols);
			}
			
			writer.WriteEndElement();
			
			writer.WriteEndElement();
		}

		/// <summary>
		/// Write a row of the given Data Table
		/// </summary>
		/// <param name="writer">the XmlTextWriter to be used</param>
		/// <param name="row">The row of the table to be written</param>
		/// <param name="columns">the names of the table columns to be written</param>
		private void WriteRow(XmlTextWriter writer, DataRow row, string[] columns)
		{
			writer.WriteStartElement("Row");
			for (int i = 0; i < columns.Length; i++)
			{
				writer.WriteAttributeString(columns[i], GetValue(row[i]));
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Gets a value of a row's cell to be written depending on its data type
		/// </summary>
		/// <param name="data">the value of the cell</param>
		/// <returns>The string to be written</returns>
		private string GetValue(object data)
		{
			// Strings, bool and the integral types use ToString. DateTime uses the sortable "s"
			// form, e.g. 2001-02-03T04:05:06, and byte[] becomes Base64, e.g. {1,2,3} gives
			// "AQID". Null gives "". DBNull falls through to ToString, which also gives "".
			if (data is String || data is int || data is bool || data is byte || data is short || data is long)
			{
				return data.ToString();
			}
			if (data is DateTime)
			{
				return ((DateTime) data).ToString("s");
			}
			if (data is byte[])
			{
				return Convert.ToBase64String((byte[]) data);
			}
			if (data == null)
			{
				return "";
			}
			string result;
			try
			{
				result = data.ToString();
			}
			catch
			{
				result = "UNKNOWN";
			}
			return result;
		}

		/// <summary>
		/// Writes a column description of the given data table
		/// </summary>
		/// <param name="writer">the XmlTextWriter to be used</param>
		/// <param name="column">the data column to be affected</param>
		private static void WriteColumn(XmlTextWriter writer, DataColumn column)
		{
			writer.WriteStartElement("Column");
			writer.WriteAttributeString("Name", column.ColumnName);
			writer.WriteAttributeString("Type", column.DataType.ToString());
			// MaxLength is -1 when the column has no length limit.
			writer.WriteAttributeString("Size", column.MaxLength.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the returned and updated parameters
		/// </summary>
		public override void WriteParameters()
		{
			System.Collections.Hashtable executionCollection = Context.Parameters.ExecutionCollection;

			writer.WriteStartElement("ReturnedParameters");
			foreach (ParameterData param in Atom.Parameters)
			{
				// Only non-input parameters are echoed, each as an element named after the
				// parameter. A null or absent value is written as isNull="true" with no text.
				if (param.Direction != ParameterDirection.Input)
				{
					object outValue = executionCollection[param.Name];
					writer.WriteStartElement(param.Name);

					if (outValue == null)
						writer.WriteAttributeString("isNull", "true");
					else
						writer.WriteString(outValue.ToString());
					
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Finish the current response
		/// </summary>
		public override void WriteFooter(bool writeResponseTag)
		{
			// WriteEndDocument also closes any elements still left open.
			writer.WriteEndElement();
			writer.WriteEndDocument();	
		}

		/// <summary>
		/// Send a ticket as response
		/// </summary>
		/// <param name="ticket">The ticket to be sent</param>
		public override void WriteTicket(string ticket)
		{
			// A ticket is sent as a complete Result document of its own.
			WriteHeader(true);
			writer.WriteElementString("Ticket", ticket);
			WriteFooter(true);
		}

		/// <summary>
		/// Write raw text to response
		/// </summary>
		public override void WriteRaw(string text)
		{
			writer.WriteRaw(text);
		}

		/// <summary>
		/// Send an exception to the client
		/// </summary>
		/// <param name="ex"></param>
		public override void WriteException(Exception ex)
		{
			// An exception is written as a complete document. Errors that are not BriteZa get the
			// fixed code "FF:FF:FF" and no Message element.
			WriteHeader(false);
			writer.WriteStartElement("Error");
			if (ex is BriteZaException)
			{
				var servicesException = ex as BriteZaException;
				writer.WriteElementString("ErrorCode", servicesException.Id);
				writer.WriteElementString("ErrorString", servicesException.StatusText);
				writer.WriteElementString("Message", servicesException.Message);
			}
			else
			{
				writer.WriteElementString("ErrorCode", "FF:FF:FF");
				writer.WriteElementString("ErrorString", ex.Message);
			}
			writer.WriteEndElement();
			WriteFooter(false);
		}
		#endregion

		/// <summary>
		/// Method used to finish the response
		/// </summary>
		public override void End()
		{
			// Closing the writer also closes its stream, which without an XSLT is the context's
			// BaseStream itself.
			writer.Flush();
			writer.Close();

			if (!hasXslt) return;
			var streamToTransform = baseStream as MemoryStream;
			if (streamToTransform == null) return;

		    // ToArray still works on a closed MemoryStream. The copy is then read again from its
		    // start.
		    var bytes = streamToTransform.ToArray();
			var workStream = new MemoryStream(bytes);
			var reader = XmlReader.Create(workStream);
			// ConformanceLevel.Auto lets the transform emit fragments or plain text, not only a
			// single-root document.
			var xmlWriter = XmlWriter.Create(Context.BaseStream, 
				new XmlWriterSettings { Encoding = Context.Encoding, Indent = false, ConformanceLevel = ConformanceLevel.Auto });

			try
			{
				xsltManager.Transform(reader, xmlWriter);
			}
			finally
			{
				// The output writer is flushed and closed even when the transform throws.
				if (xmlWriter != null)
				{
					xmlWriter.Flush();
					xmlWriter.Close();
				}
			}
		}
		
	}
}
