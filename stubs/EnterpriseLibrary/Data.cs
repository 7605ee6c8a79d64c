// Stand-in for Enterprise Library 4.1 Data: a database named in connectionStrings, reached through
// the DbProviderFactory its providerName registers. A command of another provider (such as the
// SqlCommands MS.Services builds) is copied into one of this provider, and its output values back.
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
	public static class DatabaseFactory
	{
		public static Database CreateDatabase(string name)
		{
			ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[name];
			if (settings == null)
				throw new ConfigurationErrorsException("The connection string '" + name + "' is not configured.");
			// Every provider gets this one Database class; Enterprise Library picks a
			// provider-specific class, such as SqlDatabase for System.Data.SqlClient.
			return new Database(settings.ConnectionString, DbProviderFactories.GetFactory(settings.ProviderName));
		}
	}

	public class Database
	{
		readonly string connectionString;
		readonly DbProviderFactory factory;

		public Database(string connectionString, DbProviderFactory factory)
		{
			this.connectionString = connectionString;
			this.factory = factory;
		}

		public DbCommand GetSqlStringCommand(string query)
		{
			DbCommand command = factory.CreateCommand();
			command.CommandText = query;
			command.CommandType = CommandType.Text;
			return command;
		}

		public void AddInParameter(DbCommand command, string name, DbType dbType, object value)
		{
			DbParameter parameter = command.CreateParameter();
			parameter.ParameterName = name;
			parameter.DbType = dbType;
			parameter.Direction = ParameterDirection.Input;
			parameter.Value = value ?? DBNull.Value;
			command.Parameters.Add(parameter);
		}

		public int ExecuteNonQuery(DbCommand command)
		{
			using (DbConnection connection = Open())
			{
				DbCommand own = OwnCommand(command, connection);
				int rows = own.ExecuteNonQuery();
				CopyBack(own, command);
				return rows;
			}
		}

		public DataSet ExecuteDataSet(DbCommand command)
		{
			using (DbConnection connection = Open())
			{
				DbCommand own = OwnCommand(command, connection);
				DbDataAdapter adapter = factory.CreateDataAdapter();
				adapter.SelectCommand = own;
				DataSet dataSet = new DataSet();
				adapter.Fill(dataSet);
				CopyBack(own, command);
				return dataSet;
			}
		}

		/// <summary>
		/// The connection closes with the reader.
		/// </summary>
		public IDataReader ExecuteReader(DbCommand command)
		{
			DbConnection connection = Open();
			try
			{
				return OwnCommand(command, connection).ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch
			{
				connection.Close();
				throw;
			}
		}

		DbConnection Open()
		{
			DbConnection connection = factory.CreateConnection();
			connection.ConnectionString = connectionString;
			connection.Open();
			return connection;
		}

		DbCommand OwnCommand(DbCommand command, DbConnection connection)
		{
			DbCommand own = factory.CreateCommand();
			if (own.GetType() == command.GetType())
			{
				command.Connection = connection;
				return command;
			}
			own.Connection = connection;
			own.CommandText = command.CommandText;
			own.CommandType = command.CommandType;
			foreach (DbParameter parameter in command.Parameters)
			{
				DbParameter copy = own.CreateParameter();
				// A SQL Server routine's "@@Parameter1" is the routine's own "Parameter1" here.
				copy.ParameterName = command.CommandType == CommandType.StoredProcedure ? parameter.ParameterName.TrimStart('@') : parameter.ParameterName;
				copy.DbType = parameter.DbType;
				copy.Direction = parameter.Direction;
				copy.Size = parameter.Size;
				copy.Value = parameter.Value ?? DBNull.Value;
				own.Parameters.Add(copy);
			}
			return own;
		}

		static void CopyBack(DbCommand own, DbCommand command)
		{
			if (own == command)
				return;
			for (int i = 0; i < command.Parameters.Count; i++)
			{
				if (command.Parameters[i].Direction != ParameterDirection.Input)
					command.Parameters[i].Value = own.Parameters[i].Value;
			}
		}
	}
}
