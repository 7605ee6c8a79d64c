/*
 * Tests of what happens around every atom, seen through HTTP answers: where parameters come from,
 * validators, the File and Null executors, cached and compressed answers, the request log and
 * one-way atoms. The log tests poll the host's log file through Host.Log, and the cache and
 * one-way tests use random values so that earlier runs cannot satisfy them. CacheExpiryTests is a
 * separate class because it sleeps for a minute.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
	/// <summary>
	/// What ServiceProvider does around every atom: parameters, validators, File and Null executors,
	/// caching, compression, logging and one-way atoms.
	/// </summary>
	public class PipelineTests
	{
		/// <summary>
		/// Returns the value of the first "id" string property. For {"id":"x7"}, start points just
		/// past the 6 characters "id":" at x, and the next quote lies two characters later, giving
		/// "x7".
		/// </summary>
		static string Id(string json)
		{
			int start = json.IndexOf("\"id\":\"") + 6;
			return json.Substring(start, json.IndexOf('"', start) - start);
		}

		[Fact]
		public void ParametersComeFromQueryFormCookieHeaderAndStaticValueWithTheirRules()
		{
			// The split keeps only the DataSet part, so the echoed parameters do not matter. The
			// values come from the query (q), the Cookie header (flavour), the X-Demo header
			// (agent), a fixed value (fixed) and a default (note).
			Assert.Equal("{\"DataSet\":{\"Tables\":[{\"Items\":[{\"q\":\"hello\",\"flavour\":\"mint\",\"agent\":\"probe\",\"fixed\":\"always\",\"note\":\"dflt\"}]}]}",
				Host.Get("Demo.Inputs.json?q=hello", "Cookie", "flavour=mint", "X-Demo", "probe").Split(new[] { ",\"Parameters\"" }, StringSplitOptions.None)[0]);
			// A POST form supplies q and note. Without the cookie and the header, flavour and
			// agent are empty strings, and the posted note replaces the default.
			Assert.StartsWith("{\"DataSet\":{\"Tables\":[{\"Items\":[{\"q\":\"posted\",\"flavour\":\"\",\"agent\":\"\",\"fixed\":\"always\",\"note\":\"given\"}]}]}",
				Host.Text(Host.Send(HttpMethod.Post, "Demo.Inputs.json", "q=posted&note=given")));
			// The form value "a%2Bb%25c" decodes to "a+b%c": the escapes become + and %, and the +
			// is not read as a space.
			Assert.StartsWith("{\"DataSet\":{\"Tables\":[{\"Items\":[{\"q\":\"a+b%c\"", Host.Text(Host.Send(HttpMethod.Post, "Demo.Inputs.json", "q=a%2Bb%25c")));
			Assert.Equal("{\"ObjectName\":\"result\",\"Errors\":[\"The parameter 'q' is not valid: The parameter can not be null.\"]}", Host.Get("Demo.Inputs.json"));
			// q is present here, so the 5-character limit on note is the check that fails.
			Assert.Equal("{\"ObjectName\":\"result\",\"Errors\":[\"The parameter 'note' is not valid: The value 'abcdef' is longer than 5 characters.\"]}", Host.Get("Demo.Inputs.json?q=x&note=abcdef"));
		}

		[Fact]
		public void OutputParametersMappedToACookieOrAHeaderAreSentBack()
		{
			HttpResponseMessage response = Host.Send(HttpMethod.Get, "Demo.Greet.json?who=Ann");
			// Greet's OUT parameters come back as the greeting cookie and the X-Letters header: 3
			// is the length of "Ann".
			Assert.Equal("Hello Ann", Host.Cookie(response, "greeting"));
			Assert.Equal("3", response.Headers.GetValues("X-Letters").Single());
		}

		[Fact]
		public void ValidatorsAcceptGoodValuesAndRejectEachBadOne()
		{
			Func<string, string> check = q => Host.Get("Demo.Checked.json?" + q);
			// Each bad case changes one parameter of this accepted query, so each answer can only
			// hold that parameter's error.
			const string good = "n=5&code=ABC&color=GREEN&shade=Dark&product=Pear";
			Assert.StartsWith("{\"DataSet\":{\"Tables\":[{\"Items\":[{\"n\":\"5\",\"code\":\"ABC\",\"color\":\"GREEN\",\"shade\":\"Dark\",\"product\":\"Pear\"}]}]}", check(good));
			Assert.Contains("The value '11' is bigger than 10.", check(good.Replace("n=5", "n=11")));
			Assert.Contains("The value '0' is less than 1.", check(good.Replace("n=5", "n=0")));
			Assert.Contains("The value must match the regular expression '^[A-Z]{3}$' (None).", check(good.Replace("ABC", "abc")));
			Assert.Contains("The value 'pink' is not in the list.", check(good.Replace("GREEN", "pink")));
			// "dark" is rejected while "Dark" is accepted, so the list comparison is
			// case-sensitive.
			Assert.Contains("The value 'dark' is not in the list.", check(good.Replace("Dark", "dark")));
			Assert.Contains("The value 'Light' is not in the list.", check(good.Replace("Dark", "Light")));
			// The product check runs a query; Pear is accepted and Kiwi is refused.
			Assert.Contains("The parameter 'product' is not valid: The value 'Kiwi' is not valid.", check(good.Replace("Pear", "Kiwi")));
		}

		[Fact]
		public void FileExecutorReadsTheNamedFileInsideItsFolderAndNullExecutorWritesNothing()
		{
			// The file's text, including its trailing newline, becomes the Text field of one item.
			Assert.Equal("{\"DataSet\":{\"Tables\":[{\"Items\":[{\"Text\":\"Buy apples.\\n\"}]}]},\"Parameters\":{\"name\":\"shopping\"},\"ObjectName\":\"result\"}", Host.Get("Demo.Note.json?name=shopping"));
			Assert.Equal("{\"raw\":true}", Host.Get("Demo.RawNote.json?name=raw"));
			// A name that leads outside the executor's folder is refused before the file is read.
			Assert.Contains("File is outside the configured folder.", Host.Get("Demo.Note.json?name=../../web"));
			Assert.Contains("The file 'data/notes/none.txt' could not be read: File does not exist.", Host.Get("Demo.Note.json?name=none"));
			// An atom with the Null executor answers with an empty body.
			Assert.Equal("", Host.Get("Demo.Idle.json"));
		}

		[Fact]
		public void CachedAnswersVaryByParameterOnlyForTheListedFormatsWithClientExpiry()
		{
			// A new value for each run, so no cached answer from an earlier run can match.
			string who = Guid.NewGuid().ToString("N").Substring(0, 8);
			HttpResponseMessage first = Host.Send(HttpMethod.Get, "Demo.Stamp.json?who=" + who);
			// The second request gets the cached text. Id tells the answers apart, because a new
			// run gives a new id.
			Assert.Equal(Host.Text(first), Host.Get("Demo.Stamp.json?who=" + who));
			Assert.NotEqual(Id(Host.Text(first)), Id(Host.Get("Demo.Stamp.json?who=" + who + "x")));
			// The Expires header lies more than four minutes ahead and Cache-Control is private,
			// so the client may also keep the answer.
			Assert.True(first.Content.Headers.Expires > DateTimeOffset.UtcNow.AddMinutes(4));
			Assert.True(first.Headers.CacheControl.Private);

			string rest = Host.Get("Demo.Stamp.rest?who=" + who);
			// REST is not among the cached formats, so two identical requests give different
			// answers.
			Assert.NotEqual(rest, Host.Get("Demo.Stamp.rest?who=" + who));
		}

		[Fact]
		public void AnswersAreCompressedAsTheClientAccepts()
		{
			string plain = Host.Get("Demo.Squares.json?count=2");
			// Host.Send turns off automatic decompression, so the body arrives compressed and is
			// unpacked here.
			HttpResponseMessage gzip = Host.Send(HttpMethod.Get, "Demo.Squares.json?count=2", null, null, "Accept-Encoding", "gzip");
			Assert.Equal("gzip", gzip.Content.Headers.ContentEncoding.Single());
			using (var reader = new StreamReader(new GZipStream(gzip.Content.ReadAsStreamAsync().Result, CompressionMode.Decompress)))
				Assert.Equal(plain, reader.ReadToEnd().TrimStart('\uFEFF'));
			HttpResponseMessage deflate = Host.Send(HttpMethod.Get, "Demo.Squares.json?count=2", null, null, "Accept-Encoding", "deflate");
			Assert.Equal("deflate", deflate.Content.Headers.ContentEncoding.Single());
			using (var reader = new StreamReader(new DeflateStream(deflate.Content.ReadAsStreamAsync().Result, CompressionMode.Decompress)))
				Assert.Equal(plain, reader.ReadToEnd().TrimStart('\uFEFF'));
			// Without Accept-Encoding the answer is not compressed.
			Assert.Empty(Host.Send(HttpMethod.Get, "Demo.Squares.json?count=2").Content.Headers.ContentEncoding);
		}

		[Fact]
		public void AtomsAndErrorsAreLoggedWithMaskedCredentials()
		{
			string who = "L" + Guid.NewGuid().ToString("N").Substring(0, 8);
			Host.Get("Demo.Greet.json?who=" + who);
			Host.Get("Demo.Checked.json?n=99&code=" + who);
			// Host.Log waits up to 10 seconds for this text, because the log is written after the
			// answer is sent. The machineid credential is written as ********.
			string text = Host.Log("Value=\"" + who + "\" />\n  <Credential Name=\"machineid\" Value=\"********\" />");
			Assert.Contains("<Title>Greet.Demo.JSON</Title>", text);
			Assert.Contains("<Parameter Name=\"who\" Value=\"" + who + "\" />\n  <Credential Name=\"machineid\" Value=\"********\" />", text);
			text = Host.Log("<Parameter Name=\"code\" Value=\"" + who + "\" />");
			// The rejected n=99 is logged as an Exception entry with the validator's message.
			Assert.Contains("<Exception Name=\"Message\" Value=\"The parameter 'n' is not valid: The value '99' is bigger than 10.\" />", text);
			// Basic credentials alice:wonderland and a MACHINEID cookie carrying the random value
			// are sent. The log must mask the machine value and must not show the cookie's text.
			Host.Get("Demo.Whoami.json?tag=" + who, "Authorization", "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("alice:wonderland")), "Cookie", "MACHINEID=" + who);
			text = Host.Log("<Parameter Name=\"tag\" Value=\"" + who + "\" />");
			Assert.Contains("<Execution Name=\"machine\" Value=\"********\" />", text);
			Assert.DoesNotContain("<Execution Name=\"machine\" Value=\"" + who + "\" />", text);
		}

		[Fact]
		public void OneWayAtomAnswersAtOnceAndWorksInTheBackground()
		{
			string product = "P" + Guid.NewGuid().ToString("N").Substring(0, 8);
			Stopwatch watch = Stopwatch.StartNew();
			Assert.Equal("", Host.Get("Demo.SlowOrder.json?product=" + product));
			// A one-way atom answers before its work is done, so the answer must come in under 2.5
			// seconds.
			Assert.True(watch.ElapsedMilliseconds < 2500);
			// The split drops the echoed Parameters, where the product always appears, so only the
			// rows are checked. The order must not exist yet.
			Assert.DoesNotContain(product, Host.Get("Demo.Orders.json?product=" + product).Split(new[] { "Parameters" }, StringSplitOptions.None)[0]);
			// The order appears later with quantity 1. WaitFor polls for up to 10 seconds.
			Assert.Contains("{\"product\":\"" + product + "\",\"quantity\":\"1\"}", Host.WaitFor(() => Host.Get("Demo.Orders.json?product=" + product), "\"quantity\""));
		}
	}

	/// <summary>
	/// xUnit runs test classes in parallel by default, so this class's one-minute sleep does not
	/// hold up PipelineTests.
	/// </summary>
	public class CacheExpiryTests
	{
		[Fact]
		public void AbsoluteExpiryLetsTheAtomRunAgain()
		{
			string first = Host.Get("Demo.ShortStamp.json");
			Assert.Equal(first, Host.Get("Demo.ShortStamp.json"));
			// The 61-second sleep must outlast the atom's absolute cache expiry, so that the third
			// request runs the atom again and gets a new answer.
			Thread.Sleep(61000);
			Assert.NotEqual(first, Host.Get("Demo.ShortStamp.json"));
		}
	}
}
