using System;
using System.Text;
using System.Data;
using MS.Services.Configuration;
using MS.Services.Properties;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using System.Data.Common;

namespace MS.Services.Validators
{
	/// <summary>
	/// This validator will execute an SQL statement against some database defined by the connection string.
	/// </summary>
	/// 
	[ConfigurationElementType(typeof(SQLValidatorData))]
	public class SQLValidator : BaseValidator
	{
		private String sql = "";
		private String connectionStringName = "";
		private String name = "";

		/// <summary>
		/// Creates a new SQL Validator
		/// </summary>
		/// <param name="validatorData">The configuration data for this validator</param>
		public SQLValidator(ValidatorData validatorData)
		{
			SQLValidatorData data = validatorData as SQLValidatorData;

			if (!string.IsNullOrEmpty(data.SQLStatement)) {
				sql = data.SQLStatement;
			}

			if (!string.IsNullOrEmpty(data.ConnectionStringName)){
				connectionStringName = data.ConnectionStringName;
			}

			name = data.Name;
		}

		/// <summary>
		/// Validate a parameter value
		/// </summary>
		/// <param name="parameterData">The configuration data for the parameter being validated</param>
		/// <param name="data">The value of the parameter being validated</param>
		public override bool Validate(ParameterData parameterData, String data, String serviceName, String atomName, String cacheName)
		{
			// The database is resolved on every call from the connection string name; an empty
			// name means the configured default database.
			Database database = DatabaseFactory.CreateDatabase(connectionStringName);
			DbCommand sqlCommand = database.GetSqlStringCommand(sql);
			sqlCommand.CommandType = CommandType.Text;

			// The parameter is named after the configured parameter, so the SQL must reference
			// that exact name.
			database.AddInParameter(sqlCommand, parameterData.ParameterName, GetDbTypeFromParameterType(parameterData.Type), data);

			int result = 0;
			try {
				using (IDataReader dataReader = database.ExecuteReader(sqlCommand)){
					// Only the first column of the first row is read, and it must be an Int32; any
					// other type throws and is wrapped.
					if (dataReader.Read()) {
						result = dataReader.GetInt32(0);
					}
					else {
						// This exception is caught just below and wrapped again, so callers get it
						// as the inner exception.
						throw new ValidatorExecutionException(atomName, parameterData.Name, name, new Exception("No records found. A SQLValidator must return at least one row."));
					}
				}
			}
			catch (Exception e)
			{
				throw new ValidatorExecutionException(atomName, parameterData.Name, name, e);
			}
			finally
			{
				sqlCommand.Dispose();
			}

			// The rule is inverted from a boolean: zero means valid, and any nonzero value rejects
			// the parameter.
			if (result != 0)
			{
				throw new ParameterException(parameterData.Name, string.Format(Resources.ParameterValidationException, data == null ? "" : data.ToString()), null);
			}
			return true;
		} // Validate

		private System.Data.DbType GetDbTypeFromParameterType(ParameterTypeType type) {

			switch (type) {
				case ParameterTypeType.Binary:
					return System.Data.DbType.Binary;
				case ParameterTypeType.Boolean:
					return DbType.Boolean;
				case ParameterTypeType.Byte:
					return DbType.Byte;
				case ParameterTypeType.Char:
					return DbType.StringFixedLength;
				case ParameterTypeType.Double:
					return DbType.Double;
				case ParameterTypeType.DateTime:
					return DbType.DateTime;
				case ParameterTypeType.Decimal:
					return DbType.Decimal;
				case ParameterTypeType.Float:
					return DbType.Double;
				case ParameterTypeType.Int32:
					return DbType.Int32;
				case ParameterTypeType.Int64:
					return DbType.Int64;
				case ParameterTypeType.Int16:
					return DbType.Int16;
				case ParameterTypeType.String:
					return DbType.String;
				case ParameterTypeType.TimeStamp:
					return DbType.Binary;
				default:
					return DbType.String;
			}
		}

		/// <summary>
		/// Can a client validate this parameter?
		/// </summary>
		/// <param name="parameterData">The configuration data for the parameter being validated</param>
		/// <returns>An empty string</returns>
		public override String GetClientSyncCode(ParameterData parameterData)
		{
			// Validation needs the database, so no client-side code is generated.
			return "";
		}

		/// <summary>
		/// Can a client validate this parameter?
		/// </summary>
		/// <param name="parameterData">The configuration data for the parameter being validated</param>
		/// <returns>An empty string</returns>
		public override String GetClientAsyncCode(ParameterData parameterData)
		{
			return "";
		}

		public override String GetHelpHTML()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("<b>Name: </b>");
			sb.Append(name);
			sb.Append(" -&gt; SQL Validator.");
			sb.Append("<br>");
			return sb.ToString();
		}
	}
}
