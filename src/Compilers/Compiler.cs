/*
 * Compiles source text held by an IDotNetCodeData object in memory, using the CodeDom provider for
 * its language. Compile throws on any compiler error and returns the loaded assembly. CheckCompile
 * lets no compilation failure escape; it gathers diagnostics, plus a check that the script defines
 * a usable Handler class, into one report string. Both methods reference the assembly that
 * declares the data object's concrete type and the Enterprise Library Common assembly that sits
 * beside it.
 */
using System;
using System.Text;
using System.CodeDom.Compiler;
using System.Reflection;
using System.CodeDom;
using Microsoft.JScript;
using System.Security.Cryptography.X509Certificates;
using MS.Services.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.CSharp;
using Microsoft.VisualBasic;

namespace MS.Services.Compilers
{
	/// <summary>
	/// A compiler helper class
	/// </summary>
	public class Compiler
	{
		/// <summary>
		/// Shared by all callers; CheckCompile appends its current value to the data name.
		/// </summary>
		public static int counter;

		/// <summary>
		/// Compile an assembly with a source code from a data object
		/// </summary>
		/// <param name="service"></param>
		/// <param name="atom"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		public static Assembly Compile(String service, String atom, IDotNetCodeData data)
		{
			CodeDomProvider provider;
			switch (data.Language) {
				case LanguageEnum.CSharp:
					provider = new CSharpCodeProvider();
					break;
				case LanguageEnum.VisualBasic:
					provider = new VBCodeProvider();
					break;
				case LanguageEnum.JScript:
					provider = new JScriptCodeProvider();
					break;
				default:
					throw new NotSupportedCodeCompilerException(data.Name, data.Language, null);
			}

			string assemblyName = String.Format("{0}.{1}.{2}", service, atom, data.Name);

			// Build the parameters for source compilation.
			CompilerParameters cp = new CompilerParameters();

			// retrieve full path of the assembly running
			Assembly curr = data.GetType().Assembly;
			// CodeBase is a file URI. LocalPath turns it into a path, and backslashes become
			// forward slashes so that only one separator has to be searched for. For example,
			// C:\app\bin\X.dll gives C:/app/bin/X.dll and a currDir of C:/app/bin.
			string currLocation = new Uri(curr.CodeBase).LocalPath.Replace('\\', '/');
			int slash = currLocation.LastIndexOf("/");
			string currDir = slash > 0 ? currLocation.Substring(0, slash) : currLocation;

			// Add an assembly reference.
			cp.ReferencedAssemblies.Add("System.dll");
			cp.ReferencedAssemblies.Add("System.Configuration.dll");
			cp.ReferencedAssemblies.Add(currLocation);
			cp.ReferencedAssemblies.Add(currDir + "/Microsoft.Practices.EnterpriseLibrary.Common.dll");

			if (data.References.Length > 0) {
				// Entries are separated by semicolons and empty ones are dropped, so a trailing
				// ';' or a ';;' adds nothing.
				string[] refs = data.References.Split(new char[] {';'}, StringSplitOptions.RemoveEmptyEntries);
				foreach (String r in refs) {
					// An entry that starts with .\ is taken relative to currDir, so .\Extra.dll
					// becomes C:/app/bin\.\Extra.dll; every other entry goes to the compiler
					// unchanged.
					if (r.StartsWith(".\\")) {
						cp.ReferencedAssemblies.Add(currDir + "\\" + r);
					} else {
						cp.ReferencedAssemblies.Add(r);
					}
				}
			}

			cp.GenerateExecutable = false;
			cp.IncludeDebugInformation = false;
			cp.GenerateInMemory = true;

			CompilerResults cr = provider.CompileAssemblyFromSource(cp, data.Code);

			// Are there any compilation errors? Warnings alone let the assembly through.
			if (cr.Errors.HasErrors) {
				StringBuilder sb = new StringBuilder(cr.Errors.Count);
				foreach (CompilerError e in cr.Errors) {
					// Arguments are placed out of order: line and column come first, then kind and
					// number, e.g. "At (12,5) [ERROR CS1002]: ; expected". Warnings are listed
					// alongside the errors.
					sb.AppendFormat("\r\nAt ({1},{2}) [{0} {3}]: {4}", 
						e.IsWarning ? "Warning" : "ERROR", e.Line,
						e.Column, e.ErrorNumber, e.ErrorText);
				}
				throw new CompilerCompileException(data.Name, sb.ToString(), null);
			}

			// Retrieve the compiled assembly
			return cr.CompiledAssembly;
		}

