/*
 * Describes an XSLT definition generator in configuration. The required mimeType, xsltName and
 * description attributes are read and written through the element's indexer under the constant
 * keys below. The assembler named in the attribute turns a loaded element into an
 * XSLTDefinitionGenerator built from it.
 */
using System.Configuration;
using MS.Services;
using MS.Services.DefinitionGenerators;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;

namespace MS.Services.Configuration
{
    /// <summary>
    /// Represents the configuration for an XSLT definition generator.
    /// </summary>
	[AssemblerAttribute(typeof(XSLTDefinitionGeneratorAssembler))]
	public class XSLTDefinitionGeneratorData : DefinitionGeneratorData
	{
        /// <summary>
        /// Each key is used twice, in the ConfigurationProperty attribute and in the indexer call
        /// of its property, so a rename must go through the constant and not through either use
        /// alone.
        /// </summary>
        private const string mimeTypeProperty = "mimeType";
        private const string xsltNameProperty = "xsltName";
        private const string descProperty = "description";
		
        /// <summary>
		/// Required. Do Not Delete
	    /// </summary>
        public XSLTDefinitionGeneratorData()
        {
        }

        /// <summary>
        /// Binds the element to the given name, with XSLTDefinitionGenerator as its type.
        /// </summary>
        public XSLTDefinitionGeneratorData(string name) :
            base(name, typeof(MS.Services.DefinitionGenerators.XSLTDefinitionGenerator))
        {
        }
        [ConfigurationProperty(mimeTypeProperty, IsRequired = true)]
        public override string MimeType
        {
            get
            {
                return (string)this[mimeTypeProperty];
            }
            set
            {
                this[mimeTypeProperty] = value;
            }
        }

        /// <summary>
        /// Required, so loading an element without an xsltName attribute raises a configuration
        /// error.
        /// </summary>
        [ConfigurationProperty(xsltNameProperty, IsRequired = true)]
        public string XsltName
        {
            get
            {
                return (string)this[xsltNameProperty];
            }
            set
            {
                this[xsltNameProperty] = value;
            }
        }
        /// <summary>
        /// Gets and sets the value that identifies this
        /// element of generator
        /// </summary>
        [ConfigurationProperty(descProperty, IsRequired = true)]
        public override string Description
        {
            get { return (string)this[descProperty]; }
            set { this[descProperty] = value; }
        }
	}
    public class XSLTDefinitionGeneratorAssembler : IAssembler<IDefinitionGenerator, DefinitionGeneratorData>
    {
        public IDefinitionGenerator Assemble(IBuilderContext context, DefinitionGeneratorData objectConfiguration, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
        {
            // The cast throws InvalidCastException if this assembler is handed any other
            // DefinitionGeneratorData subtype.
            XSLTDefinitionGeneratorData config = (XSLTDefinitionGeneratorData)objectConfiguration;

            return new MS.Services.DefinitionGenerators.XSLTDefinitionGenerator(config);
        }

    }
}
