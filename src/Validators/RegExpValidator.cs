using System;
using System.Text;
using System.Text.RegularExpressions;
using MS.Services.Configuration;
using MS.Services.Properties;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace MS.Services.Validators
{
	/// <summary>
	/// Check whether the data can be match with the .NET regular expression given
	/// 
	///     <parameter name="testParm">
    ///       <validator type="RegExpValidator" regExp="yourRegexp"/>
    ///     </parameter>
	/// </summary>
	/// 
	[ConfigurationElementType(typeof(RegExpValidatorData))]
	public class RegExpValidator : BaseValidator
	{
		private RegexOptions options;
		private string regExp;
		private RegExpValidatorData data;
		/// <summary>
		/// Create a new RegExpValidator
		/// </summary>
		/// <param name="validatorData">The data from the config file corresponding to this validator</param>
		public RegExpValidator(ValidatorData validatorData)
		{
			data = validatorData as RegExpValidatorData;
			regExp = data.RegExp;
			options = data.RegExpOptions;
		}

		/// <summary>
		/// Validate a parameter using a regular expression
		/// </summary>
		/// <param name="parameterData">The parameter data from the config file corresponding with the parameter being validated</param>
		/// <param name="data">The value of the parameter being validated</param>
		public override bool Validate(ParameterData parameterData, String data, String serviceName, String atomName, String cacheName)
		{
			// Empty or null values and an empty pattern always pass; a required check must come
			// from another validator.
			if (!String.IsNullOrEmpty(data) && !String.IsNullOrEmpty(regExp)) {
				// The pattern is compiled on each call, and an invalid pattern throws
				// ArgumentException at validation time.
				Regex re = new Regex(regExp, options);
				if (!re.IsMatch(data)) {
					throw new ParameterException(parameterData.Name, string.Format(Resources.ParameterMustMatchRegExp, regExp, options.ToString()), null);
				}
			}
			return true;
		}

		public override String GetClientSyncCode(ParameterData parameterData)
		{
			string parName = parameterData.Name;
			if ( regExp.Length > 0 ) {
				// The "g" flag is always added, which makes a reused JScript RegExp stateful; here
				// a new object is built per test, so it has no effect.
				return string.Format("if(!(new RegExp('{0}','g{1}')).test({2})) return {{'Errors':['REG {2}']}};", EscapeScriptString(regExp), this.ToJScriptRegExpOptions(options), parName);
			}
			return "";
		}

		public override String GetClientAsyncCode(ParameterData parameterData)
		{
			string parName = parameterData.Name;
			if ( regExp.Length > 0 ) {
				return string.Format("if(!(new RegExp('{0}','g{1}')).test({2})) {{asyncResult(  {{'Errors':['REG {2}']}}); return;}}", EscapeScriptString(regExp), this.ToJScriptRegExpOptions(options), parName);
			}
			return "";
		}

		public override String GetHelpHTML()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("<b>Name: </b>");
			sb.Append(data.Name);
			sb.Append(" -&gt; ");
			sb.Append("&nbsp;&nbsp;");
			if ( data.RegExp != null && data.RegExp.Length > 0 ) {
				sb.Append("<b>Regular Expression:</b> ");
				sb.Append(regExp);
				sb.Append("&nbsp;&nbsp;");
				sb.Append("<b>Options:</b> ");
				sb.Append(options.ToString());
				sb.Append("&nbsp;&nbsp;");
			}
			sb.Append("<br>");
			return sb.ToString();
		}

		/// <summary>
		/// Only IgnoreCase and Multiline map to JScript flags; all other RegexOptions are dropped,
		/// so client and server can disagree.
		/// </summary>
		private string ToJScriptRegExpOptions(RegexOptions regexOptions) {
			string result = "";
			if ((regexOptions & System.Text.RegularExpressions.RegexOptions.IgnoreCase) > 0) {
				result += "i";
			}
			if ((regexOptions & System.Text.RegularExpressions.RegexOptions.Multiline) > 0) {
				result += "m";
			}
			return result;
		}
	}
}
