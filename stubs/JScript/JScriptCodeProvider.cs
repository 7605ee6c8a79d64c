// Stand-in for Microsoft.JScript's JScriptCodeProvider: Mono has no JScript compiler, so every
// compilation ends with one error that says so.
using System.CodeDom.Compiler;

namespace Microsoft.JScript
{
	public class JScriptCodeProvider : CodeDomProvider
	{
		public override string FileExtension
		{
			get { return "js"; }
		}

		public override CompilerResults CompileAssemblyFromSource(CompilerParameters options, params string[] sources)
		{
			CompilerResults results = new CompilerResults(options.TempFiles);
			results.Errors.Add(new CompilerError("", 0, 0, "JS0000", "No JScript compiler exists on this host."));
			return results;
		}

#pragma warning disable 618
		public override ICodeGenerator CreateGenerator()
		{
			return null;
		}

		public override ICodeCompiler CreateCompiler()
		{
			return null;
		}
#pragma warning restore 618
	}
}
