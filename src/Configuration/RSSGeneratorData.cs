/*
 * Describes an RSS feed generator's configuration and builds an RSSGenerator through
 * RSSGeneratorAssembler. The settings are required image, feed and XSL string attributes plus an
 * optional collection of named field mappings. Extension and MimeType are fixed and ignore
 * assignment. Compare builds its own list instead of calling the base comparison. It reports field
 * mappings added or removed, then changed mapping values, then each differing scalar setting at
 * Info priority. Every entry puts the other instance's value before this instance's value.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Xml.Xsl;
using MS.Services.Generators;
using MS.Services.Generators.XMLRPCClasses;
using MS.Services.Properties;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;
using MS.Services.Configuration;

namespace MS.Services.Configuration
{
	/// <summary>
	/// The attribute sends construction of the generator to RSSGeneratorAssembler.
	/// </summary>
	[Assembler(typeof(RSSGeneratorAssembler))]
	public class RSSGeneratorData : GeneratorData
	{
		/// <summary>
		/// These constants are the config file attribute names and also the path segments pushed in
		/// Compare. Renaming one changes both the expected markup and the reported path.
		/// </summary>
		const string imageLinkProperty = "imageLink";
		const string imageURLProperty = "imageURL";
		const string imageTitleProperty = "imageTitle";

		const string feedDescriptionProperty = "feedDescription";
		const string feedLanguageProperty = "feedLanguage";
		const string feedCreatorProperty = "feedCreator";
		const string feedCopyrightsProperty = "feedCopyrights";
		const string feedLinkAdsProperty = "feedLinkAds";

		const string feedLinkProperty = "feedLink";
		const string feedTitleProperty = "feedTitle";

		const string xslURLProperty = "xslURL";

		const string fieldMappingsProperty = "fieldMappings";

		public RSSGeneratorData()
		{
		}

		public RSSGeneratorData(string name)
			: base(name, typeof(RSSGenerator))
		{
		}

		public override string Extension
		{
			// Returns RSS whatever the configuration holds, and the setter discards any assigned
			// value.
			get { return "RSS"; }
			set { }//do nothing
		}

		public override string MimeType
		{
			// Always returns text/xml, and, as with Extension, assignments are discarded.
			get { return "text/xml"; }
			set { }//do nothing
		}

		[ConfigurationProperty(imageLinkProperty, IsRequired = true)]
		public string ImageLink
		{
			get
			{
				return (string)this[imageLinkProperty];
			}
			set
			{
				this[imageLinkProperty] = value;
			}
		}

		[ConfigurationProperty(imageURLProperty, IsRequired = true)]
		public string ImageURL
		{
			get
			{
				return (string)this[imageURLProperty];
			}
			set
			{
				this[imageURLProperty] = value;
			}
		}

		[ConfigurationProperty(imageTitleProperty, IsRequired = true)]
		public string ImageTitle
		{
			get
			{
				return (string)this[imageTitleProperty];
			}
			set
			{
				this[imageTitleProperty] = value;
			}
		}

		[ConfigurationProperty(feedDescriptionProperty, IsRequired = true)]
		public string FeedDescription
		{
			get
			{
				return (string)this[feedDescriptionProperty];
			}
			set
			{
				this[feedDescriptionProperty] = value;
			}
		}

		[ConfigurationProperty(feedLanguageProperty, IsRequired = true)]
		public string FeedLanguage
		{
			get
			{
				return (string)this[feedLanguageProperty];
			}
			set
			{
				this[feedLanguageProperty] = value;
			}
		}

		[ConfigurationProperty(feedCreatorProperty, IsRequired = true)]
		public string FeedCreator
		{
			get
			{
				return (string)this[feedCreatorProperty];
			}
			set
			{
				this[feedCreatorProperty] = value;
			}
		}

		[ConfigurationProperty(feedCopyrightsProperty, IsRequired = true)]
		public string FeedCopyrights
		{
			get
			{
				return (string)this[feedCopyrightsProperty];
			}
			set
			{
				this[feedCopyrightsProperty] = value;
			}
		}

		[ConfigurationProperty(feedLinkAdsProperty, IsRequired = true)]
		public string FeedLinkAds
		{
			get
			{
				return (string)this[feedLinkAdsProperty];
			}
			set
			{
				this[feedLinkAdsProperty] = value;
			}
		}

		[ConfigurationProperty(feedLinkProperty, IsRequired = true)]
		public string FeedLink
		{
			get
			{
				return (string)this[feedLinkProperty];
			}
			set
			{
				this[feedLinkProperty] = value;
			}
		}

		[ConfigurationProperty(feedTitleProperty, IsRequired = true)]
		public string FeedTitle
		{
			get
			{
				return (string)this[feedTitleProperty];
			}
			set
			{
				this[feedTitleProperty] = value;
			}
		}

		[ConfigurationProperty(xslURLProperty, IsRequired = true)]
		public string XslURL
		{
			get
			{
				return (string)this[xslURLProperty];
			}
			set
			{
				this[xslURLProperty] = value;
			}
		}

		/// <summary>
		/// This is the only optional attribute here and it is exposed read-only. Compare iterates
		/// it on both instances.
		/// </summary>
		[ConfigurationProperty(fieldMappingsProperty, IsRequired = false)]
		public NamedElementCollection<NameValueData> FieldMappings
		{
			get
			{
				return (NamedElementCollection<NameValueData>)this[fieldMappingsProperty];
			}
		}

		/// <summary>
		/// Compare two RSS generator.
		/// </summary>
		public override List<MSCompareItem> Compare(Object data, Stack<string> fields)
		{
			// Starts with an empty list instead of base.Compare, so only RSS-specific differences
			// are returned. data must be an RSSGeneratorData, because as yields null otherwise.
			List<MSCompareItem> retList = new List<MSCompareItem>();
			RSSGeneratorData castedData = data as RSSGeneratorData;

			//判断新增的字段
			foreach (NameValueData fieldData in this.FieldMappings)
			{
				string name = fieldData.Name;

				// A mapping name present here but absent from the other instance is reported as
				// New. Example: this instance has title and link and the other has only title,
				// which gives one New item for link.
				if (!castedData.FieldMappings.Contains(name))
				{
					fields.Push(name);
					retList.Add(new MSCompareItem(CompareType.RSSFieldMappingData, CompareAction.New,
						ComparePriority.Warning, fields));
					fields.Pop();
				}
			}

			//遍历原来已经存在的字段
			foreach (NameValueData fieldData in castedData.FieldMappings)
			{
				string name = fieldData.Name;

				// The name is pushed before the lookup and popped after both branches. That keeps
				// the path right for either item and restores it for the next mapping.
				fields.Push(name);
				NameValueData sourceFieldData = this.FieldMappings.Get(name);
				// A null lookup means this instance lacks the name, so it is reported as Remove.
				// Names on both sides are checked only for value here, so no name is reported by
				// both loops.
				if (sourceFieldData == null)
				{
					retList.Add(new MSCompareItem(CompareType.RSSFieldMappingData, CompareAction.Remove,
						ComparePriority.Warning, fields));
				}
				else if (sourceFieldData.Value != fieldData.Value)
				{
					// A changed mapping value is only Info, while adds and removes are Warnings.
					// The other instance's value comes first.
					retList.Add(new MSCompareItem(CompareType.RSSFieldMappingData, ComparePriority.Info,
						fields, fieldData.Value, sourceFieldData.Value));
				}
				fields.Pop();
			}

			// Each scalar setting follows the same push, add, pop pattern with the GeneratorData
			// compare type and Info priority. The order of these checks fixes the order of items
			// in the result.
			if (ImageLink != castedData.ImageLink)
			{
				fields.Push(imageLinkProperty);
				retList.Add(new MSCompareItem(CompareType.GeneratorData, ComparePriority.Info,
					fields, castedData.ImageLink, ImageLink));
				fields.Pop();
			}
			if (ImageTitle != castedData.ImageTitle)
			{
				fields.Push(imageTitleProperty);
				retList.Add(new MSCompareItem(CompareType.GeneratorData, ComparePriority.Info,
					fields, castedData.ImageTitle, ImageTitle));
				fields.Pop();
			}
			if (ImageURL != castedData.ImageURL)
			{
				fields.Push(imageURLProperty);
				retList.Add(new MSCompareItem(CompareType.GeneratorData, ComparePriority.Info,
					fields, castedData.ImageURL, ImageURL));
				fields.Pop();
			}
			if (FeedDescription != castedData.FeedDescription)
			{
				fields.Push(feedDescriptionProperty);
				retList.Add(new MSCompareItem(CompareType.GeneratorData, ComparePriority.Info,
					fields, castedData.FeedDescription, FeedDescription));
				fields.Pop();
			}
			if (FeedLanguage != castedData.FeedLanguage)
			{
				fields.Push(feedLanguageProperty);
				retList.Add(new MSCompareItem(CompareType.GeneratorData, ComparePriority.Info,
					fields, castedData.FeedLanguage, FeedLanguage));
				fields.Pop();
			}
			if (FeedCreator != castedData.FeedCreator)
			{
				fields.Push(feedCreatorProperty);
				retList.Add(new MSCompareItem(CompareType.GeneratorData, ComparePriority.Info,
					fields, castedData.FeedCreator, FeedCreator));
				fields.Pop();
			}
			if (FeedCopyrights != castedData.FeedCopyrights)
			{
				fields.Push(feedCopyrightsProperty);
				retList.Add(new MSCompareItem(CompareType.GeneratorData, ComparePriority.Info,
					fields, castedData.FeedCopyrights, FeedCopyrights));
				fields.Pop();
			}
			if (FeedLinkAds != castedData.FeedLinkAds)
			{
				fields.Push(feedLinkAdsProperty);
				retList.Add(new MSCompareItem(CompareType.GeneratorData, ComparePriority.Info,
					fields, castedData.FeedLinkAds, FeedLinkAds));
				fields.Pop();
			}
			if (FeedLink != castedData.FeedLink)
			{
				fields.Push(feedLinkProperty);
				retList.Add(new MSCompareItem(CompareType.GeneratorData, ComparePriority.Info,
					fields, castedData.FeedLink, FeedLink));
				fields.Pop();
			}
			if (FeedTitle != castedData.FeedTitle)
			{
				fields.Push(feedTitleProperty);
				retList.Add(new MSCompareItem(CompareType.GeneratorData, ComparePriority.Info,
					fields, castedData.FeedTitle, FeedTitle));
				fields.Pop();
			}
			if (XslURL != castedData.XslURL)
			{
				fields.Push(xslURLProperty);
				retList.Add(new MSCompareItem(CompareType.GeneratorData, ComparePriority.Info,
					fields, castedData.XslURL, XslURL));
				fields.Pop();
			}

			return retList;
		}
	}

    public class RSSGeneratorAssembler : IAssembler<IGenerator, GeneratorData>
    {
        /// <summary>
        /// Assemble.
        /// </summary>
        public IGenerator Assemble(IBuilderContext context, GeneratorData objectConfiguration,
            IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
        {
            // The direct cast throws InvalidCastException for any other GeneratorData subtype.
            RSSGeneratorData castedObjectConfiguration = (RSSGeneratorData)objectConfiguration;
            return new RSSGenerator(castedObjectConfiguration);
        }
    }
}
