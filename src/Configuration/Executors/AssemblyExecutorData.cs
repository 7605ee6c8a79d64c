/*
 * Configuration element for an executor identified by an assembly name and a class name, both
 * required attributes. Enterprise Library's object builder follows the Assembler attribute to
 * AssemblyExecutorAssembler. That assembler casts the element back to this type and hands it to a
 * new AssemblyExecutor.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using System.Configuration;
using MS.Services.Executors;

namespace MS.Services.Configuration.Executors {
	[Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder.Assembler(typeof(AssemblyExecutorAssembler))]
	public class AssemblyExecutorData: ExecutorData {
		private const string assemblyNameProperty = "assemblyName";
		private const string classNameProperty = "className";

      public AssemblyExecutorData() {
      }

		/// <summary>
		/// Passes the element name together with the AssemblyExecutor type to the base data.
		/// </summary>
		public AssemblyExecutorData(string name)
			: base(name, typeof(AssemblyExecutor)) {
		}

		[ConfigurationProperty(assemblyNameProperty, IsRequired=true)]
		public string AssemblyName {
			get { return (string)this[assemblyNameProperty]; }
			set { this[assemblyNameProperty]=value; }
		}

		[ConfigurationProperty(classNameProperty, IsRequired=true)]
		public string ClassName {
         get { return (string)this[classNameProperty]; }
			set { this[classNameProperty] = value; }
		}
	}

	public class AssemblyExecutorAssembler: Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder.IAssembler<IExecutor, ExecutorData> {
		public IExecutor Assemble(Microsoft.Practices.ObjectBuilder2.IBuilderContext context, ExecutorData objectConfiguration, IConfigurationSource configurationSource, Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder.ConfigurationReflectionCache reflectionCache) {
			// The cast throws InvalidCastException if the builder passes any other ExecutorData
			// subtype.
			AssemblyExecutorData data = (AssemblyExecutorData)objectConfiguration;
			return new AssemblyExecutor(data);
		}
	}
}
