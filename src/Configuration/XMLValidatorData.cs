/*
 * Configures a validator driven by an XML URL and an XPath expression, together with an integer
 * expires setting, and builds an XMLValidator through XMLValidatorAssembler. Compare adds to the
 * base comparison a Warning for each of the three settings that differs, with the other instance's
 * value first.
 */
using System;
using System.Configuration;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Caching;
using MS.Services.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;
using MS.Services.Validators;

namespace MS.Services.Configuration
{
	[Assembler(typeof(XMLValidatorAssembler))]
	public class XMLValidatorData : ValidatorData, IMSComparable
	{
		/// <summary>
		/// Config file attribute XmlUrl.
		/// </summary>
		const string urlProperty = "url";

		/// <summary>
		/// Config file attribute xPath.
		/// </summary>
		const string xPathProperty = "xPath";

		/// <summary>
		/// Config file xml data cache expire after this time-span.
		/// </summary>
		const string dataExpiresProperty = "expires";

		public XMLValidatorData()
		{
		}

		/// <summary>
		/// Registers XMLValidator as the validator type for this named element.
		/// </summary>
		public XMLValidatorData(string name)
			: base(name, typeof(XMLValidator))
		{
		}

		/// <summary>
		/// Configured xml url.
		/// </summary>
		[ConfigurationProperty(urlProperty, IsRequired = true)]
		public string XmlUrl
		{
			get
			{
				return (string)this[urlProperty];
			}
			set
			{
				this[urlProperty] = value;
			}
		}

		/// <summary>
		/// Config xpath.
		/// </summary>
		[ConfigurationProperty(xPathProperty, IsRequired = true)]
		public string XPath
		{
			get
			{
				return (string)this[xPathProperty];
			}
			set
			{
				this[xPathProperty] = value;
			}
		}

		/// <summary>
		/// Config file xml data cache expire after this time-span.
		/// </summary>
		[ConfigurationProperty(dataExpiresProperty, IsRequired = true)]
		public int Expires
		{
			get
			{
				// The cast unboxes the stored value as an int, so the attribute must hold a whole
				// number.
				return (int)this[dataExpiresProperty];
			}
			set
			{
				this[dataExpiresProperty] = value;
			}
		}

		/// <summary>
		/// Compare two validator
		/// </summary>
		public override List<MSCompareItem> Compare(Object data, Stack<string> fields)
		{
			List<MSCompareItem> retList = base.Compare(data, fields);
			// data must be an XMLValidatorData, because as gives null for any other type.
			XMLValidatorData castedData = data as XMLValidatorData;

			if (XmlUrl != castedData.XmlUrl)
			{
				fields.Push(urlProperty);
				retList.Add(new MSCompareItem(CompareType.ValidatorData, ComparePriority.Warning,
					fields, castedData.XmlUrl, XmlUrl));
				fields.Pop();
			}
			if (XPath != castedData.XPath)
			{
				fields.Push(xPathProperty);
				retList.Add(new MSCompareItem(CompareType.ValidatorData, ComparePriority.Warning,
					fields, castedData.XPath, XPath));
				fields.Pop();
			}
			if (Expires != castedData.Expires)
			{
				fields.Push(dataExpiresProperty);
				// The integers are compared numerically but reported as strings. For example,
				// another value of 60 and this value of 120 give "60" then "120".
				retList.Add(new MSCompareItem(CompareType.ValidatorData, ComparePriority.Warning,
					fields, castedData.Expires.ToString(), Expires.ToString()));
				fields.Pop();
			}
			return retList;
		}
	}

	public class XMLValidatorAssembler : IAssembler<IValidator, ValidatorData>
	{
		/// <summary>
		/// Assemble.
		/// </summary>
		public IValidator Assemble(IBuilderContext context, ValidatorData objectConfiguration,
			IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
		{
			// Any other ValidatorData subtype makes this cast throw InvalidCastException.
			XMLValidatorData castedObjectConfiguration = (XMLValidatorData)objectConfiguration;
			return new XMLValidator(castedObjectConfiguration);
		}
	}
}
