using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;
using MS.Services.Generators;
using MS.Services.Generators.XMLRPCClasses;
using System.Collections.Generic;

namespace MS.Services.Configuration
{


    /// <summary>
    /// Represents the configuration for a <see cref="XMLRPCGenerator"/> object.
    /// </summary>
    [AssemblerAttribute(typeof(XMLRPCGeneratorAssembler))]
    public class XMLRPCGeneratorData : GeneratorData, IMSComparable
    {
        private const string indentationProperty = "indentation";
        private const string intTypeProperty = "intType";
        /// <summary>
        /// Required constructor
        /// </summary>
        public XMLRPCGeneratorData()
            : base()
        {
        }

        /// <summary>
        /// Must be the same as the elements type
        /// </summary>
        /// <param name="name">elements Name</param>
        public XMLRPCGeneratorData(string name)
            : base(name, typeof(Generators.XMLRPCGenerator))
        {
        }

        /// <summary>
        /// Gets and sets the file Extension for this generator
        /// </summary>
        public override string Extension
        {
            // Fixed extension; assignments from configuration or tooling are ignored by the empty
            // setter.
            get { return "XMLRPC"; }
            set { }
        }

        /// <summary>
        /// Gets and sets the mimetype for this generator
        /// </summary>
        public override string MimeType
        {
            get { return "text/xml"; }
            set { }
        }

        /// <summary>
        /// Gets and sets the value of the indentation attribute.
        /// </summary>
        [ConfigurationProperty(indentationProperty, IsRequired = true)]
        public bool Indentation
        {
            // Both attributes are required, so a configuration element without indentation or
            // intType fails to load.
            get
            {
                return (bool)this[indentationProperty];
            }
            set
            {
                this[indentationProperty] = value;
            }
        }
        /// <summary>
        /// Gets or sets the value of the intType attribute.
        /// </summary>
        [ConfigurationProperty(intTypeProperty, IsRequired = true)]
        public XMLRPCIntType IntType
        {
            get { return (XMLRPCIntType)this[intTypeProperty]; }
            set { this[intTypeProperty] = value; }
        }

        /// <summary>
        /// Always reports no differences, so changes to Indentation or IntType are not listed
        /// when configurations are compared.
        /// </summary>
        public override List<MSCompareItem> Compare(object data, Stack<string> fields)
        {
            return new List<MSCompareItem>();
        }
    }
    /// <summary>
    /// Assemble the XMLRPC Generator.
    /// </summary>
    public class XMLRPCGeneratorAssembler : IAssembler<IGenerator, GeneratorData>
    {
        /// <summary>
        /// Assemble the XMLRPC generator.
        /// </summary>
        /// <param name="context">The current build context.</param>
        /// <param name="objectConfiguration">The configuration object that describes the object to create.</param>
        /// <param name="configurationSource">The configuration source from where configuration data can be retrieved.</param>
        /// <param name="reflectionCache">A <see cref="ConfigurationReflectionCache"/> instance used to speed up reflection
        /// operation when creating the object.</param>
        /// <returns>An instance of the XMLRPC generator.</returns>
        public IGenerator Assemble(IBuilderContext context, GeneratorData objectConfiguration, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
        {
            // The cast holds because this assembler is reached only through the AssemblerAttribute
            // on XMLRPCGeneratorData.
            XMLRPCGeneratorData config = (XMLRPCGeneratorData)objectConfiguration;
            return new MS.Services.Generators.XMLRPCGenerator(config);
        }

    }
}
