/*
 * Signs in over HTTP through the User atom by query string, form post, Basic header and XML-RPC,
 * and checks that each answer carries the same ticket as the TICKET cookie. That ticket, sent as a
 * cookie or a query parameter, or a Basic header then opens atoms restricted to a role. A user
 * lacking the role, a forged ticket and wrong credentials are refused. Further tests follow
 * credential values into mapped parameters, check that a MACHINEID cookie is issued when absent,
 * and check that logout expires the ticket cookie.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The User atom, tickets and roles; users of web.config: alice (Admin, Users), bob (Users).
	/// </summary>
	public class SignInTests
	{
		static string Basic(string user, string password)
		{
			// Builds the HTTP Basic value: base64 of the UTF-8 bytes of "user:password".
			return "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
		}

		static string TicketOf(HttpResponseMessage login)
		{
			// Fails the test when the response set no TICKET cookie, so every caller also proves
			// that the sign-in succeeded.
			string ticket = Host.Cookie(login, "TICKET");
			Assert.False(string.IsNullOrEmpty(ticket));
			return ticket;
		}

		[Fact]
		public void LoginAnswersWithTheTicketInTheCookieAndTheBody()
		{
			HttpResponseMessage query = Host.Send(HttpMethod.Get, "Demo.User.json?NAME=alice&PASSWORD=wonderland");
			Assert.Equal("{\"ticket\":\"" + TicketOf(query) + "\",\"ObjectName\":\"result\"}", Host.Text(query));

			HttpResponseMessage form = Host.Send(HttpMethod.Post, "Demo.User.rest", "NAME=bob&PASSWORD=builder");
			Assert.Equal(TicketOf(form), (string)XElement.Parse(Host.Text(form)).Element("Ticket"));

			HttpResponseMessage basic = Host.Send(HttpMethod.Get, "Demo.User.json", null, null, "Authorization", Basic("alice", "wonderland"));
			TicketOf(basic);

			HttpResponseMessage rpc = Host.Send(HttpMethod.Post, "Demo.xmlrpc", "<?xml version=\"1.0\"?><methodCall><methodName>User</methodName><params>"
				+ "<param><value><string>bob</string></value></param><param><value><string>builder</string></value></param></params></methodCall>", "text/xml");
			Assert.Equal(TicketOf(rpc), XElement.Parse(Host.Text(rpc)).Descendants("string").Single().Value);
		}

		[Fact]
		public void WrongOrMissingCredentialsAreRefused()
		{
			HttpResponseMessage wrong = Host.Send(HttpMethod.Get, "Demo.User.json?NAME=alice&PASSWORD=rabbit");
			Assert.Equal(HttpStatusCode.Unauthorized, wrong.StatusCode);
			Assert.Equal("{\"ObjectName\":\"result\",\"Errors\":[\"The user name or password is not correct.\"]}", Host.Text(wrong));

			HttpResponseMessage none = Host.Send(HttpMethod.Get, "Demo.User.json");
			Assert.Equal(HttpStatusCode.Unauthorized, none.StatusCode);
			// Without any credentials the Demo service challenges with a Basic realm, while the
			// Plain service below answers 401 with no challenge.
			Assert.Equal("Basic realm=\"User Credentials\"", none.Headers.WwwAuthenticate.Single().ToString());

			HttpResponseMessage plain = Host.Send(HttpMethod.Get, "Plain.User.json");
			Assert.Equal(HttpStatusCode.Unauthorized, plain.StatusCode);
			Assert.Empty(plain.Headers.WwwAuthenticate);
		}

		[Fact]
		public void ProtectedAtomNeedsATicketOrABasicHeaderAndAnAllowedRole()
		{
			Assert.Contains("Authorization is required for this request.", Host.Get("Demo.Admin.json"));

			string alice = TicketOf(Host.Send(HttpMethod.Get, "Demo.User.json?NAME=alice&PASSWORD=wonderland"));
			const string granted = "{\"DataSet\":{\"Tables\":[{\"Items\":[{\"status\":\"granted\"}]}]},\"Parameters\":{},\"ObjectName\":\"result\"}";
			Assert.Equal(granted, Host.Get("Demo.Admin.json", "Cookie", "TICKET=" + alice));
			// Escaped because here the ticket travels in the URL query instead of a cookie.
			Assert.Equal(granted, Host.Get("Demo.Admin.json?TICKET=" + Uri.EscapeDataString(alice)));

			HttpResponseMessage basic = Host.Send(HttpMethod.Get, "Demo.Admin.json", null, null, "Authorization", Basic("alice", "wonderland"));
			Assert.Equal(granted, Host.Text(basic));
			TicketOf(basic);

			string bob = TicketOf(Host.Send(HttpMethod.Get, "Demo.User.json?NAME=bob&PASSWORD=builder"));
			Assert.Contains("The user has not enough privileges for this request.", Host.Get("Demo.Admin.json", "Cookie", "TICKET=" + bob));
			Assert.Contains("The ticket is not valid", Host.Get("Demo.Admin.json", "Cookie", "TICKET=forged"));
		}

		[Fact]
		public void CredentialValuesReachMappedParametersWithTheProviderValuesAndMachineId()
		{
			string ticket = TicketOf(Host.Send(HttpMethod.Get, "Demo.User.json?NAME=alice&PASSWORD=wonderland"));
			Assert.StartsWith("{\"DataSet\":{\"Tables\":[{\"Items\":[{\"user\":\"alice\",\"email\":\"alice@demo.test\",\"machine\":\"box-7\"}]}]}",
				Host.Get("Demo.Whoami.json", "Cookie", "TICKET=" + ticket + "; MACHINEID=box-7"));

			HttpResponseMessage first = Host.Send(HttpMethod.Get, "Demo.Whoami.json", null, null, "Cookie", "TICKET=" + ticket);
			string issued = Host.Cookie(first, "MACHINEID");
			// With no MACHINEID cookie sent, the response issues a 32-character one, and the same
			// value appears in the row.
			Assert.Equal(32, issued.Length);
			Assert.Contains("\"machine\":\"" + issued + "\"", Host.Text(first));
		}

		[Fact]
		public void LogoutClearsTheTicketCookie()
		{
			HttpResponseMessage logout = Host.Send(HttpMethod.Get, "Demo.User.json?LOGOUT=1", null, null, "Cookie", "TICKET=x");
			string cookie = logout.Headers.GetValues("Set-Cookie").Single(c => c.StartsWith("TICKET="));
			Assert.StartsWith("TICKET=;", cookie);
			// The expires attribute is split out of the cookie and must lie in the past, which is
			// what makes a client drop the ticket.
			Assert.True(DateTime.Parse(cookie.Split(new[] { "expires=" }, StringSplitOptions.None)[1]) < DateTime.Now);
		}
	}
}
