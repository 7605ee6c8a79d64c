/*
 * Configuration element for a shield whose check is given as source code, with a language and a
 * references string, together with the assembler that turns it into a DotNetScriptShield. Compare
 * starts from the base shield comparison. When the other element is also a DotNetScriptShieldData,
 * it adds one Info item for each changed language, code or references value, pushing the setting
 * name onto the shared path stack around each item.
 */
using System.Collections.Generic;
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;
using MS.Services.Configuration.Shields;

namespace MS.Services.Configuration.Shields
{
	/// <summary>
	/// Links this element to DotNetScriptShieldAssembler below.
	/// </summary>
	[Assembler(typeof(DotNetScriptShieldAssembler))]
	public class DotNetScriptShieldData : ShieldData, IDotNetCodeData, IMSComparable
	{
		private const string codeProperty = "code";
		private const string languageProperty = "language";
		private const string referencesProperty = "references";

		public DotNetScriptShieldData() { }
		/// <summary>
		/// Records DotNetScriptShield as the runtime shield type for a named element.
		/// </summary>
		public DotNetScriptShieldData(string name) : base(name, typeof(MS.Services.Shields.DotNetScriptShield)) { }

		/// <summary/>
		[ConfigurationProperty(codeProperty, IsRequired = true)]
		public string Code
		{
			get { return (string)this[codeProperty]; }
			set { this[codeProperty] = value; }
		}

		/// <summary/>
		[ConfigurationProperty(languageProperty, IsRequired = true)]
		public LanguageEnum Language
		{
			get { return (LanguageEnum)this[languageProperty]; }
			set { this[languageProperty] = value; }
		}

		/// <summary/>
		[ConfigurationProperty(referencesProperty, IsRequired = true)]
		public string References
		{
			get { return (string)this[referencesProperty]; }
			set { this[referencesProperty] = value; }
		}

		/// <summary/>
		public override List<MSCompareItem> Compare(object data, Stack<string> fields)
		{
			List<MSCompareItem> items = base.Compare(data, fields);
			// A shield of another type, or none, has only the base comparison.
			DotNetScriptShieldData dotNetCodeData = data as DotNetScriptShieldData;
			if (dotNetCodeData == null)
				return items;

			// Language has changed.
			if (this.Language != dotNetCodeData.Language)
			{
				fields.Push(languageProperty);
				items.Add(new MSCompareItem(CompareType.ShieldData, ComparePriority.Info, fields, dotNetCodeData.Language.ToString(), this.Language.ToString()));
				fields.Pop();
			}

			// Code has changed.
			if (this.Code != dotNetCodeData.Code)
			{
				fields.Push(codeProperty);
				// The script text itself is not copied into the item; fixed placeholders only mark
				// that the code changed.
				items.Add(new MSCompareItem(CompareType.ShieldData, ComparePriority.Info, fields, "<OldCode>", "<NewCode>"));
				fields.Pop();
			}

			// References have changed.
			if (this.References != dotNetCodeData.References)
			{
				fields.Push(referencesProperty);
				// References are compared and recorded as whole strings.
				items.Add(new MSCompareItem(CompareType.ShieldData, ComparePriority.Info, fields, dotNetCodeData.References, this.References));
				fields.Pop();
			}

			return items;
		}
	}

	/// <summary>
	/// Converts <see cref="DotNetScriptShieldData"/> objects into <see cref="MS.Services.Shields.DotNetScriptShield"/>.
	/// </summary>
	public class DotNetScriptShieldAssembler : IAssembler<IShield, ShieldData>
	{
		/// <summary>
		/// Assembles a <see cref="DotNetScriptShieldData"/> into a <see cref="IShield"/> 
		/// object based on the informatino held in the configuration object.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="objectConfiguration"></param>
		/// <param name="configurationSource"></param>
		/// <param name="reflectionCache"></param>
		/// <returns></returns>
		public IShield Assemble(IBuilderContext context, ShieldData objectConfiguration, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
		{
			// The cast throws InvalidCastException if any other ShieldData subtype reaches this
			// assembler.
			DotNetScriptShieldData configData = (DotNetScriptShieldData)objectConfiguration;
			return new MS.Services.Shields.DotNetScriptShield(configData);
		}
	}
}
