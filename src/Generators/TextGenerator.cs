/*
 * Writes execution results as plain text whose record, field, result and table separators all come
 * from configuration. Start must run before any other write because it creates the text writer
 * over the context's stream, and End flushes and closes it. Header and footer write nothing, so
 * ticket and exception output is a single record.
 */
using System;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace MS.Services.Generators
{
    /// <summary>
	/// Write out a text doc.
	/// </summary>
    [ConfigurationElementType(typeof(Configuration.TextGeneratorData))]
    public class TextGenerator : BaseGenerator
	{
		#region Constructor 

        /// <summary>
        /// Null until Start; every write method uses it.
        /// </summary>
        System.IO.TextWriter writer;
        string extension;
        string mimeType;

        string recordSeperator;
        string fieldSeperator;
        string resultSeperator;
        string tableSeperator;

        public TextGenerator(Configuration.GeneratorData generatorData)            
		{
            // Configuration of any other generator type leaves config null, and the first property
            // read throws.
            Configuration.TextGeneratorData config = generatorData as Configuration.TextGeneratorData;
            extension = config.Extension;
            mimeType = config.MimeType;
            recordSeperator = config.RecordSeperator;
            fieldSeperator = config.FieldSeperator;
            resultSeperator = config.ResultSeperator;
            tableSeperator = config.TableSeperator;
		}

        public override void Start(IBriteZaContext context)
        {
            base.Start(context);

            writer = new System.IO.StreamWriter(context.BaseStream, context.Encoding);

        }

        #endregion //  Constructor

        #region Properties

        public override string Extension
        {
            get { return extension; }
        }

        public override string MimeType
        {
            get { return mimeType; }
        }

        #endregion //  Properties

        #region Methods

        public override void WriteHeader( bool writeResponseTag )
        {
            
        }
        
        public override void WriteFooter( bool writeResponseTag )
        {
        }

        /// <summary>
        /// Each field is preceded by the field separator, so every record starts with one. With
        /// table "#", record "\n" and field ",", a table with columns A and B and one row of 1 and
        /// 2 gives "#\n,A,B\n,1,2". Nothing is written unless the atom returns a data set.
        /// </summary>
        public override void WriteDetail( DataSet dataSet )
        {
            if (Atom.ReturnDataSet)
            {
                foreach (DataTable t in dataSet.Tables)
                {
                    writer.Write(tableSeperator);
                    writer.Write(recordSeperator);
                    foreach (DataColumn dc in t.Columns)
                    {
                        writer.Write(fieldSeperator + dc.Caption);
                    }
                    foreach (DataRow dr in t.Rows)
                    {
                        writer.Write(recordSeperator);
                        for (int i = 0; i < t.Columns.Count; i++)
                        {
                            // A DBNull value prints as an empty string.
                            writer.Write(fieldSeperator + dr[i].ToString());
                        }
                    }
                }
            }
        }

        public override void WriteRaw(string text)
        {
            writer.Write( text );
        }

        public override void WriteParameters()
        {
            // Writes one record per execution parameter, key first and then value, with a null
            // value written as an empty field. Entries come in the hashtable's own order.
            writer.Write( resultSeperator );

            foreach (System.Collections.DictionaryEntry de in Context.Parameters.ExecutionCollection)
            {
                writer.Write( recordSeperator );
                writer.Write( fieldSeperator + de.Key.ToString() );
                writer.Write( fieldSeperator + (de.Value == null ? "" : de.Value.ToString()) );
            }
        }

        public override void WriteTicket(string ticket)
        {
            WriteHeader( true );
            writer.Write(recordSeperator);
            writer.Write(fieldSeperator + "ticket");
            writer.Write(fieldSeperator + ticket);
            WriteFooter(true);
        }

        public override void WriteException(Exception ex)
        {
            WriteHeader(false);
            writer.Write(recordSeperator);
            writer.Write(fieldSeperator + ex.Message);
            WriteFooter(false);
            
        }
        
        public override void End()
        {
            // Closing the StreamWriter also closes the context's base stream.
            writer.Flush();
            writer.Close();
        }

		#endregion //  Methods
    }
}
