/*
 * Turns a SQLShieldData element into a new SQLShield whenever the library assembles a shield from
 * configuration.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;
using MS.Services.Validators;
using MS.Services.Shields;

namespace MS.Services.Configuration.Shields
{
	/// <summary>
	/// Assembler to create the SQLShield -> converts from SQLShieldData to SQLShield
	/// </summary>
    public class SQLShieldAssembler : IAssembler<IShield, ShieldData>
	{
        public IShield Assemble(IBuilderContext context, ShieldData objectConfiguration,
            IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
		{
            // Elements reach this assembler through the attribute on SQLShieldData. A different
            // ShieldData subtype fails this cast with InvalidCastException.
            SQLShieldData data = (SQLShieldData)objectConfiguration;

            return new SQLShield(data);
		}
	}
}
