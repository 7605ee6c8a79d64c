/*
 * Tests that send GET requests to the running host for Demo atoms backed by SQL queries and stored
 * procedures, and compare the text of each answer. Database writes go through the one-way Order
 * atom and are read back through Orders, so those tests depend on the state the host's database
 * keeps between runs.
 */
using System;
using Xunit;

namespace Tests
{
	/// <summary>
	/// SQL and Database executors, validators and shields on the MariaDB demo database (web/data/schema.sql).
	/// </summary>
	public class DatabaseTests
	{
		[Fact]
		public void SqlExecutorRunsItsQueryWithTheParameters()
		{
			// Stock answers in the Items form, with one object per row and every value a string.
			// The two request parameters are echoed under Parameters.
			Assert.Equal("{\"DataSet\":{\"Tables\":[{\"Items\":[{\"name\":\"Pear\",\"price\":\"0.90\"},{\"name\":\"Apple\",\"price\":\"1.20\"}]}]},\"Parameters\":{\"category\":\"fruit\",\"max\":\"2\"},\"ObjectName\":\"result\"}",
				Host.Get("Demo.Stock.json?category=fruit&max=2"));
		}

		[Fact]
		public void DatabaseExecutorCallsTheProcedureWithInAndOutParameters()
		{
			// Products answers in the Fields and Records form, so id is a JSON number. The
			// procedure's OUT parameter comes back as total "2", next to the IN parameter
			// category.
			Assert.Equal("{\"DataSet\":{\"Tables\":[{\"Fields\":[\"id\",\"name\",\"price\"],\"Records\":[[4,\"Baguette\",\"2.10\"],[5,\"Rye\",\"3.40\"]]}]},\"Parameters\":{\"category\":\"bread\",\"total\":\"2\"},\"ObjectName\":\"result\"}",
				Host.Get("Demo.Products.json?category=bread"));
		}

		[Fact]
		public void OneWayAtomRunsItsStatementInTheBackgroundPastBothShields()
		{
			string product = "Pear";
			// Next(1, 10) gives 1 to 9. A random quantity makes it less likely that a Pear order
			// left by an earlier run already matches the expected row.
			int quantity = new Random().Next(1, 10);
			// The one-way atom answers with an empty body before its statement runs, so the row
			// may not exist yet.
			Assert.Equal("", Host.Get("Demo.Order.json?product=" + product + "&quantity=" + quantity));
			string expected = "{\"product\":\"" + product + "\",\"quantity\":\"" + quantity + "\"}";
			// WaitFor polls Orders every 200 ms for up to 10 seconds until the row appears. If the
			// row never appears, Contains fails on the last reading.
			Assert.Contains(expected, Host.WaitFor(() => Host.Get("Demo.Orders.json?product=" + product), expected));
		}

		[Fact]
		public void SqlAndDatabaseValidatorsRejectWhatTheirQueryRefuses()
		{
			// A rejected parameter stops the atom before its executor runs. The answer then holds
			// only ObjectName and Errors, with no DataSet or Parameters.
			Assert.Equal("{\"ObjectName\":\"result\",\"Errors\":[\"The parameter 'category' is not valid: The value 'toys' is not valid.\"]}", Host.Get("Demo.Stock.json?category=toys&max=2"));
			Assert.Equal("{\"ObjectName\":\"result\",\"Errors\":[\"The parameter 'category' is not valid: The value 'bread' is not valid.\"]}", Host.Get("Demo.Stock.json?category=bread&max=9"));
		}

		[Fact]
		public void SqlAndDatabaseShieldsStopWhatTheirQueryRefuses()
		{
			// The shields stop the atom even though it is one-way, so the error comes back at once
			// and no statement runs.
			Assert.Equal("{\"ObjectName\":\"result\",\"Errors\":[\"The shield 'limit' stopped the atom 'Order'.\"]}", Host.Get("Demo.Order.json?product=Rye&quantity=11"));
			Assert.Equal("{\"ObjectName\":\"result\",\"Errors\":[\"The shield 'known' stopped the atom 'Order'.\"]}", Host.Get("Demo.Order.json?product=Kiwi&quantity=1"));
			// Kiwi was stopped by the 'known' shield, so Orders must have no Kiwi rows: the Items
			// array is empty.
			Assert.StartsWith("{\"DataSet\":{\"Tables\":[{\"Items\":[]}]}", Host.Get("Demo.Orders.json?product=Kiwi"));
		}
	}
}
