/*
 * Builds a FileExecutor from its executor configuration when the Enterprise Library object builder
 * resolves an IExecutor.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using MS.Services.Configuration;
using MS.Services.Executors;

namespace MS.Services.Configuration.Executors
{
	/// <summary>
	/// This will build a FileExecutor object based on its configuration source.
	/// </summary>
	public class FileExecutorAssembler : IAssembler<IExecutor, ExecutorData>
	{
		public IExecutor Assemble(Microsoft.Practices.ObjectBuilder2.IBuilderContext context, ExecutorData objectConfiguration, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
		{
			// The direct cast throws InvalidCastException for any ExecutorData that is not a
			// FileExecutorData, rather than yielding null.
			FileExecutorData data = (FileExecutorData) objectConfiguration;
			return new FileExecutor(data);
		}

	}

}
