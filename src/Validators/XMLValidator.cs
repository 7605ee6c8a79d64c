/*
 * Validates a parameter by looking it up in an XML document fetched from a configured URL. The
 * value is placed into a configured XPath expression, and validation passes only if that
 * expression selects at least one node. The downloaded document is kept in the named cache for the
 * configured number of minutes, keyed by URL alone, so validators pointing at the same URL share
 * one copy. Failure is reported by throwing ParameterException, and no client-side check is
 * generated.
 */
using System;
using System.Text;
using System.Xml;
using System.Net;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Caching;
using Microsoft.Practices.EnterpriseLibrary.Caching.Expirations;
using MS.Services.Properties;
using MS.Services.Configuration;
using System.Net.Cache;

namespace MS.Services.Validators
{
    [ConfigurationElementType(typeof(XMLValidatorData))]
    public class XMLValidator : BaseValidator
    {
        XMLValidatorData data;
        int expires;
        string url = "";
        string xpath;

        public XMLValidator(ValidatorData validatorData)
        {
            data = validatorData as XMLValidatorData;
            url = data.XmlUrl;
            expires = data.Expires;
            xpath = data.XPath;
        }
        #region Private Methods
        
        private XmlDocument GetDocument(string serviceName, string atomName, string parameterName, string cacheName)
        {
            ICacheManager cache = CacheFactory.GetCacheManager(cacheName);

            string key = string.Format("XmlValidator:{0}", url);

            // Read once, so a document that expires meanwhile is downloaded again.
            XmlDocument cached = cache[key] as XmlDocument;
            if (cached == null)
            {
                var xmlDoc = new XmlDocument();
                // With no resolver, DTDs and external entities referenced by the document are not
                // fetched.
                xmlDoc.XmlResolver = null;
                using (var wc = new WebClient())
                {
                    xmlDoc.LoadXml(wc.DownloadString(new Uri(url)));
                }

                // expires is in minutes. Zero or less skips caching, so the document is downloaded
                // on every validation.
                if (expires > 0)
                    cache.Add(key, xmlDoc, CacheItemPriority.Normal, null, new AbsoluteTime(new TimeSpan(0, expires, 0)));
                cached = xmlDoc;
            }

            return cached;
        }

        private string FormatXPath(string value)
        {
            // A null value is treated as an empty string.
            value = value ?? "";
            bool quoted = false;
            int pos = xpath.IndexOf("{0}");
            while (pos >= 0)
            {
                char before = pos > 0 ? xpath[pos - 1] : '\0';
                char after = pos + 3 < xpath.Length ? xpath[pos + 3] : '\0';
                if ((before == '\'' || before == '"') && after == before)
                {
                    if (value.IndexOf(before) >= 0)
                        return null;
                    quoted = true;
                }
                else
                {
                    return string.Format(xpath, ToXPathLiteral(value));
                }
                pos = xpath.IndexOf("{0}", pos + 3);
            }
            return quoted ? string.Format(xpath, value) : xpath;
        }

        /// <summary>
        /// Picks whichever quote character the value does not contain. If it contains both, the
        /// value is split on single quotes and the pieces are joined with concat: a'b"c becomes
        /// concat('a', "'", 'b"c').
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            if (value.IndexOf('\'') < 0)
                return "'" + value + "'";
            if (value.IndexOf('"') < 0)
                return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "', \"'\", '") + "')";
        }

        #endregion

        #region Implementation

        public override bool Validate(ParameterData parameterData, string data, string serviceName, string atomName, string cacheName)
        {
            var doc = GetDocument(serviceName, atomName, parameterData.Name, cacheName);                                        

            //load into expression and evaluate
            string expression = FormatXPath(data);
            // A null expression from FormatXPath counts as a failure, the same as an expression
            // that matches no nodes.
            if (expression == null || doc.SelectNodes(expression).Count == 0)
            {
                // Failure is reported by exception rather than by returning false, so the method
                // only ever returns true. A null value appears as an empty string in the message.
                throw new ParameterException(parameterData.Name, string.Format(Resources.ParameterValidationException, (data == null ? "" : data)), null);
            }
            
            return true;
        }

        public override string GetClientSyncCode(ParameterData parameterData)
        {
            return "";
        }

        public override string GetClientAsyncCode(ParameterData parameterData)
        {
            return "";
        }
        /// <summary>
        /// Shows only the element's name and the validator kind. The arrow is written as an HTML
        /// entity.
        /// </summary>
        public override string GetHelpHTML()
        {
            var sb = new StringBuilder();

            sb.Append(@"<b>Name: </b>");

            sb.Append(this.data.Name);
            sb.Append(" -&gt; XML Validator.");
            sb.Append("<br>");
            return sb.ToString();
        }

        #endregion


    }
}
