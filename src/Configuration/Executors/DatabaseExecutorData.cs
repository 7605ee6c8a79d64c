/*
 * Declares the configuration element for a database executor, with a required connection string
 * name and stored procedure name, and the assembler that turns that element into an executor. The
 * assembler attribute on the data class names DatabaseExecutorAssembler. Assemble casts the
 * generic executor data back to DatabaseExecutorData and passes it whole to the DatabaseExecutor
 * constructor, which reads the two settings from it.
 */
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;

namespace MS.Services.Configuration.Executors
{
	[AssemblerAttribute(typeof(DatabaseExecutorAssembler))]
	public class DatabaseExecutorData : ExecutorData
	{
		private const string connectionStringNameProperty = "connectionStringName";
		private const string storedProcedureNameProperty = "storedProcedureName";

		public DatabaseExecutorData()
		{
		}

		/// <summary>
		/// Records the DatabaseExecutor type on the base element, so configuration built by this
		/// constructor names that executor.
		/// </summary>
		public DatabaseExecutorData(string name)
			: base(name, typeof(MS.Services.Executors.DatabaseExecutor))
		{ }

		[ConfigurationProperty(connectionStringNameProperty, IsRequired = true)]
		public string ConnectionStringName
		{
			get { return (string)this[connectionStringNameProperty]; }
			set { this[connectionStringNameProperty] = value; }
		}

		[ConfigurationProperty(storedProcedureNameProperty, IsRequired = true)]
		public string StoredProcedureName
		{
			get { return (string)this[storedProcedureNameProperty]; }
			set { this[storedProcedureNameProperty] = value; }
		}

	}

	public class DatabaseExecutorAssembler : IAssembler<IExecutor, ExecutorData>
	{
		public IExecutor Assemble(IBuilderContext context, ExecutorData objectConfiguration, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
		{
			// This is a direct cast, not an as cast, so data of any other ExecutorData type throws
			// InvalidCastException here instead of passing null on.
			DatabaseExecutorData configuration = (DatabaseExecutorData)objectConfiguration;
			return new MS.Services.Executors.DatabaseExecutor(configuration);
		}
	}
}
