/*
 * Configuration element for a REST generator. Its extension is fixed to "REST" and its MIME type
 * to text/xml, and it carries a required description URL and an optional XSLT manager name.
 * Compare reports which of those two settings differ from another element. RESTGeneratorAssembler
 * turns the element into a RESTGenerator.
 */
#region using System
using System.Configuration;
using System.Collections;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;
using MS.Services.Generators;
using System.Collections.Generic;
#endregion


namespace MS.Services.Configuration
{
	/// <summary>
	/// Represents the configuration section for a REST generator
	/// </summary>
	[Assembler(typeof(RESTGeneratorAssembler))]
	public class RESTGeneratorData : GeneratorData, IMSComparable
	{
        #region Constructors
        public RESTGeneratorData() 
        { 
        }

        public RESTGeneratorData(string name) : base(name, typeof(RESTGenerator)) 
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// The setter discards its value, so configuration cannot change the extension.
        /// </summary>
        public override string Extension
        {
            get { return "REST"; }
            set { }
        }

        /// <summary>
        /// property to support the mime type for the message.
        /// </summary>
        public override string MimeType
        {
            get {  return "text/xml"; }
            set { }
        }

		/// <summary>
		/// Must be present in the configuration element, or loading the configuration fails.
		/// </summary>
		private const string descUrlProperty = "descUrl";
        [ConfigurationProperty(descUrlProperty, IsRequired = true)]
		public string DescriptionUrl
		{
			get { return (string)this[descUrlProperty]; }
			set { this[descUrlProperty] = value; }
		}

		private const string xsltManagerNameProperty = "xsltManagerName";
        [ConfigurationProperty(xsltManagerNameProperty, IsRequired = false)]
        public string XsltManagerName
		{
			get { return (string)this[xsltManagerNameProperty]; }
			set { this[xsltManagerNameProperty] = value; }
		}

        /// <summary>
        /// Compare this generator data with other
        /// </summary>
        public override List<MSCompareItem> Compare(object data, Stack<string> fields)
        {
            // The data passed in must be a RESTGeneratorData, since target is used without a null
            // check. Each differing setting pushes its attribute name onto the shared field path,
            // records the other value and then this value, and pops the name, so the caller gets
            // the stack back unchanged.
            List<MSCompareItem> list = new List<MSCompareItem>();

            RESTGeneratorData target = data as RESTGeneratorData;

            if (this.DescriptionUrl != target.DescriptionUrl)
            {
                fields.Push(descUrlProperty);
                list.Add(new MSCompareItem(CompareType.GeneratorData, ComparePriority.Info, fields, target.DescriptionUrl.ToString(), this.DescriptionUrl.ToString()));
                fields.Pop();
            }

            if (this.XsltManagerName != target.XsltManagerName)
            {
                fields.Push(xsltManagerNameProperty);
                list.Add(new MSCompareItem(CompareType.GeneratorData, ComparePriority.Info, fields, target.XsltManagerName.ToString(), this.XsltManagerName.ToString()));
                fields.Pop();
            }

            return list;
        }

        #endregion
    }

    #region Custom REST Generator Assembler
	/// <summary>
	/// Represents the operation of building a REST generator
	/// </summary>
	/// <seealso cref="RESTGeneratorData" />
	/// <seealso cref="IAssembler{T,TConfiguration}" />
    public class RESTGeneratorAssembler : IAssembler<IGenerator, GeneratorData>
	{
		#region IAssembler<IGenerator,GeneratorData> Members
		/// <summary>
		/// Builds and returns the generator defined by objectConfiguration
		/// </summary>
		public IGenerator Assemble(IBuilderContext context, GeneratorData objectConfiguration, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
		{
			// Any other GeneratorData subtype makes this cast throw InvalidCastException.
			RESTGeneratorData config = (RESTGeneratorData)objectConfiguration;			
			
			return new RESTGenerator(config);
		}
		#endregion
	}
    #endregion
}
