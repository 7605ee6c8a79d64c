/*
 * Maps generator extension codes to display labels.
 */
using System;
using System.Collections.Specialized;

namespace MS.Services
{
    /// <summary>
    /// Helper class that contains all the possible extensions and their handling.
    /// </summary>
    [Obsolete("Generators are parsed from Atom")]
    public class ExtensionHelper
    {
        [Obsolete("Generators are parsed from Atom")]
        public StringDictionary Extensions = new StringDictionary();
        /// <summary>
        /// Eight codes are listed, but the constructor labels only the first seven, so "DL" gets no
        /// entry.
        /// </summary>
        public static string[] AllExtensions = new string[] {"JSON", "REST", "RSS", "TXT", "WS", "XLS", "XMLRPC", "DL"};

        /// <summary>
        /// StringDictionary stores keys in lower case, so lookups such as "json" or "JSON" both
        /// match.
        /// </summary>
        public ExtensionHelper()
        {
            Extensions.Add(AllExtensions[0], "JSON (.json)");
            Extensions.Add(AllExtensions[1], "REST (.rest)");
            Extensions.Add(AllExtensions[2], "RSS (.rss)");
            Extensions.Add(AllExtensions[3], "Text (.txt)");
            Extensions.Add(AllExtensions[4], "WebServices (.ws)");
            Extensions.Add(AllExtensions[5], "Excel (.xls)");
            Extensions.Add(AllExtensions[6], "XmlRpc (.xmlrpc)");
        }
    }
}
