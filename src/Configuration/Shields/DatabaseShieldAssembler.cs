/*
 * Builds a DatabaseShield from database shield configuration by passing the configuration element
 * straight to its constructor.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;

namespace MS.Services.Configuration.Shields
{
    public class DatabaseShieldAssembler : IAssembler<IShield, ShieldData>
    {
        #region IAssembler<IShield,ShieldData> Members

        public IShield Assemble(IBuilderContext context, ShieldData objectConfiguration, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
        {
            // Configuration of any other ShieldData type fails here with an InvalidCastException.
            DatabaseShieldData data = (DatabaseShieldData)objectConfiguration;

            return new MS.Services.Shields.DatabaseShield(data);
        }

        #endregion
    }
}
