/*
 * Holds one named caching setting read from configuration: three required integer expiration
 * values, an optional comma-separated vary-by list and a required comma-separated generator list.
 * The two lists are stored as raw attribute strings and split into arrays only when first read.
 * CanCacheGenerator matches an extension against the generator list. Compare reports each
 * attribute that differs from another AtomCachingData as an Info item, pushing the attribute name
 * onto the caller's field path only while that item is built.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using System.Configuration;
using System.Resources;
using MS.Services.Properties;
using System.Collections.Generic;

namespace MS.Services.Configuration
{
	public class AtomCachingData : NamedConfigurationElement, IMSComparable
    {
        #region Structure

		private const string expirationProperty = "expiration";
        private const string clientExpiresProperty = "clientExpires";
		private const string slidingExpirationProperty = "slidingExpiration";
		private const string varyByProperty = "varyBy";
        private const string generatorsProperty = "generators";

        /// <summary>
        /// Cached split results, where null means not yet computed. Once filled they are not
        /// recomputed if VaryByParametersList or GeneratorsList is set afterwards.
        /// </summary>
        private string[] varyByParameters;
        private string[] generators;

        #endregion

        #region Constructors

        public AtomCachingData()
			{
			}

        public AtomCachingData(string name)
            : base(name)
			{
			}

        #endregion

        #region Properties

		[ConfigurationPropertyAttribute(expirationProperty, IsRequired=true)]
		public int Expiration
		{
            get { return ((int)(base[expirationProperty])); }
			set { base[expirationProperty] = value; }
		}

		[ConfigurationPropertyAttribute(clientExpiresProperty, IsRequired = true)]
		public int ClientExpiration
		{
			get { return ((int)(base[clientExpiresProperty])); }
			set { base[clientExpiresProperty] = value; }
		}

        [ConfigurationPropertyAttribute(slidingExpirationProperty, IsRequired = true)]
		public int SlidingExpiration
		{
            get { return ((int)(base[slidingExpirationProperty])); }
			set { base[slidingExpirationProperty] = value; }
		}

        public string[] VaryByParameters
        {
            get
            {
                // An empty or missing list yields an empty array, not null, so callers can iterate
                // without checks. Empty entries are dropped and spaces are kept: "a,,b" gives
                // {"a","b"}, and "a, b" gives "a" and " b".
                if (varyByParameters == null)
                {
                    string list = VaryByParametersList;
                    varyByParameters = string.IsNullOrEmpty(list) ? new string[0] :
                            list.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                }
                return varyByParameters;
            }

        }

        public string[] Generators
        {
            get
            {
                // Same split rule as VaryByParameters, so entries keep any spaces around the
                // commas.
                if (generators == null)
                {
                    string list = GeneratorsList;
                    generators = string.IsNullOrEmpty(list) ? new string[0] :
                            list.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                }
                return generators;
            }

        }

        /// <summary>
        /// This is the only optional attribute here. When it is absent, VaryByParameters becomes an
        /// empty array.
        /// </summary>
        [ConfigurationPropertyAttribute(varyByProperty, IsRequired = false)]
        public string VaryByParametersList
		{
            get { return ((string)(base[varyByProperty])); }
            set { base[varyByProperty] = value; }
		}

        [ConfigurationPropertyAttribute(generatorsProperty, IsRequired = true)]
        public string GeneratorsList
		{
            get { return ((string)(base[generatorsProperty])); }
            set { base[generatorsProperty] = value; }
		}

        #endregion

        #region Methods

        /// <summary>
        /// A setting named exactly "None" (case-sensitive) stands for no caching.
        /// </summary>
        public bool IsEmpty()
        {
            return base.Name == "None";
        }

        /// <summary>
        /// An empty generator list allows every extension. Otherwise each entry is trimmed and
        /// compared exactly and case-sensitively: with "json, xml", the extension "xml" matches but
        /// "XML" does not.
        /// </summary>
        public bool CanCacheGenerator(string extension)
        {
            if (GeneratorsList.Length == 0)
                return true;
            foreach (string g in GeneratorsList.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (g.Trim() == extension)
                    return true;
            }
            return false;
        }
        #endregion

        #region IMSComparable Members

        /// <summary>
        /// Returns an empty list when data is not an AtomCachingData. Each differing attribute adds
        /// one item holding the other instance's value first and this instance's second. Each push
        /// is matched by a pop, so fields is unchanged on return.
        /// </summary>
        public List<MSCompareItem> Compare(object data, Stack<string> fields)
        {
            AtomCachingData acd = data as AtomCachingData;
            List<MSCompareItem> result = new List<MSCompareItem>();
            if (acd != null)
            {
                if (Expiration != acd.Expiration)
                {
                    fields.Push(expirationProperty);
                    result.Add(new MSCompareItem(CompareType.AtomCachingData, ComparePriority.Info, fields,
                                    acd.Expiration.ToString(), Expiration.ToString()));
                    fields.Pop();
                }

                if (SlidingExpiration != acd.SlidingExpiration)
                {
                    fields.Push(slidingExpirationProperty);
                    result.Add(new MSCompareItem(CompareType.AtomCachingData, ComparePriority.Info, fields,
                                    acd.SlidingExpiration.ToString(), SlidingExpiration.ToString()));
                    fields.Pop();
                }

                if (ClientExpiration != acd.ClientExpiration)
                {
                    fields.Push(clientExpiresProperty);
                    result.Add(new MSCompareItem(CompareType.AtomCachingData, ComparePriority.Info, fields,
                                    acd.ClientExpiration.ToString(), ClientExpiration.ToString()));
                    fields.Pop();
                }

                if (VaryByParametersList != acd.VaryByParametersList)
                {
                    fields.Push(varyByProperty);
                    result.Add(new MSCompareItem(CompareType.AtomCachingData, ComparePriority.Info, fields,
                                    acd.VaryByParametersList, VaryByParametersList));
                    fields.Pop();
                }

                // The lists are compared as raw strings, so "json,xml" and "json, xml" count as
                // different even though CanCacheGenerator treats them alike.
                if (GeneratorsList != acd.GeneratorsList)
                {
                    fields.Push(generatorsProperty);
                    result.Add(new MSCompareItem(CompareType.AtomCachingData, ComparePriority.Info, fields,
                                    acd.GeneratorsList, GeneratorsList));
                    fields.Pop();
                }
            }

            return result;
        }
        #endregion
    }
}
