/*
 * Validates a parameter value by calling a configured stored procedure. Validate builds the
 * command with GetCommand, fills its single input with the value, runs it through the database
 * named by the connection string, and accepts the value only when the procedure returns zero. A
 * database failure and a rejected value both surface as exceptions rather than as a false result.
 */
using System;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace MS.Services.Validators
{
	/// <summary>
	/// Validation against the database.
	/// </summary>
    [ConfigurationElementType(typeof(Configuration.DatabaseValidatorData))]
    public class DatabaseValidator : BaseValidator
    {
        #region Members
        /// <summary>
        /// Empty unless the configuration supplies a non-empty value.
        /// </summary>
        string storedProcedureName = "";
        string connectionStringName = "";
        string name = "";
        #endregion Members

        #region .ctors
        public DatabaseValidator( Configuration.ValidatorData validatorData )
		{
            // A different ValidatorData type makes this null, and the first property read throws.
            Configuration.DatabaseValidatorData configValidator = 
                validatorData as Configuration.DatabaseValidatorData;

            if( !string.IsNullOrEmpty( configValidator.StoredProcedureName ) )
                storedProcedureName = configValidator.StoredProcedureName;

            if( !string.IsNullOrEmpty( configValidator.ConnectionStringName ) )
                connectionStringName = configValidator.ConnectionStringName;

            name = configValidator.Name;
        }
        #endregion .ctors

        #region Helpers
        private SqlCommand GetCommand(string serviceName, string atomName, string parameterName, string cacheName)
        {
            SqlCommand command = new SqlCommand();
            command.CommandText = storedProcedureName;
            command.CommandType = CommandType.StoredProcedure;

            // Parameter1 - the parameter value
            command.Parameters.Add(new SqlParameter("@@Parameter1", null));

            // Return value - used to indicate whether the parameter was valid.
            SqlParameter returnValue = new SqlParameter();
            returnValue.ParameterName = "@@RETURN_VALUE";
            returnValue.SqlDbType = SqlDbType.Int;
            returnValue.Size = 4;
            returnValue.Precision = 10;
            returnValue.Direction = System.Data.ParameterDirection.ReturnValue;
            // Validate sets Parameters[0], so the input parameter has to be added before this
            // return value parameter.
            command.Parameters.Add(returnValue);

            return command;
        }
        #endregion

        #region IValidator Members
        /// <summary>
		/// Validate a value held against the field
		/// </summary>
		public override bool Validate( Configuration.ParameterData parameterData, 
            string data, string serviceName, string atomName, string cacheName )
		{
			// do validation
            Database db = DatabaseFactory.CreateDatabase(connectionStringName);
            // A new command is built on each call, and a null value is then sent to the procedure
            // as DBNull.
            SqlCommand cmd = GetCommand( serviceName, atomName, parameterData.Name, cacheName );

            // set the first parameter.
			cmd.Parameters[0].Value = (object) data ?? DBNull.Value;
    
			try
			{
				db.ExecuteNonQuery( cmd );
			}
			catch( Exception e ) 
			{
                // Any execution failure is rethrown as ValidatorExecutionException, which carries
                // the atom, parameter and validator names with the original exception inside.
                throw new ValidatorExecutionException(atomName, parameterData.Name, name, e);
			}

            // A return of 0 accepts the value. Any other return, say 1 for "abc", throws
            // ParameterException whose message embeds "abc" through the resource format, and null
            // data is shown as empty.
            if ( (int)cmd.Parameters["@@RETURN_VALUE"].Value != 0 )
            {
                throw new ParameterException(parameterData.Name, 
                    string.Format( Properties.Resources.ParameterValidationException, 
                    data == null ? "" : data.ToString() ), null );
            }
			// Reached only when the value is accepted, so this method never returns false.
			return true;
		}

        /// <summary>
        /// Return empty string.
        /// </summary>
        /// <param name="parameterData">The parameter data calling the code.</param>
        /// <returns></returns>
        public override string GetClientSyncCode(Configuration.ParameterData parameterData)
        {
            return "";
        }

        /// <summary>
        /// Return empty string.
        /// </summary>
        /// <param name="parameterData">The parameter data calling the code.</param>
        /// <returns></returns>
        public override string GetClientAsyncCode(Configuration.ParameterData parameterData)
        {
            return "";
        }

        public override string GetHelpHTML()
        {
            StringBuilder helpMessage = new StringBuilder();
	        // For a validator named CheckUser this yields "<b>Name: </b>CheckUser -&gt; Database
	        // Validator.<br>", where -&gt; shows as an arrow in HTML.
	        helpMessage.Append("<b>Name: </b>");
            helpMessage.Append(name);
            helpMessage.Append(" -&gt; Database Validator.");
            helpMessage.Append("<br>");
	        return helpMessage.ToString();	        
        }
        #endregion
    }
}
