/*
 * Writes execution results as a SOAP envelope. Start creates the XML writer over the context
 * stream. WriteHeader opens the envelope, the body and optionally a response element named after
 * the atom, and detail, parameter, ticket or fault content goes inside. WriteFooter closes what
 * WriteHeader opened, and End flushes and closes the writer. Header and footer must receive the
 * same writeResponseTag, or the element nesting ends unbalanced.
 */
using System;
using System.Data;
using System.Xml;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace MS.Services.Generators
{
    /// <summary>
	/// Creates a Web Service output.
	/// </summary>
    [ConfigurationElementType(typeof(Configuration.WebServiceGeneratorData))]
    public class WebServiceGenerator : BaseGenerator
    {
        #region Constants 
        internal const string ns = "m";
        #endregion //  Constants
        #region Fields     

        XmlTextWriter writer;
        string extension;
        string mimeType;

        WebServiceDataSetType dataSetType;
        #endregion //  Fields

        #region Constructor 

        public WebServiceGenerator(Configuration.GeneratorData generatorData)
		{
            // Configuration of any other generator type leaves config null, and the first property
            // read throws.
            Configuration.WebServiceGeneratorData config = generatorData as Configuration.WebServiceGeneratorData;
            extension = config.Extension;
            mimeType = config.MimeType;
            dataSetType = config.DataSetType;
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
        public override void Start(IBriteZaContext context)
        {
            base.Start(context);

            writer = new XmlTextWriter(new System.IO.StreamWriter(context.BaseStream, context.Encoding));
        }


        public override void WriteHeader( bool writeResponseTag ) 
        {
            // Passing false writes standalone="no" in the XML declaration.
            writer.WriteStartDocument( false );
            writer.WriteStartElement( "soap:Envelope" );
            writer.WriteAttributeString( "xmlns:soap", "http://schemas.xmlsoap.org/soap/envelope/" );
            writer.WriteAttributeString( "xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance" );
            writer.WriteAttributeString( "xmlns:xsd", "http://www.w3.org/2001/XMLSchema" );
            // The m prefix used by every response element is bound to the service's target
            // namespace here.
            writer.WriteAttributeString( "xmlns:m", Service.TargetNamespace );
            writer.WriteStartElement( "soap:Body" );
            if (writeResponseTag)
            {
                // For an atom named GetUser this opens m:GetUserResponse, which WriteDetail fills
                // with m:GetUserResult.
                writer.WriteStartElement( "m:" + Atom.Name + "Response");
            }            
        }

        public override void WriteDetail( DataSet dataSet )
		{            
            if (Atom.ReturnDataSet)
            {
                // The data set's namespace is then replaced with the target namespace, which also
                // changes the DataSet object the caller passed in.
                writer.WriteStartElement( "m:" + Atom.Name + "Result" );
                // Re-map the namespace
                dataSet.Namespace = Service.TargetNamespace; 
                // output dataset as XML
                if( dataSetType == WebServiceDataSetType.DiffGram )
                {
                    // With DiffGram, the schema is written ahead of the DiffGram data; any other
                    // setting writes the rows alone with no schema.
                    dataSet.WriteXmlSchema( writer );
                    dataSet.WriteXml( writer, XmlWriteMode.DiffGram );
                }
                else
                {
                    dataSet.WriteXml( writer, XmlWriteMode.IgnoreSchema );
                }
                
                writer.WriteEndElement();
            }            
		}
        
        public override void WriteParameters() 
        {
            System.Collections.Hashtable htParam = Context.Parameters.ExecutionCollection;
            object p;
            foreach (Configuration.ParameterData pd in Atom.Parameters)
            {
                // Only output and return parameters are echoed, each as an m: element named after
                // the parameter. A value that is missing from the execution collection or null
                // gives an empty element.
                if (pd.Direction == ParameterDirection.Output
                    || pd.Direction == ParameterDirection.Return)
                {
                    p = htParam[pd.Name];

                    writer.WriteElementString( "m:" + pd.Name, p == null ? "" : p.ToString());
                }
            }
        }

        public override void WriteRaw(string text)
        {
            // The text goes out unescaped, so it must already be well-formed XML for the envelope
            // to stay valid.
            writer.WriteRaw( text );
        }

        public override void WriteFooter( bool writeResponseTag )              
        {            
            // This writes three end tags or two depending on the flag, matching the elements
            // WriteHeader opened.
            if (writeResponseTag)
            {
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        public override void WriteTicket(string ticket)
        {
            WriteHeader( true );
            writer.WriteElementString( "m:Ticket", ticket );            
            WriteFooter( true );
        }

        /// <summary>
        /// Writes the fault without a response element. BriteZaException supplies its status
        /// text as faultstring and its message as detail; other exceptions give only their message.
        /// </summary>
        public override void WriteException(Exception ex)
        {
            WriteHeader( false );
            writer.WriteStartElement( "soap:Fault" );
            if (ex is BriteZaException)
            {
                var mse = (BriteZaException)ex;
                writer.WriteElementString("faultcode", "soap:Server");
                writer.WriteElementString("faultstring", mse.StatusText);
                writer.WriteElementString("detail", mse.Message);
            }
            else
            {
                writer.WriteElementString("faultcode", "soap:Server");
                writer.WriteElementString("faultstring", ex.Message);
            }
            writer.WriteEndElement();
            WriteFooter( false );
        } 

        public override void End()
        {
            writer.Flush();
            // Closing the XmlTextWriter also closes the StreamWriter and the context's base stream
            // beneath it.
            writer.Close();
        }
        #endregion //  Methods
    }
}
