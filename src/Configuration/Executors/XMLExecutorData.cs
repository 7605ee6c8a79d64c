/*
 * Configuration element for the XML executor. It adds three required attributes (an XML name, an
 * XPath expression and a raw-write flag) and names XMLExecutorAssembler as the builder that turns
 * it into an XMLExecutor.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using MS.Services.Executors;
using System.Configuration;

namespace MS.Services.Configuration.Executors
{
	[Assembler(typeof(XMLExecutorAssembler))]
    public class XMLExecutorData : ExecutorData
    {
        #region Structure

		private const string XMLNameProperty = "XMLName";
		private const string xPathProperty = "xPath";
		private const string writeRawProperty = "writeRaw";

        #endregion

        #region Constructors

        public XMLExecutorData()
			{
			}

        /// <summary>
        /// Records XMLExecutor as the element's type, for elements created in code rather than read
        /// from configuration.
        /// </summary>
        public XMLExecutorData(string name)
            : base(name, typeof(XMLExecutor))
			{
			}

        #endregion

        #region Properties

        [ConfigurationPropertyAttribute(XMLNameProperty, IsRequired = true)]
        public string XMLName
		{
            get { return ((string)(base[XMLNameProperty])); }
            set { base[XMLNameProperty] = value; }
		}

        [ConfigurationPropertyAttribute(xPathProperty, IsRequired = true)]
        public string XPath
		{
            get { return ((string)(base[xPathProperty])); }
            set { base[xPathProperty] = value; }
		}

        /// <summary>
        /// Required like the other two, so an element that lacks writeRaw fails to load instead of
        /// defaulting to false.
        /// </summary>
        [ConfigurationPropertyAttribute(writeRawProperty, IsRequired = true)]
        public bool WriteRaw
		{
            get { return ((bool)(base[writeRawProperty])); }
            set { base[writeRawProperty] = value; }
		}

        #endregion
    }
}
