/*
 * Checks that a parameter value lies between configured minimum and maximum bounds, and renders
 * matching client script and help HTML. Validate converts the value and each non-empty bound
 * through GetValue to the parameter's declared type, so numbers and dates compare as such rather
 * than as text. It throws ParameterException on any failure instead of returning false. The client
 * script methods emit the same bounds through ClientBound.
 */
using System;
using System.Text;
using MS.Services.Configuration;
using MS.Services.Validators;
using MS.Services.Properties;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace MS.Services.Validators
{
	/// <summary>
	/// Check whether a parameter is between 2 values.
	/// 
	///     <parameter name="testParm">
    ///       <validator min="standard" max="premium" type="MinMaxValidator" />
    ///     </parameter>
	/// </summary>
	[ConfigurationElementType(typeof(MinMaxValidatorData))]
	public class MinMaxValidator : BaseValidator
	{
		/// <summary>
		/// Bounds are kept as configured text and converted on every Validate call; a null or empty
		/// bound means no limit on that side.
		/// </summary>
		private string min;
		private string max;
		private MinMaxValidatorData data;
		/// <summary>
		/// Create a new MinMaxValidator
		/// </summary>
		/// <param name="validatorData">The data from the config file corresponding to this validator</param>
		public MinMaxValidator(ValidatorData validatorData)
		{
			data = validatorData as MinMaxValidatorData;
			min = data.Min;
			max = data.Max;
		}
		
		/// <summary>
		/// Validate a parameter
		/// </summary>
		/// <param name="parameterData">The parameter data from the config file corresponding with the parameter being validated</param>
		/// <param name="data">The value of the parameter being validated</param>
		public override bool Validate(ParameterData parameterData, String data, String serviceName, String atomName, String cacheName)
		{
			// For a value of a type GetValue has no case for, such as Boolean or Binary, GetValue
			// returns null, and the value is rejected as not converted.
			IComparable iData = data != null ? GetValue(parameterData, data, "Parameter") as IComparable : null;

			if (data != null && iData == null) {
				throw new ParameterException(parameterData.Name, Resources.ParameterNotConverted, null);
			}

			// A null value passes through as a null iData. The built-in types GetValue returns
			// treat any instance as greater than null, so a null value fails a set minimum and
			// passes a set maximum.
			if (min != null && min.Length > 0) {
				if (parameterData.Type == ParameterTypeType.Boolean || parameterData.Type == ParameterTypeType.Binary) {
					throw new ParameterException(parameterData.Name, Resources.ParameterNotComparable, null);
				}

				IComparable iMin = GetValue(parameterData, min, "Minimum") as IComparable;
				if (iMin == null) {
					throw new ParameterException(parameterData.Name, Resources.ParameterNotConverted, null);
				}
				// With an Int32 parameter, min "5" and value "3", 5.CompareTo(3) is positive, so
				// this throws with "less than". A value equal to a bound passes, because both ends
				// are inclusive.
				if(iMin.CompareTo(iData) > 0){
					throw new ParameterException(parameterData.Name, string.Format(Resources.ParameterNotValidated, data == null ? "" : data.ToString(), min, "less than"), null);
				}
			}

			if (max != null && max.Length > 0) {
				if (parameterData.Type == ParameterTypeType.Boolean || parameterData.Type == ParameterTypeType.Binary) {
					throw new ParameterException(parameterData.Name, Resources.ParameterNotComparable, null);
				}

				IComparable iMax = GetValue(parameterData, max, "Maximum") as IComparable;
				if (iMax == null) {
					throw new ParameterException(parameterData.Name, Resources.ParameterNotConverted, null);
				}
				if(iMax.CompareTo(iData) < 0){
					throw new ParameterException(parameterData.Name, string.Format(Resources.ParameterNotValidated, data == null ? "" : data.ToString(), max, "bigger than"), null);
				}
			}
			return true;
		}

		/// <summary>
		/// Generate some validation in JScript
		/// </summary>
		public override String GetClientSyncCode(ParameterData parameterData)
		{
			StringBuilder sb = new StringBuilder();
			String parName = parameterData.Name;
			// For an Int32 parameter age with max 10, this yields if(age>10) return
			// {'Errors':['MAX age']}; the doubled braces in the format are literal braces.
			if ( max.Length > 0 ) {
				sb.Append(string.Format("if({0}>{1}) return {{'Errors':['MAX {0}']}};", parName, ClientBound(parameterData, max)) );
			}
			if ( min.Length > 0 ) {
				sb.Append(string.Format("if({0}<{1}) return {{'Errors':['MIN {0}']}};", parName, ClientBound(parameterData, min)) );
			}
			return sb.ToString();
		}

		/// <summary>
		/// Generate some validation in JScript
		/// </summary>
		public override String GetClientAsyncCode(ParameterData parameterData)
		{
			StringBuilder sb = new StringBuilder();
			String parName = parameterData.Name;
			if ( max.Length > 0 ) {
				// Same checks as the sync form, but the error object goes to asyncResult, followed
				// by a return.
				sb.Append(string.Format("if({0}>{1}) {{asyncResult( {{'Errors':['MAX {0}']}}); return;}}", parName, ClientBound(parameterData, max)) );
			}
			if ( min.Length > 0 ) {
				sb.Append(string.Format("if({0}<{1}) {{asyncResult(  {{'Errors':['MIN {0}']}}); return;}}", parName, ClientBound(parameterData, min)) );
			}
			return sb.ToString();
		}

		/// <summary>
		/// A bound as client script: numeric bounds are written as numbers, so the browser compares
		/// numbers, not text; other bounds are quoted script strings.
		/// </summary>
		private static string ClientBound(ParameterData parameterData, string bound)
		{
			// String, Char and DateTime bounds are wrapped in single quotes, so abc becomes 'abc';
			// every other type is written bare.
			string quote = (parameterData.Type == ParameterTypeType.String || parameterData.Type == ParameterTypeType.Char ||
				parameterData.Type == ParameterTypeType.DateTime) ? "'" : "";
			return quote + EscapeScriptString(bound) + quote;
		}

		public override String GetHelpHTML()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("<b>Name: </b>");
			sb.Append(data.Name);
			sb.Append(" -&gt; ");
			sb.Append("&nbsp;&nbsp;");
			if (min != null && min.Length > 0) {
				sb.Append("<b>Minimum value:</b> ");
				sb.Append(min.ToString());
				sb.Append("&nbsp;&nbsp;");
			}
			if (max != null && max.Length > 0) {
				sb.Append("<b>Maximum value:</b> ");
				sb.Append(max.ToString());
				sb.Append("&nbsp;&nbsp;");
			}
			sb.Append("<br>");
			return sb.ToString();
		}

		/// <summary>
		/// Converts with Convert, which parses strings using the current culture; Char yields a
		/// string. Types with no case, such as Boolean, Binary or TimeStamp, fall through to null.
		/// A failed parse, such as standard for an Int32 parameter, becomes a ParameterException
		/// that names the value and says whether it was the Parameter, Minimum or Maximum.
		/// </summary>
		private object GetValue(ParameterData parameterData, object val, string message) {
			try {
				switch (parameterData.Type) {
					case ParameterTypeType.String:
						return val.ToString();
					case ParameterTypeType.Int64:
						return Convert.ToInt64(val);
					case ParameterTypeType.Int32:
						return Convert.ToInt32(val);
					case ParameterTypeType.Int16:
						return Convert.ToInt16(val);
					case ParameterTypeType.Float:
						return Convert.ToSingle(val);
					case ParameterTypeType.Double:
						return Convert.ToDouble(val);
					case ParameterTypeType.Decimal:
						return Convert.ToDecimal(val);
					case ParameterTypeType.DateTime:
						return Convert.ToDateTime(val);
					case ParameterTypeType.Char:
						return Convert.ToString(val);
					case ParameterTypeType.Byte:
						return Convert.ToByte(val);
				}
			}
			catch (Exception e) {
				throw new ParameterException(parameterData.Name, string.Format(Resources.ParameterValidationConversion, val, message), e);
			}
			return null;
		}
	}
}
