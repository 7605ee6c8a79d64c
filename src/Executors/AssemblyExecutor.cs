using System;
using Microsoft.Practices.EnterpriseLibrary.Data;
using MS.Services.Configuration;
using MS.Services.Generators;
using Microsoft.Practices.ObjectBuilder2;
using System.Reflection;
using MS.Services.Configuration.Executors;
using MS.Services.AssemblyExecutorInterface;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace MS.Services.Executors
{
	/// <summary>
	/// The Assembly Executor provides the way to execute any constriuct compiled into the .Net assembly with the MS comfort level.
	/// You can use ParamaterData to pass any parameters to the assembly and the assembly back to the calling atom.
    /// You should provide the implementation of the <see cref="ICommand">ICommand</see> interface and an appropriate assemblyName 
	/// and className in its configuration to describe what the method is wnat to be performed.
	/// <para>Parameter passing rules.</para>
	/// <para>By design when implementing ICommmand interface, you have the stringarray as an incoming parameter. 
    /// Executor reads the ParamaterData entities and their Direction property (IN, OUT, INOUT, RETURN) 
    /// to compose stringarray with the corresponding parameter's values.</para>
    /// See <see cref="CommandMock">CommandMock's</see> source code to conform the rules described.
	/// </summary>
	/// <example>
	/// xml representation.
    /// <code>
    /// &gt;assembly 
    ///     name="simple" 
    ///     description="Execute the method with the necessary parameters" 
    ///     returnDataSet="false" 
    ///     categoryName='/' 
    ///     requiresAuthentication="false" 
    ///     allowedRoles=""&gt;
    ///    &gt;parameters&gt;
    ///       &gt;add name="parameter1" type="String" direction="InputOutput" description="" description="" defaultValue="input" sqlInfo="NONE" isKey="false" length="0" allowEmpty="true" /&gt;
    ///    &gt;/parameters&gt;
    ///    &gt;executor name="assemblyExecutor" type="MS.Services.Executors.AssemblyExecutor" assemblyName="..\bin\Debug\[Assembly to run]" className="[Command implementation class name]" /&gt;
    ///    &gt;generators&gt;
    ///       &gt;add name="xml" type="XMLGenerator" /&gt;
    ///    &gt;/generators&gt;
    /// &gt;/assembly&gt;
    /// </code>
    /// </example>
	/// <seealso cref="ICommand"/>
	/// <seealso cref="ParameterData"/>
	/// <seealso cref="DBCopyExecutor"/>
	[ConfigurationElementType(typeof(AssemblyExecutorData))]
	public class AssemblyExecutor : BaseExecutor
	{
		private string assemblyName;
		private string className;

		/// <summary>
		/// Creates an instance of AssemblyExecutor
		/// </summary>
		/// <param name="executorData">Executor configuration entry</param>
		public AssemblyExecutor(ExecutorData executorData)
		{
			// The as cast gives null for any other ExecutorData type, and the next line then
			// throws NullReferenceException. Configuration must therefore supply
			// AssemblyExecutorData.
			AssemblyExecutorData assemblyExecutorData = executorData as AssemblyExecutorData;
			assemblyName = assemblyExecutorData.AssemblyName;
			className = assemblyExecutorData.ClassName;
		}
		/// <summary>
		/// Overridden implementation. Instantiates the command assembly, 
		/// passes around ParameterData elements as dictionary items and returns
		/// output to be stored in the xml.
		/// </summary>
		/// <param name="atom">Atom to be executed</param>
		/// <param name="context">Special context object to pass around configuration and parameters list</param>
		/// <param name="generator">Generator that will provide output format</param>
		public override void Execute(AtomData atom, IBriteZaContext context, IGenerator generator)
		{
			// The header is written before anything that can throw, and the finally block always
			// writes the footer, even on failure, so output stays paired.
			generator.WriteHeader(true);
			try
			{
				ICommand assemblyInstance;
				// LoadFile needs an absolute path and loads the assembly again on every Execute
				// call.
				Assembly assembly = System.Reflection.Assembly.LoadFile(assemblyName);
				assemblyInstance = assembly.CreateInstance(className) as ICommand;
				if (assemblyInstance == null)
				{
					// This is thrown inside the try block, so the catch below wraps it in a second
					// ExecutorNotCreatedException.
					throw new ExecutorNotCreatedException(assemblyName, className, null);
				}
				// The command reads and writes the parameter collection in place. WriteParameters
				// then emits the updated values.
				assemblyInstance.Execute(context.Parameters.ExecutionCollection);
				generator.WriteParameters();
			}
			catch (Exception ex)
			{
				// Every failure is reported as "not created", including exceptions thrown by the
				// command itself.
				throw new ExecutorNotCreatedException(assemblyName, className, ex);
			}
			finally
			{
				generator.WriteFooter(true);
			}
		}
	}
}
