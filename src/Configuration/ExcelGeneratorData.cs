using System.Collections.Generic;
using System.Configuration;
using MS.Services;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;
using MS.Services.Generators;

namespace MS.Services.Configuration
{
    /// <summary>
    /// Represents the configuration for a <see cref="Generators.ExcelGenerator"/> object.
    /// </summary>
    [AssemblerAttribute(typeof(ExcelGeneratorAssembler))]
    public class ExcelGeneratorData : GeneratorData, IMSComparable
    {
        /// <summary>
        /// Required constructor
        /// </summary>
        public ExcelGeneratorData()
            : base()
        {
        }

        /// <summary>
        /// Create an Excel generator
        /// </summary>
        /// <param name="name">generator name</param>
        public ExcelGeneratorData(string name)
            : base(name, typeof(Generators.ExcelGenerator))
        {
        }

        /// <summary>
        /// Gets and sets the file extension for this generator. Since
        /// it doesn't come from configuration we provide an empty set method
        /// </summary>
        public override string Extension
        {
            // The value is fixed in code; the setter discards anything assigned so configuration
            // cannot change it.
            get { return "XLS"; }
            set { }
        }

        /// <summary>
        /// Gets and sets the mimetype for this generator. Since
        /// it doesn't come from configuration we provide an empty set method
        /// </summary>	
        public override string MimeType
        {
            get { return "application/vnd.ms-excel"; }
            set { }
        }

        /// <summary>
        /// Adds no comparison of its own; this generator has no configurable fields beyond the base
        /// ones.
        /// </summary>
        public override List<MSCompareItem> Compare(object data, Stack<string> fields)
        {
            return base.Compare(data, fields);
        }
    }
    /// <summary>
    /// Assemble the excel generator.
    /// </summary>
    public class ExcelGeneratorAssembler : IAssembler<IGenerator, GeneratorData>
    {
        /// <summary>
        /// Assembles the generator.
        /// </summary>
        /// <param name="context">The current build context.</param>
        /// <param name="objectConfiguration">The configuration object that describes the object to create.</param>
        /// <param name="configurationSource">The configuration source from where configuration data can be retrieved.</param>
        /// <param name="reflectionCache">A <see cref="ConfigurationReflectionCache"/> instance used to speed up reflection
        /// operation when creating the object.</param>
        /// <returns>An instance of the generator described by <paramref name="objectConfiguration"/>.</returns>
        public IGenerator Assemble(IBuilderContext context, GeneratorData objectConfiguration, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
        {
            // The assembler is picked through AssemblerAttribute on ExcelGeneratorData, so the
            // cast holds only for configuration of that type.
            ExcelGeneratorData config = (ExcelGeneratorData)objectConfiguration;
            return new MS.Services.Generators.ExcelGenerator(config);
        }

    }
}
