/*
 * Configuration element for the WSDL definition generator. It records WSDLDefinitionGenerator as
 * its type and fixes MimeType to "text/xml" and Description to a constant name, ignoring any value
 * assigned to either.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using MS.Services.DefinitionGenerators;

namespace MS.Services.Configuration
{
    [Assembler(typeof(WSDLDefinitionGeneratorAssembler))]
    public class WSDLDefinitionGeneratorData : DefinitionGeneratorData 
    {
        public WSDLDefinitionGeneratorData()
        {
        }
        public WSDLDefinitionGeneratorData(string name)
            :
            base(name, typeof(WSDLDefinitionGenerator))
        {
        }

        public override string MimeType
        {
            get { return "text/xml"; }
            set {}
        }

        public override string Description
        {
            get { return "Web Service Description Language"; }
            set {}
        }

    }
}
