// Adapter for IronPython 1.x's IronPython.Hosting.PythonEngine: the members MS.Services calls,
// handed on to an IronPython 3.4 engine with one scope for its variables.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Scripting.Hosting;

namespace IronPython.Hosting
{
	public class PythonEngine
	{
		readonly ScriptEngine engine = Python.CreateEngine();
		readonly ScriptScope scope;

		public PythonEngine()
		{
			scope = engine.CreateScope();
		}

		/// <summary>
		/// Imports the site module where one is on the search paths.
		/// </summary>
		public void ImportSite()
		{
			foreach (string path in engine.GetSearchPaths())
			{
				if (File.Exists(Path.Combine(path, "site.py")))
				{
					engine.Execute("import site", scope);
					return;
				}
			}
		}

		public void AddToPath(string dirName)
		{
			ICollection<string> paths = engine.GetSearchPaths();
			paths.Add(dirName);
			engine.SetSearchPaths(paths);
		}

		public void LoadAssembly(Assembly assembly)
		{
			engine.Runtime.LoadAssembly(assembly);
		}

		public void SetVariable(string name, object value)
		{
			scope.SetVariable(name, value);
		}

		public void Execute(string scriptCode)
		{
			engine.Execute(scriptCode, scope);
		}
	}
}
