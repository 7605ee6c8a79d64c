/*
 * Runs a configured SQL Server stored procedure for an atom. The constructor reads the procedure
 * name and creates the database from a named connection string. Execute builds a SqlCommand whose
 * parameters come from the atom's ParameterData, with input values drawn from the context's
 * execution collection. A one-way atom with no output parameters just executes. Otherwise the
 * result set goes through the generator's header, detail, parameters and footer, and output values
 * are written back into the execution collection for later use.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Collections;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

using Microsoft.Practices.EnterpriseLibrary.Data;

using MS.Services;
using MS.Services.Configuration;
using MS.Services.Configuration.Executors;

namespace MS.Services.Executors
{
    /// <summary>
    /// Links this executor to the DatabaseExecutorData configuration type, so that element builds
    /// this class.
    /// </summary>
    [ConfigurationElementType(typeof(DatabaseExecutorData))]
    public class DatabaseExecutor : BaseExecutor
    {
        #region Class Fields
        private string storedProcedureName;
        private Database database;
        #endregion

        #region Constructor
        /// <summary>
        /// Settings that are empty leave the corresponding field null.
        /// </summary>
        public DatabaseExecutor(ExecutorData executorData)
        {
            DatabaseExecutorData databaseExecutorData = executorData as DatabaseExecutorData;

            if (!string.IsNullOrEmpty(databaseExecutorData.StoredProcedureName))
            {
                storedProcedureName = databaseExecutorData.StoredProcedureName;
            }

            if (!string.IsNullOrEmpty(databaseExecutorData.ConnectionStringName))
            {
                database = DatabaseFactory.CreateDatabase(databaseExecutorData.ConnectionStringName);
            }
        }

        #endregion

        #region IExecutor members
        public override void Execute(AtomData atom, IBriteZaContext context, IGenerator generator)
        {
            // Looked up by each parameter's Name, which is separate from the SQL ParameterName
            // used on the command.
            Hashtable pickUp = context.Parameters.ExecutionCollection;

			SqlCommand command = new SqlCommand();

			command.CommandText = this.storedProcedureName;
			command.CommandType = CommandType.StoredProcedure;

			string value = null;

            foreach (ParameterData data in atom.Parameters)
            {
				SqlParameter parameter = new SqlParameter();

                parameter.ParameterName = data.ParameterName;
                parameter.SqlDbType = GetSqlTypeFromParameterType(data.Type);
                parameter.Size = data.Size;
                // Precision is cast to byte, so values above 255 wrap.
                parameter.Precision = (byte) data.Precision;
                switch (data.Direction)
                {
                    case ParameterDirection.Input:
                        parameter.Direction = System.Data.ParameterDirection.Input;

                        // Only string values are used. A missing key or a value of any other type
                        // sends DBNull.
                        value = pickUp[data.Name] as string;

                        if (value != null)
                            parameter.Value = value;
                        else
                            parameter.Value = DBNull.Value;
                        break;
                    case ParameterDirection.Output:
                        parameter.Direction = System.Data.ParameterDirection.Output;
                        break;
                    case ParameterDirection.InputOutput:
                        parameter.Direction = System.Data.ParameterDirection.InputOutput;
                        value = pickUp[data.Name] as string;
                        if (value != null)
                            parameter.Value = value;
                        else
                            parameter.Value = DBNull.Value;
                        break;
                    case ParameterDirection.Return:
                        parameter.Direction = System.Data.ParameterDirection.ReturnValue;
                        break;
                }

                command.Parameters.Add(parameter);
            }

            // This path produces no generator output at all, not even a header.
            if (atom.OneWay && !atom.HasOutputParameters())
            {
                try
                {
                    database.ExecuteNonQuery(command);
                }
                catch (Exception e)
                {
                    throw new ExecutorExecutionException(atom.Name, e);
                }
            }
            else
            {
                DataSet ds;
                try
                {
                    // Database errors are wrapped with the atom's name before the generator has
                    // written anything.
                    ds = database.ExecuteDataSet(command);
                }
                catch (Exception e)
                {
                    throw new ExecutorExecutionException(atom.Name, e);
                }

                // The header is written only after the query succeeds. From here on, errors are
                // written through the generator instead of thrown, and the footer is always
                // written.
                generator.WriteHeader(true);               
                try
                {
                    generator.WriteDetail(ds);

                    // handle output parameters
                    Hashtable executionCollection = context.Parameters.ExecutionCollection;
                    foreach (ParameterData data in atom.Parameters)
                    {
                        if (data.Direction == ParameterDirection.Output || data.Direction == ParameterDirection.InputOutput || data.Direction == ParameterDirection.Return)
                        {
                            // Output values are read only after ExecuteDataSet has completed. They
                            // are stored as strings, so a DBNull value is stored as "", and
                            // existing keys are overwritten.
                            if (executionCollection.ContainsKey(data.Name))
                                executionCollection[data.Name] = command.Parameters[data.ParameterName].Value.ToString();
                            else
                                executionCollection.Add(data.Name, command.Parameters[data.ParameterName].Value.ToString());
                        }
                    }

                    generator.WriteParameters();
                }
                catch (Exception e)
                {
                   generator.WriteException(e);
                }
                finally
                {
                    generator.WriteFooter(true);
                }
            }
        }

        #endregion

        /// <summary>
        /// Both Double and Float map to SqlDbType.Float. TimeStamp maps to Timestamp, and any other
        /// type falls back to VarChar.
        /// </summary>
        private SqlDbType GetSqlTypeFromParameterType(ParameterTypeType type)
        {
            switch (type)
            {
                case ParameterTypeType.Binary:
                    return SqlDbType.Binary;

                case ParameterTypeType.Boolean:
                    return SqlDbType.Bit;

                case ParameterTypeType.Byte:
                    return SqlDbType.TinyInt;

                case ParameterTypeType.Char:
                    return SqlDbType.Char;

                case ParameterTypeType.Double:
                    return SqlDbType.Float;

                case ParameterTypeType.DateTime:
                    return SqlDbType.DateTime;

                case ParameterTypeType.Decimal:
                    return SqlDbType.Decimal;

                case ParameterTypeType.Float:
                    return SqlDbType.Float;

                case ParameterTypeType.Int32:
                    return SqlDbType.Int;

                case ParameterTypeType.Int64:
                    return SqlDbType.BigInt;

                case ParameterTypeType.Int16:
                    return SqlDbType.SmallInt;

                case ParameterTypeType.String:
                    return SqlDbType.VarChar;

                case ParameterTypeType.TimeStamp:
                    return SqlDbType.Timestamp;

                default:
                    return SqlDbType.VarChar;
            }
        }

        /// <summary>
        /// Maps the configuration direction to the ADO.NET one, falling back to Input for unknown
        /// values.
        /// </summary>
        private System.Data.ParameterDirection GetDirection(ParameterDirection direction)
        {
            switch (direction)
            {
                case ParameterDirection.Input:
                    return System.Data.ParameterDirection.Input;

                case ParameterDirection.InputOutput:
                    return System.Data.ParameterDirection.InputOutput;

                case ParameterDirection.Output:
                    return System.Data.ParameterDirection.Output;

                case ParameterDirection.Return:
                    return System.Data.ParameterDirection.ReturnValue;

                default:
                    return System.Data.ParameterDirection.Input;
            }
        }
    }
}
