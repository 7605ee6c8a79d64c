/*
 * Runs a configured SQL text statement for an atom through the Enterprise Library Database
 * abstraction. The constructor stores the statement and creates the database from a named
 * connection string. Execute builds a provider-neutral DbCommand and binds the atom's parameters,
 * with input values drawn from the context's execution collection. It then either executes without
 * output or feeds the result set and output parameters through the generator.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;

using Microsoft.Practices.EnterpriseLibrary.Data;

using MS.Services;
using MS.Services.Configuration;
using MS.Services.Configuration.Executors;
using System.Runtime.Remoting;

using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace MS.Services.Executors
{
    /// <summary>
    /// Links this executor to the SQLExecutorData configuration type, so that element builds this
    /// class.
    /// </summary>
    [ConfigurationElementType(typeof(SQLExecutorData))]
    public class SQLExecutor : BaseExecutor
    {
        #region Class Fields
        private string sql;
        private Database database;
        #endregion

        #region Constructor
        /// <summary>
        /// Settings that are empty leave the corresponding field null.
        /// </summary>
        public SQLExecutor(ExecutorData executorData)
        {
            SQLExecutorData sqlExecutorData = executorData as SQLExecutorData;

            if (!string.IsNullOrEmpty(sqlExecutorData.SqlStatement))
            {
                sql = sqlExecutorData.SqlStatement;
            }

            if (!string.IsNullOrEmpty(sqlExecutorData.ConnectionStringName))
            {
                database = DatabaseFactory.CreateDatabase(sqlExecutorData.ConnectionStringName);

            }
        }

        #endregion

        #region IExecutor members
        public override void Execute(AtomData atom, IBriteZaContext context, IGenerator generator)
        {
            Hashtable pickUp = context.Parameters.ExecutionCollection;

            // The command is created by the configured database, so parameters made through
            // CreateParameter match its provider.
            DbCommand command = database.GetSqlStringCommand(this.sql);
            command.CommandType = CommandType.Text;

            string value = null;

            foreach (ParameterData data in atom.Parameters)
            {
                DbParameter parameter = command.CreateParameter();

                parameter.ParameterName = data.ParameterName;
                parameter.DbType = GetDbTypeFromParameterType(data.Type);
                parameter.Size = data.Size;
                // Unlike the stored-procedure executor, no precision is set. Size is the only
                // extra facet applied.
                switch (data.Direction)
                {
                    case ParameterDirection.Input:
                        parameter.Direction = System.Data.ParameterDirection.Input;

                        // Keyed by the parameter's Name, not by ParameterName. Missing or
                        // non-string values are sent as DBNull.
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

            // A one-way atom with no output parameters executes and writes nothing to the
            // generator.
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
                    ds = database.ExecuteDataSet(command);
                }
                catch (Exception e)
                {
                    throw new ExecutorExecutionException(atom.Name, e);
                }

                // Once the header is written, errors go to the generator rather than propagating,
                // and the footer is always written.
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
                            // Output values are read after the query completes and stored as
                            // strings, replacing any existing entry with the same Name.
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
        /// Char maps to StringFixedLength, both Double and Float map to Double, TimeStamp maps to
        /// Binary, and unknown types map to String.
        /// </summary>
        private DbType GetDbTypeFromParameterType(ParameterTypeType type)
        {
            switch (type)
            {
                case ParameterTypeType.Binary:
                    return DbType.Binary;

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
