/*
 * Checks a parameter value against a comma-separated list from ListValidatorData, both on the
 * server and in generated JavaScript. The constructor splits the list once, upper-casing it first
 * when matching is case-insensitive. Validate compares the value with each item and throws a
 * ParameterException when none matches. The two client-code methods embed the raw list and flags
 * in a script that repeats the same comparison.
 */
using System;
using MS.Services;
using MS.Services.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using System.Text;
using MS.Services.Properties;

namespace MS.Services.Validators
{
    [ConfigurationElementType(typeof(ListValidatorData))]
    public class ListValidator : BaseValidator
    {
        private string list;
        private string[] items;
        private bool caseSensitive;
        private bool trim;
        private ListValidatorData data;

        public ListValidator(ValidatorData validatorData)
        {
            data = validatorData as ListValidatorData;
            list = data.List;
            trim = data.TrimLeadingSpaces;
            caseSensitive = data.CaseSensitive;
            // For the list "a, b" without case sensitivity, items becomes "A" and " B"; the spaces
            // are kept here and handled by trim during comparison.
            items = (!caseSensitive) ? list.ToUpper().Split(',') : list.Split(',');

        }

        public override bool Validate(ParameterData parameterData, string data, string serviceName, string atomName, string cacheName)
        {

            string v;
            bool found = false;

            // Only list items are trimmed, not the incoming value; a null value never equals any
            // item, so it always fails.
            v = (!caseSensitive && data != null) ? data.ToUpper() : data;
            for (int i = 0; i < items.Length; i++)
            {
                string s = (trim) ? items[i].Trim() : items[i];
                if (s == v)
                {
                    found = true;
                    break;
                }
            }

            if (found == false)
            {
                // The method returns true or throws; it never returns false.
                throw new ParameterException(parameterData.Name,
                    String.Format(Resources.ParameterNotInList,
                    (data == null) ? "" : data), null);
            }
            return found;

        }

        public override string GetClientSyncCode(ParameterData parameterData)
        {
            StringBuilder sb = new StringBuilder();
            string parameterName = parameterData.Name;
            if (list.Length > 0)
            {
                // The list is embedded in a single-quoted JavaScript string, so quotes in it are
                // escaped. The upper flag is the inverse of caseSensitive, and trim strips
                // whitespace at both ends of each item, as String.Trim does on the server. A
                // mismatch returns a NIL error.
                return String.Format(
                    "var o={{'list':'{1}','trim':{2},'upper':{3}}},list=(o.upper)?o.list.toUpperCase().split(','):o.list.split(','),txt=(o.upper)?{0}.toUpperCase():{0},f=false;for(var i=0;i<list.length;i++){{var t=(o.trim)?list[i].replace(/^\\s+/g,'').replace(/\\s+$/g,''):list[i];if(t===txt){{f=true;break;}}}};if(!f) return {{'Errors':['NIL {0}']}};", parameterName,
                    list.Replace("'", "\\'"), (trim) ? "true" : "false", (caseSensitive) ? "false" : "true");
            }
            return "";
        }
        public override string GetClientAsyncCode(ParameterData parameterData)
        {
            string parameterName = parameterData.Name;
            if (list.Length > 0)
            {
                // Uses the same script as the sync version, but a mismatch is reported through
                // asyncResult, followed by return.
                return String.Format(
                    "var o={{'list':'{1}','trim':{2},'upper':{3}}},list=(o.upper)?o.list.toUpperCase().split(','):o.list.split(','),txt=(o.upper)?{0}.toUpperCase():{0},f=false;for(var i=0;i<list.length;i++){{var t=(o.trim)?list[i].replace(/^\\s+/g,'').replace(/\\s+$/g,''):list[i];if(t===txt){{f=true;break;}}}};if(!f) {{asyncResult( {{'Errors':['NIL {0}']}}); return;}}", parameterName,
                    list.Replace("'", "\\'"), (trim) ? "true" : "false", (caseSensitive) ? "false" : "true");
            }
            return "";
        }


        public override string GetHelpHTML()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<b>Name: </b>");
            sb.Append(data.Name);
            sb.Append(" -&gt; ");
            sb.Append("&nbsp;&nbsp;");
            // The list settings appear in the help only when the list is non-empty.
            if (list != null && list.Length > 0)
            {
                sb.Append("<b>List:</b> ");
                sb.Append(this.list);
                sb.Append("&nbsp;&nbsp;");
                sb.Append("<b>Case Sensitive:</b> ");
                sb.Append(this.caseSensitive);
                sb.Append("&nbsp;&nbsp;");
                sb.Append("<b>Trim Leading Spaces:</b> ");
                sb.Append(this.trim);
                sb.Append("&nbsp;&nbsp;");
            }
            sb.Append("<br>");
            return sb.ToString();
        }


    }
}
