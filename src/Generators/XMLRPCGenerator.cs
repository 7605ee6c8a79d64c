using System;
using System.Data;
using System.Collections;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using MS.Services.Configuration;
using MS.Services.Generators.XMLRPCClasses;


namespace MS.Services.Generators
{
	/// <summary>
	/// XMLRPCGenerator produces XML-RPC format data. 
	/// </summary>
	[ConfigurationElementType(typeof(XMLRPCGeneratorData))]
	public class XMLRPCGenerator : BaseGenerator
	{
		// private vars
		// declarations
        private bool indentation;
        private XMLRPCIntType intType;
		private XMLRPCTextWriter writer;

		#region Constructor
		/// <summary>
		/// Constructor for XMLRPCGenerator.
		/// </summary>
		/// <param name="generatorData">Configuration data for XMLRPCGenerator.</param>
		public XMLRPCGenerator(GeneratorData generatorData) : base()
		{
			// The "as" cast means data of any other type fails with a NullReferenceException on
			// the next line.
			XMLRPCGeneratorData data = generatorData as XMLRPCGeneratorData;
            this.indentation = data.Indentation;
            this.intType = data.IntType;

            this.extension = data.Extension;
            this.mimeType = data.MimeType;
        }
		#endregion

		#region BaseGenerator Overrides
        private string extension;
        private string mimeType;
        public override string Extension
        {
            get { return this.extension; }
        }
        public override string MimeType
        {
            get { return this.mimeType; }
        }

		/// <summary>
		/// Start method is the first method to be called and is used for 
		/// output stream initialization.
		/// </summary>
		public override void Start(IBriteZaContext context)
		{
			base.Start(context);
			this.writer = new XMLRPCTextWriter(context.BaseStream, context.Encoding);
		}

		/// <summary>
		/// WriteHeader method writes an opening tag, if required.
		/// </summary>
		public override void WriteHeader(bool writeResponseTag)
		{
			// indentation and intType come from configuration and shape the whole document.
			this.writer.WriteStartDocument(this.indentation, this.intType);

			if(writeResponseTag)
			{
                this.writer.WriteStartContent();				
                // One root struct holds the DataSet and Parameters members.
                this.writer.WriteStartStruct();
			}
		}

		/// <summary>
		/// WriteFooter method writes a closing tag, if required.
		/// </summary>
		public override void WriteFooter(bool writeResponseTag)
		{
			if(writeResponseTag)
			{
                this.writer.WriteEndStruct();
                this.writer.WriteEndContent();
			}
			this.writer.WriteEndDocument();
		}

		/// <summary>
		/// Write method writes details.
		/// </summary>
		/// <param name="dataSet">Data Set.</param>
		public override void WriteDetail(DataSet dataSet)
		{
            // Nothing is written unless the atom is configured to return its data set, leaving
            // only the header and footer content.
            if (Atom.ReturnDataSet)
            {
                // The member DataSet: struct { Tables: array } goes into the root struct of
                // WriteHeader. Each WriteStart call below is matched by its WriteEnd in reverse order.
                writer.WriteStartMember("DataSet");
                writer.WriteStartValue();
                writer.WriteStartStruct();
                writer.WriteStartMember("Tables");
                writer.WriteStartValue();
                writer.WriteStartArray();
                foreach(DataTable table in dataSet.Tables)
                {
                    WriteTable(table);
                }
                writer.WriteEndArray();
                writer.WriteEndValue();
                writer.WriteEndMember();
                writer.WriteEndStruct();
                writer.WriteEndValue();
                writer.WriteEndMember();
            }

		}

        /// <summary>
        /// Each table becomes a value holding struct { Fields: column names, Records: array of row
        /// arrays }, with the cells in column order.
        /// </summary>
        private void WriteTable(DataTable table)
        {
            int columnCount = table.Columns.Count;
            string[] fields = new string[columnCount];
            int  i;
            for(i = 0; i < columnCount; i++)
            {
                fields[i] = table.Columns[i].ColumnName;
            }
            writer.WriteStartValue();
            writer.WriteStartStruct();
            writer.WriteMember("Fields", fields);
            writer.WriteStartMember("Records");
            writer.WriteStartValue();
            writer.WriteStartArray();
            foreach(DataRow row in table.Rows)
            {
                writer.WriteStartValue();
                writer.WriteStartArray();
                for(int j = 0; j < columnCount; j++)
                {
                    writer.WriteStartValue();
                    writer.WriteSimpleObject(row[j]);
                    writer.WriteEndValue();
                }
                writer.WriteEndArray();
                writer.WriteEndValue();
            }
            writer.WriteEndArray();
            writer.WriteEndValue();
            writer.WriteEndMember();
            writer.WriteEndStruct();
            writer.WriteEndValue();
        }

		/// <summary>
		/// WriteParameters method writes parameter values.
		/// </summary>
		public override void WriteParameters()
		{
			// execution parameters array
			Hashtable executionParameters = this.Context.Parameters.ExecutionCollection;
			Hashtable sendBackParameters = new Hashtable();
			foreach(ParameterData parameter in this.Atom.Parameters)
			{
				if(parameter.Direction == ParameterDirection.Output ||
					parameter.Direction == ParameterDirection.Return)
					sendBackParameters.Add(parameter.Name, executionParameters[parameter.Name]);
			}
			writer.WriteMember("Parameters", sendBackParameters );
		}
		public override void WriteTicket(string ticket)
		{
			// A ticket response is a complete document of its own, with the response tag included
			// and the ticket string as its value, not the root struct.
			this.WriteHeader(false);
			this.writer.WriteStartContent();
			this.writer.WriteValue(ticket);
			this.writer.WriteEndContent();
			this.WriteFooter(false);
		}
		public override void WriteRaw(string text)
		{
			writer.WriteRaw(text);
		}
		public override void WriteException(Exception ex)
		{
			this.WriteHeader(false);
			// The fault code is always 0; only the exception message is carried.
			this.writer.WriteFault(0, ex.Message);
			this.WriteFooter(false);
		}


		/// <summary>
		/// End method is called last, and is used to terminate access to 
		/// output stream.
		/// </summary>
		public override void End()
		{
			writer.Flush();
			writer.Close();
		}
		#endregion
	}
}
