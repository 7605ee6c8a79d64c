/*
 * Configuration element for an executor that runs a SQL statement against a named connection
 * string. Both values are required attributes, so the configuration system rejects an element that
 * lacks either one. The Assembler attribute routes building to SQLExecutorAssembler, which casts
 * the element back and constructs a SQLExecutor from it.
 */
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using MS.Services.Executors;

namespace MS.Services.Configuration.Executors {
	[Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder.Assembler(typeof(SQLExecutorAssembler))]
	public class SQLExecutorData: ExecutorData {
		private const string connectionStringNameProperty = "connectionStringName";
		private const string sqlProperty = "sql";

      public SQLExecutorData() {
      }

		/// <summary>
		/// Passes the element name together with the SQLExecutor type to the base data.
		/// </summary>
		public SQLExecutorData(string name)
			: base(name, typeof(SQLExecutor)) {
		}

		[ConfigurationProperty(connectionStringNameProperty, IsRequired=true)]
		public string ConnectionStringName {
			get { return (string)this[connectionStringNameProperty]; }
			set { this[connectionStringNameProperty]=value; }
		}

		[ConfigurationProperty(sqlProperty, IsRequired = true)]
		public string SqlStatement {
			get { return (string)this[sqlProperty]; }
			set { this[sqlProperty]=value; }
		}
	}

	public class SQLExecutorAssembler: Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder.IAssembler<IExecutor, ExecutorData> {
		public IExecutor Assemble(Microsoft.Practices.ObjectBuilder2.IBuilderContext context, ExecutorData objectConfiguration, IConfigurationSource configurationSource, Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder.ConfigurationReflectionCache reflectionCache) {
			// Only an SQLExecutorData instance is valid here; any other ExecutorData subtype makes
			// the cast throw InvalidCastException.
			SQLExecutorData data = (SQLExecutorData)objectConfiguration;
			return new SQLExecutor(data);
		}
	}
}
