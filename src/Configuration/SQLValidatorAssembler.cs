/*
 * Turns a SQLValidatorData element into a new SQLValidator each time the library assembles a
 * validator from configuration.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;
using MS.Services.Validators;

namespace MS.Services.Configuration
{
	/// <summary>
	/// Assembler to create the SQLValidator -> converts from SQLValidatorData to SQLValidator
	/// </summary>
    public class SQLValidatorAssembler : IAssembler<IValidator, ValidatorData>
	{
        public IValidator Assemble(IBuilderContext context, ValidatorData objectConfiguration,
            IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
		{
            // Elements reach this assembler through the attribute on SQLValidatorData. Any other
            // ValidatorData type fails this cast with InvalidCastException.
            SQLValidatorData data = (SQLValidatorData)objectConfiguration;

            return new SQLValidator(data);
		}
	}
}
