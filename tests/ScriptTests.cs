/*
 * Exercises atoms whose executors, validators and shields are code compiled at run time from the
 * configuration, an IronPython script and an assembly command, all through HTTP requests, and
 * compares the JSON answers. Compile failures must come back as error messages naming the compiler
 * error. The last test calls Compiler directly: CheckCompile returns a text verdict instead of
 * throwing, and Compile still yields a type when the code only warns.
 */
using MS.Services;
using MS.Services.Compilers;
using MS.Services.Configuration.Executors;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Code from web.config compiled at run time (C#, Visual Basic, JScript), IronPython and a caller's ICommand.
	/// </summary>
	public class ScriptTests
	{
		[Fact]
		public void CSharpAndVisualBasicScriptsWriteTheirRows()
		{
			Assert.Equal("{\"DataSet\":{\"Tables\":[{\"Items\":[{\"n\":\"1\",\"square\":\"1\"},{\"n\":\"2\",\"square\":\"4\"},{\"n\":\"3\",\"square\":\"9\"}]}]},\"Parameters\":{\"count\":\"3\"},\"ObjectName\":\"result\"}",
				Host.Get("Demo.Squares.json?count=3"));
			Assert.StartsWith("{\"DataSet\":{\"Tables\":[{\"Items\":[{\"n\":\"1\",\"cube\":\"1\"},{\"n\":\"2\",\"cube\":\"8\"}]}]}", Host.Get("Demo.Cubes.json?count=2"));
		}

		[Fact]
		public void ScriptsThatDoNotCompileAnswerWithTheCompilerErrors()
		{
			// The expected error states that no JScript compiler exists on the host, so this atom
			// fails at compile time whatever its code.
			Assert.Equal("{\"ObjectName\":\"result\",\"Errors\":[\"The code of 'script' could not be compiled: \\r\\nAt (0,0) [ERROR JS0000]: No JScript compiler exists on this host.\"]}",
				Host.Get("Demo.JScriptRows.json?count=1"));
			string broken = Host.Get("Demo.Broken.json?count=1");
			Assert.StartsWith("{\"ObjectName\":\"result\",\"Errors\":[\"The code of 'script' could not be compiled: \\r\\nAt (1,57) [ERROR CS1519]:", broken);
		}

		[Fact]
		public void ScriptValidatorAndScriptShieldRefuseWhatTheirCodeRefuses()
		{
			// EvenSquares passes count=4, its validator rejects the odd 3, and its shield rejects
			// 6, so each case stops at a different stage.
			Assert.Contains("{\"n\":\"4\",\"square\":\"16\"}", Host.Get("Demo.EvenSquares.json?count=4"));
			Assert.Equal("{\"ObjectName\":\"result\",\"Errors\":[\"The parameter 'count' is not valid: The value must be even.\"]}", Host.Get("Demo.EvenSquares.json?count=3"));
			Assert.Equal("{\"ObjectName\":\"result\",\"Errors\":[\"The shield 'small' stopped the atom 'EvenSquares'.\"]}", Host.Get("Demo.EvenSquares.json?count=6"));
		}

		[Fact]
		public void IronPythonScriptUsesContextAndGenerator()
		{
			Assert.Equal("{\"DataSet\":{\"Tables\":[{\"Items\":[{\"word\":\"RED\"},{\"word\":\"GREEN\"}]}]},\"Parameters\":{\"words\":\"red,green\"},\"ObjectName\":\"result\"}",
				Host.Get("Demo.Shout.json?words=red,green"));
		}

		[Fact]
		public void AssemblyExecutorRunsTheCallersCommandOnTheParameters()
		{
			// The command doubles value, 21 to 42, and writes result into the same parameter
			// table, so both appear under Parameters.
			Assert.Equal("{\"Parameters\":{\"result\":\"42\",\"value\":\"21\"},\"ObjectName\":\"result\"}", Host.Get("Demo.Double.json?value=21"));
		}

		[Fact]
		public void CheckCompileReportsSuccessOrTheErrors()
		{
			DotNetScriptExecutorData data = new DotNetScriptExecutorData("check") { Language = LanguageEnum.CSharp, References = "" };
			Assert.Equal("Successful! Execute method created!", Compiler.CheckCompile(data,
				"public class Handler : MS.Services.IScriptShield { public void Protect(System.Collections.Specialized.StringDictionary p, MS.Services.IBriteZaContext c) { } }"));
			Assert.Equal("The 'Handler' class must implement either 'IScriptExecutor', 'IScriptValidator' or 'IScriptShield'!", Compiler.CheckCompile(data, "public class Handler { }"));
			Assert.Contains("[ERROR CS1525]", Compiler.CheckCompile(data, "public class Handler { void M() { int = ; } }"));
			// An unused local gives only a warning, so Compile must still return an assembly
			// holding Handler.
			data.Code = "public class Handler { void M() { int unused; } }";
			Assert.NotNull(Compiler.Compile("Demo", "Warned", data).GetType("Handler"));
		}
	}
}
