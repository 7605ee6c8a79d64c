/*
 * Configuration element for a list validator, holding a required list string plus case-sensitivity
 * and trim flags, and able to report how two such elements differ. Compare extends the base
 * validator comparison with one Warning item for each changed setting. While each item is built,
 * the setting name is pushed onto the shared path stack and then popped. ListValidatorAssembler
 * turns the element into a ListValidator when the configuration system builds validators.
 */
using System.Collections.Generic;
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;

namespace MS.Services.Configuration
{
	/// <summary>
	/// The Assembler attribute ties this element to ListValidatorAssembler, which builds the
	/// runtime validator from it.
	/// </summary>
	[Assembler(typeof(ListValidatorAssembler))]
	public class ListValidatorData : ValidatorData, IMSComparable
	{
		private const string listProperty = "list";
		private const string caseSensitiveProperty = "caseSensitive";
		private const string trimProperty = "trim";
		
		/// <summary/>
		public ListValidatorData() {}

		/// <summary/>
		public ListValidatorData(string name)
			: base(name, typeof(MS.Services.Validators.ListValidator)) { }

		/// <summary/>
		[ConfigurationProperty(listProperty, IsRequired = true)]
		public string List
		{
			get { return (string)this[listProperty]; }
			set { this[listProperty] = value; }
		}

		/// <summary/>
		[ConfigurationProperty(caseSensitiveProperty, IsRequired = true)]
		public bool CaseSensitive
		{
			get { return (bool)this[caseSensitiveProperty]; }
			set { this[caseSensitiveProperty] = value; }
		}

		/// <summary/>
		[ConfigurationProperty(trimProperty, IsRequired = true)]
		public bool TrimLeadingSpaces
		{
			get { return (bool)this[trimProperty]; }
			set { this[trimProperty] = value; }
		}

		/// <summary/>
		public override List<MSCompareItem> Compare(object data, Stack<string> fields)
		{
			List<MSCompareItem> items = base.Compare(data, fields);
			ListValidatorData listData = data as ListValidatorData;

			// List has changed.
			if (this.List != listData.List)
			{
				// Pushing the setting name before the item is created and popping it after leaves
				// the path stack as the caller passed it.
				fields.Push(listProperty);
				// The item records the other element's value first and this element's value
				// second.
				items.Add(new MSCompareItem(CompareType.ValidatorData, ComparePriority.Warning, fields, listData.List, this.List));
				fields.Pop();
			}

			// Case sensitivity flag has changed.
			if (this.CaseSensitive != listData.CaseSensitive)
			{
				fields.Push(caseSensitiveProperty);
				// The flags are compared as booleans but recorded as their ToString text, True or
				// False.
				items.Add(new MSCompareItem(CompareType.ValidatorData, ComparePriority.Warning, fields, listData.CaseSensitive.ToString(), this.CaseSensitive.ToString()));
				fields.Pop();
			}

			// Trim flag has changed.
			if (this.TrimLeadingSpaces != listData.TrimLeadingSpaces)
			{
				fields.Push(trimProperty);
				items.Add(new MSCompareItem(CompareType.ValidatorData, ComparePriority.Warning, fields, listData.TrimLeadingSpaces.ToString(), this.TrimLeadingSpaces.ToString()));
				fields.Pop();
			}

			return items;
		}
	}

	/// <summary>
	/// Converts <see cref="ListValidatorData"/> objects into <see cref="MS.Services.Validators.ListValidator"/>.
	/// </summary>
	public class ListValidatorAssembler : IAssembler<IValidator, ValidatorData>
	{
		/// <summary>
		/// Assembles a <see cref="ListValidatorData"/> into a <see cref="IValidator"/> 
		/// object based on the informatino held in the configuration object.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="objectConfiguration"></param>
		/// <param name="configurationSource"></param>
		/// <param name="reflectionCache"></param>
		/// <returns></returns>
		public IValidator Assemble(IBuilderContext context, ValidatorData objectConfiguration, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
		{
			// The cast throws InvalidCastException if any other ValidatorData subtype reaches this
			// assembler.
			ListValidatorData configData = (ListValidatorData)objectConfiguration;
			return new MS.Services.Validators.ListValidator(configData);
		}
	}
}
