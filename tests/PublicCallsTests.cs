/*
 * Runs the service pipeline in this process through ExecutionContext and checks the output text.
 * The context is built either from an ExecutionState assembled by the helpers or from a logged
 * request entry. Values pairs strings into name/value lists, State fills a Demo request with fixed
 * persistent and environment values, and Run processes a context and strips a leading byte-order
 * mark. A further test compares the loaded configuration section with an edited temporary copy
 * through Compare.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MS.Services;
using MS.Services.Configuration;
using Xunit;

namespace Tests
{
	/// <summary>
	/// ExecutionContext and BriteZaSettings.Compare, called in this process, whose configuration is the demo web.config.
	/// </summary>
	public class PublicCallsTests
	{
		static List<NameValueType> Values(params string[] pairs)
		{
			var list = new List<NameValueType>();
			// Reads the arguments two at a time as name then value, so a trailing unpaired name is
			// dropped, e.g. ("a","1","b") yields only a=1.
			for (int i = 0; i + 1 < pairs.Length; i += 2)
				list.Add(new NameValueType { Name = pairs[i], Value = pairs[i + 1] });
			return list;
		}

		static ExecutionState State(string atom, params string[] parameters)
		{
			return new ExecutionState { Service = "Demo", Atom = atom, Extension = ExtensionType.JSON, ParameterCollection = Values(parameters),
				PersistentCollection = Values("flavour", "lime"), EnvironmentCollection = Values("HTTP_X_DEMO", "replayed") };
		}

		static string Run(ExecutionContext context)
		{
			context.Process();
			// Output may begin with a byte-order mark character, and trimming it lets the tests
			// compare with StartsWith and Equal.
			return context.Output.TrimStart('\uFEFF');
		}

		[Fact]
		public void ExecutionContextRunsAnExecutionStateAndGivenCredentials()
		{
			Assert.StartsWith("{\"DataSet\":{\"Tables\":[{\"Items\":[{\"q\":\"hi\",\"flavour\":\"lime\",\"agent\":\"replayed\",\"fixed\":\"always\",\"note\":\"dflt\"}]}]}",
				Run(new ExecutionContext(State("Inputs", "q", "hi"), null)));
			Assert.Contains("Authorization is required for this request.", Run(new ExecutionContext(State("Admin"), null)));
			// The second argument carries credentials as newline-separated fields; with it the
			// Admin atom is granted, while without it, as above, authorization is refused.
			Assert.StartsWith("{\"DataSet\":{\"Tables\":[{\"Items\":[{\"status\":\"granted\"}]}]}", Run(new ExecutionContext(State("Admin"), "0\nalice\nwonderland\n\nAdmin")));
			Assert.Equal("Status: 500 NotBriteZaException\r\nError Id: FF:FF:FF\r\nMessage: \r\nLogin not allowed in this context!", Run(new ExecutionContext(State("User"), null)));
			ExecutionState help = State("", "ATOM", "Echo");
			help.Extension = ExtensionType.DL;
			Assert.Contains("<title>Help for: Demo.Echo</title>", Run(new ExecutionContext(help, null)));
		}

		[Fact]
		public void ExecutionContextReplaysALoggedEntry()
		{
			string who = "R" + Guid.NewGuid().ToString("N").Substring(0, 8);
			Host.Get("Demo.Greet.json?who=" + who);
			// Splits the log at each XML declaration so every entry stands alone, then keeps the
			// one holding this request's unique value.
			string entry = Regex.Split(Host.Log("Value=\"" + who + "\""), "(?=<\\?xml )").FirstOrDefault(e => e.Contains("Value=\"" + who + "\""));
			Assert.NotNull(entry);
			Assert.Equal("{\"DataSet\":{\"Tables\":[]},\"Parameters\":{\"greeting\":\"Hello " + who + "\",\"who\":\"" + who + "\",\"letters\":\"9\"},\"ObjectName\":\"result\"}",
				Run(new ExecutionContext(entry.Trim(), null)));
		}

		[Fact]
		public void CompareListsWhatDiffersFromAChangedCopy()
		{
			BriteZaSettings demo = (BriteZaSettings)ConfigurationManager.GetSection(BriteZaSettings.SectionName);
			// The copy renames an atom and a shield, widens one parameter size from 5 to 6, and
			// swaps two shield names through a temporary name, so their parameter lists trade
			// places.
			string config = File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile)
				.Replace("<add name=\"Idle\" ", "<add name=\"Lazy\" ")
				.Replace("name=\"note\" parameterName=\"@note\" type=\"String\" size=\"5\"", "name=\"note\" parameterName=\"@note\" type=\"String\" size=\"6\"")
				.Replace("<add name=\"AtMostFive\" ", "<add name=\"AtMostSix\" ")
				.Replace("<add name=\"QuantityLimit\" ", "<add name=\"Swapped\" ")
				.Replace("<add name=\"KnownProduct\" ", "<add name=\"QuantityLimit\" ")
				.Replace("<add name=\"Swapped\" ", "<add name=\"KnownProduct\" ");
			string copy = Path.GetTempFileName();
			File.WriteAllText(copy, config);
			Configuration changed = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = copy }, ConfigurationUserLevel.None);
			List<MSCompareItem> items = demo.Compare(changed.GetSection(BriteZaSettings.SectionName), new Stack<string>());
			File.Delete(copy);

			// Node names are reversed so the path reads from outer to inner, as in
			// Demo/Inputs/note/size.
			var seen = items.Select(i => i.Type + " " + i.Action + " " + string.Join("/", i.NodeNames.Reverse()) + " " + i.OldValue + ">" + i.NewValue).ToList();
			Assert.Contains("ShieldData New AtMostFive >", seen);
			Assert.Contains("ShieldData Remove AtMostSix >", seen);
			Assert.Contains("AtomData New Demo/Idle >", seen);
			Assert.Contains("AtomData Remove Demo/Lazy >", seen);
			Assert.Contains("ParameterData Change Demo/Inputs/note/size 6>5", seen);
			Assert.Contains("ShieldParameterData New QuantityLimit/quantity >", seen);
			Assert.Contains("ShieldParameterData Remove QuantityLimit/product >", seen);
			Assert.Equal(9, seen.Count);
		}
	}
}
