/*
 * Holds the configuration for a script-based validator, with required source code, its language
 * and a references string, and builds a DotNetScriptValidator through
 * DotNetScriptValidatorAssembler. Compare starts from the base comparison. It then adds a Warning
 * for each of the three settings that differs, checked in this order: language, then code, then
 * references.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using MS.Services.Properties;
using System.CodeDom;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;
using MS.Services.Configuration;
using MS.Services.Validators;

namespace MS.Services.Configuration
{
	[Assembler(typeof(DotNetScriptValidatorAssembler))]
	public class DotNetScriptValidatorData : ValidatorData, IDotNetCodeData, IMSComparable
	{
        /// <summary>
        /// Config file attribute code, indicate C# code validator.
        /// </summary>
        const string codeProperty = "code";

        /// <summary>
        /// Config file attribute language, indicate language of the validator script.
        /// </summary>
        const string languageProperty = "language";

        /// <summary>
        /// Config file attribute references.
        /// </summary>
        const string referencesProperty = "references";

		public DotNetScriptValidatorData()
		{
		}

		/// <summary>
		/// Records DotNetScriptValidator as the validator type for this named element.
		/// </summary>
		public DotNetScriptValidatorData(string name) : base(name, typeof(DotNetScriptValidator)) { }

		[ConfigurationProperty(codeProperty, IsRequired = true)]
		public string Code
		{
			get
			{
				return (string)this[codeProperty];
			}
			set
			{
				this[codeProperty] = value;
			}
		}

		[ConfigurationProperty(languageProperty, IsRequired = true)]
		public LanguageEnum Language
		{
			get
			{
				// The stored value is held as the enum, and the cast unboxes it back to
				// LanguageEnum.
				return (LanguageEnum)this[languageProperty];
			}
			set
			{
				this[languageProperty] = value;
			}
		}
		/// <summary>
		/// Embedded assemblies.
		/// </summary>
		[ConfigurationProperty(referencesProperty, IsRequired = true)]
		public string References
		{
			get
			{
				return (string)this[referencesProperty];
			}
			set
			{
				this[referencesProperty] = value;
			}
		}

		/// <summary>
		/// Compare this validator to another
		/// </summary>
		public override List<MSCompareItem> Compare(Object data, Stack<string> fields)
		{
			List<MSCompareItem> retList = base.Compare(data, fields);
			// data must be a DotNetScriptValidatorData, since as returns null for any other type.
			DotNetScriptValidatorData castedData = data as DotNetScriptValidatorData;

			if (Language != castedData.Language)
			{
				fields.Push(languageProperty);
				// Enum values are reported by name through ToString, with the other instance's
				// value first.
				retList.Add(new MSCompareItem(CompareType.ValidatorData, ComparePriority.Warning,
					fields, castedData.Language.ToString(), Language.ToString()));
				fields.Pop();
			}

			if (Code != castedData.Code)
			{
				fields.Push(codeProperty);
				// Fixed placeholder strings are reported instead of the script text, so the item
				// only flags that the code changed and does not carry either version.
				retList.Add(new MSCompareItem(CompareType.ValidatorData, ComparePriority.Warning,
					fields, "<OldCode>", "<NewCode>"));
				fields.Pop();
			}
			if (References != castedData.References)
			{
				fields.Push(referencesProperty);
				// References are compared as whole strings, so any change in their text, including
				// order, counts as a difference.
				retList.Add(new MSCompareItem(CompareType.ValidatorData, ComparePriority.Warning,
					fields, castedData.References, References));
				fields.Pop();
			}

			return retList;
		}
	}

	public class DotNetScriptValidatorAssembler : IAssembler<IValidator, ValidatorData>
	{
		/// <summary>
		/// Assemble.
		/// </summary>
		public IValidator Assemble(IBuilderContext context, ValidatorData objectConfiguration,
			IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
		{
			// Casts the element and hands all of it to the validator's constructor. Any other
			// ValidatorData subtype makes the cast throw InvalidCastException.
			DotNetScriptValidatorData castedObjectConfiguration = (DotNetScriptValidatorData)objectConfiguration;
			return new DotNetScriptValidator(castedObjectConfiguration);
		}
	}
}
