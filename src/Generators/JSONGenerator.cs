/*
 * Writes atom results as JSON through a JSONTextWriter over the context's output stream, using the
 * same Start, header, detail, parameters, footer and End sequence as the other generators. Each
 * data set table is written either as a field-name array plus record arrays, or, when
 * mapFieldsToRecords is set, as one object per row keyed by column caption. WriteTicket and
 * WriteException each write a complete document, wrapping a single property or error between
 * header and footer.
 */
using System;
using System.Data;
using MS.Services;
using MS.Services.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using System.IO;
using System.Collections;
using MS.Services.Generators.JSONClasses;

namespace MS.Services.Generators
{
	[ConfigurationElementType(typeof(MS.Services.Configuration.JSONGeneratorData))]
	public class JSONGenerator : BaseGenerator
	{
		JSONTextWriter writer;
		string extension;
		string mimeType;
		bool indentation;
		bool mapFieldsToRecords;

		public JSONGenerator(GeneratorData generatorData)
		{
			JSONGeneratorData jsonGeneratorData = generatorData as JSONGeneratorData;
			extension = jsonGeneratorData.Extension;
			mimeType = jsonGeneratorData.MimeType;
			indentation = jsonGeneratorData.Indentation;
			mapFieldsToRecords = jsonGeneratorData.MapFieldsToRecords;
		}

		public override void Start(IBriteZaContext context)
		{
			base.Start (context);
			// The StreamWriter encodes with the context's encoding. End flushes and closes it
			// through the JSON writer.
			writer = new JSONTextWriter(new StreamWriter(context.BaseStream, context.Encoding));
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
			// The document's name comes from a resource string, and the configured indentation
			// flag applies to the whole document.
			writer.WriteStartDocument(MS.Services.Properties.Resources.JSONDataSetResult, indentation);
		}

		public override void WriteFooter(bool writeResponseTag)
		{
			writer.WriteEndDocument();
		}

		/// <summary>
		/// When the atom returns no data set, nothing is written and the document holds only what
		/// the caller writes around it.
		/// </summary>
		public override void WriteDetail(DataSet dataSet)
		{
			if (Atom.ReturnDataSet)
			{
				writer.WriteStartObject("DataSet");

				writer.WriteStartArray("Tables");
				if (mapFieldsToRecords)
				{
					foreach (DataTable table in dataSet.Tables)
						WriteAsObject(table);
				}
				else
				{
					foreach (DataTable table in dataSet.Tables)
						WriteAsDataSet(table);
				}
				writer.WriteEndArray();
				writer.WriteEndObject();
			}
		}

		// Records as Array's of Array's
		private void WriteAsDataSet(DataTable table)
		{
			// Each table becomes an object with Fields, the column captions, and Records, one
			// array per row in column order. Values are written raw, so their JSON form is exactly
			// what JSONUtility.GetValue returns. For example, columns Id and Name give Fields
			// ["Id","Name"].
			writer.WriteStartObject();
			writer.WriteStartArray("Fields");
			foreach (DataColumn dc in table.Columns)
				writer.WriteValue(dc.Caption);
			writer.WriteEndArray();

			writer.WriteStartArray("Records");
			foreach (DataRow dr in table.Rows)
			{
				writer.WriteStartArray();
				for (int i = 0; i < table.Columns.Count; i++)
					writer.WriteRawElement(JSONUtility.GetValue(dr[i]));
				writer.WriteEndArray();
			}
			writer.WriteEndArray();
			writer.WriteEndObject();
		}

		// Records as Objects
		private void WriteAsObject(DataTable table)
		{
			// Each table becomes an object whose Items array holds one object per row, with a
			// property for each column caption.
			writer.WriteStartObject();
			writer.WriteStartArray("Items");

			DataColumnCollection columns = table.Columns;

			foreach (DataRow dr in table.Rows)
			{
				writer.WriteStartObject();
				for (int i = 0; i < table.Columns.Count; i++)
				{
					// Every value is written as its ToString text in the current culture. DBNull
					// becomes an empty string, and duplicate captions produce duplicate keys.
					writer.WriteProperty(columns[i].Caption, dr[i].ToString());
				}
				writer.WriteEndObject();
			}

			writer.WriteEndArray();
			writer.WriteEndObject();
		}

		public override void WriteRaw(string text)
		{
			writer.WriteRaw(text);
		}

		public override void WriteParameters()
		{
			writer.WriteStartObject("Parameters");

			// Unlike the Excel generator, this writes every execution value keyed by its name
			// rather than the atom's configured parameters, in Hashtable order. A null value is
			// passed to WriteProperty as null.
			foreach (DictionaryEntry param in Context.Parameters.ExecutionCollection)
			{
				writer.WriteProperty(param.Key.ToString(), param.Value == null ? null : param.Value.ToString());
			}

			writer.WriteEndObject();
		}

		public override void WriteTicket(string ticket)
		{
			// Writes Document Start
			WriteHeader(true);

			// Writes Ticket
			writer.WriteProperty("ticket", ticket);

			// Writes Document End
			WriteFooter(true);
		}

		public override void WriteException(Exception ex)
		{
			WriteHeader(false);

			// Only the exception message is written; no ID or status fields are added here.
			writer.WriteError(ex.Message);

			WriteFooter(false);
		}

		public override void End()
		{
			writer.Flush();
			writer.Close();
		}
	}
}
