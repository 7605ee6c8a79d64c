using System.Configuration;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MS.Services.Configuration;
using MS.Services.Validators;
using Microsoft.Practices.EnterpriseLibrary;
using Microsoft.Practices.ObjectBuilder2;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;

namespace MS.Services.Configuration
{
	[AssemblerAttribute(typeof(RegExpValidatorAssembler))]
	public class RegExpValidatorData : ValidatorData, IMSComparable
	{
        public RegExpValidatorData()
		{
		}

		public RegExpValidatorData(string name)
			: base(name, typeof(RegExpValidator))
		{
		}

        private const string regExpProperty = "regExp";
        private const string regExpOptionsProperty = "regExpOptions";

        [ConfigurationProperty(regExpProperty, IsRequired=false)]
        public string RegExp
        {
            get { return (string)this[regExpProperty]; }
            set { this[regExpProperty] = value; }
        }

        [ConfigurationProperty(regExpOptionsProperty, IsRequired = false)]
        public RegexOptions RegExpOptions
        {
            get { return (RegexOptions)this[regExpOptionsProperty]; }
            set { this[regExpOptionsProperty] = value; }
        }

        /// <summary>
        /// Differences are reported as warnings. The target must be a RegExpValidatorData,
        /// otherwise the cast yields null and the property reads throw.
        /// </summary>
        public override List<MSCompareItem> Compare(object data, Stack<string> fields)
        {
            List<MSCompareItem> compareItems = base.Compare(data, fields);
            RegExpValidatorData targetRegExpValidatorData = data as RegExpValidatorData;

            if (RegExp != targetRegExpValidatorData.RegExp)
            {
                // The property name is pushed onto the shared field path only while the item is
                // created and popped afterwards, so the caller's path comes back unchanged.
                fields.Push(regExpProperty);
                compareItems.Add(new MSCompareItem(CompareType.ValidatorData, ComparePriority.Warning, fields, targetRegExpValidatorData.RegExp, RegExp));
                fields.Pop();
            }

            if (RegExpOptions != targetRegExpValidatorData.RegExpOptions)
            {
                fields.Push(regExpOptionsProperty);
                // The options are compared as flag values but reported as their enum text, for
                // example "IgnoreCase, Multiline".
                compareItems.Add(new MSCompareItem(CompareType.ValidatorData, ComparePriority.Warning, fields, targetRegExpValidatorData.RegExpOptions.ToString(), RegExpOptions.ToString()));
                fields.Pop();
            }
            return compareItems;
        }
    }

    /// <summary>
    /// Represents a custom <see cref="IAssembler{TBuilt,TConfig}"/> for
    /// creating <see cref="RegExpValidator"/> objects
    /// from <see cref="RegExpValidatorData"/>.
    /// </summary>
    public class RegExpValidatorAssembler : IAssembler<IValidator, ValidatorData>
    {
        /// <summary>
        /// Assembles the <see cref="RegExpValidator"/> from the provided configuration object.
        /// </summary>
        /// <param name="context">The <see cref="IBuilderContext"/> used to assemble the <see cref="RegExpValidator"/> object.</param>
        /// <param name="objectConfiguration">The configuration object that describes the <see cref="RegExpValidator"/>
        /// to create.</param> 
        /// <param name="configurationSource">Represents the underlying configuration source the configuration.
        /// object may use to reference other configuration objects.</param>
        /// <param name="reflectionCache">The <see cref="ConfigurationReflectionCache"/> to used for configuration reflection.</param>
        /// <returns>The fully assembled <see cref="RegExpValidator"/>.</returns>
        /// <remarks>The <see cref="AssemblerAttribute"/> applied to <see cref="RegExpValidatorData"/> instructs
        /// the <see cref="ConfigurationObjectBuilder"/> to use this class automatically when building objects using the
        /// <see cref="RegExpValidatorData"/>.</remarks>
        public IValidator Assemble(IBuilderContext context, ValidatorData objectConfiguration,
                                   IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
        {
            // The AssemblerAttribute on RegExpValidatorData routes only that type here, so the
            // cast holds for configuration built through the attribute.
            RegExpValidatorData validatorData = (RegExpValidatorData)objectConfiguration;

            return new RegExpValidator(validatorData);
        }
    }
}