		/// <summary>
		/// Returns a report instead of throwing: compiler or handler-check messages on failure, or
		/// a success message. It compiles the code argument, not data.Code.
		/// </summary>
		public static string CheckCompile(IDotNetCodeData data, string code)
		{
			StringBuilder stringBuilder = new StringBuilder();
			bool hasErrors = false;
			try
			{
				CodeDomProvider provider;

				switch (data.Language)
				{
					case LanguageEnum.CSharp:
						provider = new CSharpCodeProvider();
						break;
					case LanguageEnum.VisualBasic:
						provider = new VBCodeProvider();
						break;
					case LanguageEnum.JScript:
						provider = new JScriptCodeProvider();
						break;
					default:
						throw new NotSupportedCodeCompilerException(data.Name, data.Language, null);
				}

				string assemblyName = data.Name + counter.ToString();

				// Build the parameters for source compilation.
				CompilerParameters cp = new CompilerParameters();
				// retrieve full path of the assembly running
				Assembly curr = data.GetType().Assembly;
				string currLocation = new Uri(curr.CodeBase).LocalPath.Replace('\\', '/');
				int slash = currLocation.LastIndexOf("/");
				string currDir = slash > 0 ? currLocation.Substring(0, slash) : currLocation;

				// Stricter than Compile: warnings count as errors, and further on any entry in
				// Errors, warning or not, marks the check as failed.
				cp.TreatWarningsAsErrors = true;
				cp.ReferencedAssemblies.Add("System.dll");

				// Add an assembly reference.
				cp.ReferencedAssemblies.Add("System.Configuration.dll");
				cp.ReferencedAssemblies.Add(currLocation);
				cp.ReferencedAssemblies.Add(currDir + "/Microsoft.Practices.EnterpriseLibrary.Common.dll");

				if (data.References.Length > 0) {
					string[] refs = data.References.Split(new char[] {';'}, StringSplitOptions.RemoveEmptyEntries);
					// Unlike Compile, references are passed as written, with no .\ rewriting
					// against currDir.
					foreach (String r in refs) {
						cp.ReferencedAssemblies.Add(r);
					}
				}
				cp.GenerateExecutable = false;
				cp.IncludeDebugInformation = false;
				cp.GenerateInMemory = true;

				CompilerResults cr = provider.CompileAssemblyFromSource(cp, code );
				if (cr.Errors.Count > 0) {
					hasErrors = true;
					foreach (CompilerError e in cr.Errors) {
						stringBuilder.AppendFormat("\r\nAt ({1},{2}) [{0} {3}]: {4}",
							e.IsWarning ? "Warning" : "ERROR", e.Line,
							e.Column, e.ErrorNumber, e.ErrorText);
					}
				}

				// Retrieve the compiled assembly
				Assembly da = cr.CompiledAssembly;
				if (!hasErrors) {
					try {
						// GetType with the bare name finds only a type named Handler outside any
						// namespace. A missing type gives null, and CreateInstance then throws
						// ArgumentNullException, which the ArgumentException handler reports.
						Type hand = da.GetType("Handler");
						IScriptExecutor ex = Activator.CreateInstance(hand) as IScriptExecutor;
						// Each call builds a fresh instance, so the Handler constructor runs three
						// times; implementing any one of the interfaces is enough.
						IScriptValidator va = Activator.CreateInstance(hand) as IScriptValidator;
						IScriptShield sh = Activator.CreateInstance(hand) as IScriptShield;
						if (ex == null && va == null && sh == null) {
							hasErrors = true;
							stringBuilder.Append("The 'Handler' class must implement either 'IScriptExecutor', 'IScriptValidator' or 'IScriptShield'!");
						}
					} catch (ArgumentException) {
						hasErrors = true;
						stringBuilder.Append("The script must have a class name 'Handler' that implements 'IScriptExecutor', 'IScriptValidator' or 'IScriptShield'!");
					} catch (Exception ex) {
						hasErrors = true;
						stringBuilder.Append("Some error Occured! Does 'Handler' class implements 'IScriptExecutor', 'IScriptValidator' or 'IScriptShield'? The error is:" + ex.Message);
					}
				}
			}
			catch (Exception e) {
				stringBuilder.Append(e.Message);
				hasErrors = true;
			}

			if (!hasErrors) {
				stringBuilder.Append("Successful! Execute method created!");
			}
			return stringBuilder.ToString();
		} // CheckCompile
	}
}
