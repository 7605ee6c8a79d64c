using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;
using MS.Services.Generators;
using System.Collections.Generic;

namespace MS.Services.Configuration
{

    /// <summary>
    /// Represents the configuration for a web service generator.
    /// </summary>
    [AssemblerAttribute(typeof(WebServiceGeneratorAssembler))]
    public class WebServiceGeneratorData : GeneratorData, IMSComparable
    {
        const string dataSetTypeProperty="dataSetType";
        /// <summary>
        /// Required constructor
        /// </summary>
        public WebServiceGeneratorData()
            : base()
        {
        }

        public WebServiceGeneratorData(string name)
            : base(name, typeof(Generators.WebServiceGenerator))
        {
        }

        /// <summary>
        /// Gets and sets the type of serializer
        /// </summary>
        [ConfigurationProperty(dataSetTypeProperty, IsRequired = false, DefaultValue = WebServiceDataSetType.DiffGram)]
        public WebServiceDataSetType DataSetType
        {
            get { return (WebServiceDataSetType)this[dataSetTypeProperty]; }
            set { this[dataSetTypeProperty] = value; }
        }


        /// <summary>
        /// Gets and sets ths file extension for this generator
        /// </summary>
        public override string Extension
        {
            get { return "WS"; }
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
        /// Reports only a DataSetType change; the name is pushed onto the field path just while the
        /// item is built, then popped so the caller's stack is unchanged.
        /// </summary>
        public override List<MSCompareItem> Compare(object data, Stack<string> fields)
        {
            List<MSCompareItem> res = new List<MSCompareItem>();
            WebServiceGeneratorData old = data as WebServiceGeneratorData;
            if (this.DataSetType != old.DataSetType)
            {
                fields.Push(dataSetTypeProperty);
                res.Add(new MSCompareItem(CompareType.GeneratorData, ComparePriority.Info, fields, old.DataSetType.ToString(), this.DataSetType.ToString()));
                fields.Pop();
            }


            return res;
        }

    }
    public class WebServiceGeneratorAssembler : IAssembler<IGenerator, GeneratorData>
    {

        /// <summary>
        /// Create a generator
        /// </summary>
        /// <param name="context"></param>
        /// <param name="objectConfiguration"></param>
        /// <param name="configurationSource"></param>
        /// <param name="reflectionCache"></param>
        /// <returns></returns>
        public IGenerator Assemble(IBuilderContext context, GeneratorData objectConfiguration, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
        {
            // The cast holds because this assembler is selected through the AssemblerAttribute on
            // WebServiceGeneratorData.
            WebServiceGeneratorData config = (WebServiceGeneratorData)objectConfiguration;

            return new MS.Services.Generators.WebServiceGenerator(config);
        }

    }
}
