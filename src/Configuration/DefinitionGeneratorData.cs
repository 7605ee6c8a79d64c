/*
 * Configuration element naming a definition-generator type, which the type-instantiation assembler
 * creates as an IDefinitionGenerator. MimeType and Description return empty strings and ignore
 * assignments unless a subclass overrides them.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;

namespace MS.Services.Configuration
{
    [Assembler(typeof(TypeInstantiationAssembler<IDefinitionGenerator, DefinitionGeneratorData>))]
    public class DefinitionGeneratorData : NameTypeConfigurationElement 
    {
        public DefinitionGeneratorData()
        {
        }
        
        protected DefinitionGeneratorData(string name, Type type)
            :
            base(name, type)
        {
        }

        public virtual string MimeType
        {
            get { return ""; }
            set {}
        }

        public virtual string Description
        {
            get { return ""; }
            set {}
        }
    }
}
