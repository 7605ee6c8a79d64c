/*
 * Writes a data set as delimited text. Start wraps the context's stream in a writer, WriteDetail
 * emits one line per row of every table with fields joined by the configured separator, and End
 * flushes. Start must run before any Write method, since the writer is created there.
 */
using System;
using System.Data;
using System.IO;
using MS.Services;
using MS.Services.Configuration;
using MS.Services.Generators;

namespace Plugins
{
	/// <summary>
	/// A caller's generator, read as CustomGeneratorData: rows as lines, fields joined by its "separator" attribute.
	/// </summary>
	public class CsvGenerator : BaseGenerator
	{
		readonly CustomGeneratorData data;
		StreamWriter writer;

		public CsvGenerator(GeneratorData generatorData)
		{
			// The cast throws InvalidCastException if the configured generator data is not
			// CustomGeneratorData.
			data = (CustomGeneratorData)generatorData;
		}

		public override string Extension { get { return data.Extension; } }
		public override string MimeType { get { return data.MimeType; } }

		public override void Start(IBriteZaContext context)
		{
			base.Start(context);
			writer = new StreamWriter(context.BaseStream);
		}

		public override void WriteDetail(DataSet dataSet)
		{
			foreach (DataTable table in dataSet.Tables)
				foreach (DataRow row in table.Rows)
					writer.WriteLine(string.Join(data.Attributes["separator"], row.ItemArray));
		}

		public override void WriteException(Exception ex) { writer.WriteLine("error" + data.Attributes["separator"] + ex.Message); }
		public override void WriteHeader(bool writeResponseTag) { }
		public override void WriteParameters() { }
		public override void WriteFooter(bool writeResponseTag) { }
		public override void WriteTicket(string ticket) { writer.WriteLine(ticket); }
		public override void WriteRaw(string text) { writer.Write(text); }
		public override void End() { writer.Flush(); }
	}
}
