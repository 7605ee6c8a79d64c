/*
 * Produces a service definition by running a named XSLT over the configuration file and writing
 * the result to the base class's StreamWriter. The transform receives the service name and the
 * request's parameters as XSLT parameters.
 */
using System.Collections.Specialized;
using System.Xml;
using System.Xml.Xsl;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace MS.Services.DefinitionGenerators
{
    /// <summary>
    /// Writes a service definition by transforming the configuration file with an XSLT.
    /// </summary>
    [ConfigurationElementType(typeof(Configuration.XSLTDefinitionGeneratorData))]
    public class XSLTDefinitionGenerator : BaseDefinitionGenerator
    {
        #region Fields

        private YB.EnterpriseLibrary.XSLTManager.XSLTManager xslt;

        #endregion //  Fields

        #region Constructor

        public XSLTDefinitionGenerator(Configuration.DefinitionGeneratorData data)
            : base(data)
        {
            // Any other data type leaves config null, and the XsltName read then throws.
            Configuration.XSLTDefinitionGeneratorData config = data as Configuration.XSLTDefinitionGeneratorData;
            xslt = YB.EnterpriseLibrary.XSLTManager.XSLTFactory.GetXSLTManager(config.XsltName);
        }

        #endregion //  Constructor

        #region Methods

        public override void Write(IBriteZaContext context, NameValueCollection parameters, string configFileName)
        {
            base.Write(context, parameters, configFileName);

            XsltArgumentList args = new XsltArgumentList();
            // Parameters are added with an empty namespace URI, so the stylesheet must declare
            // them as plain top-level xsl:param names.
            args.AddParam("service", "", context.ServiceName);

            // Entries are read by index, so each key of the collection is visited once, in
            // collection order.
            for (int i = 0; i < parameters.Count; i++)
            {
                string key = parameters.GetKey(i);
                // Every request parameter except the definition language selector and service,
                // which is already passed, becomes a transform parameter of the same name.
                if (key != Properties.Resources.DefinitionLanguageType && key != "service")
                {
                    args.AddParam(key, "", parameters.Get(i));
                }
            }

            using (XmlReader reader = XmlReader.Create(configFileName))
            {
                // Disposing the XmlTextWriter also closes StreamWriter, so nothing can write to it
                // after this method returns.
                using (XmlTextWriter writer = new XmlTextWriter(StreamWriter))
                {
                    xslt.Transform(reader, args, writer);
                }
            }
        }

        #endregion //  Methods
    }
}
