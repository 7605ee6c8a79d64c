/*
 * Calls queued atoms over HTTP and reads the resulting messages back from local private queues
 * with a binary formatter. Each message is matched by a unique value put into the request, so
 * leftovers from earlier runs are skipped. One test checks that the reply carries the message's
 * GUID, one that a one-way atom replies empty, and one that an executor without a queue fails with
 * the logged inner error.
 */
using System;
using System.Collections;
using System.Messaging;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The MSMQ executor sending to queues of Mono's System.Messaging on RabbitMQ, read back here.
	/// </summary>
	public class QueueTests
	{
		/// <summary>
		/// Receives from the queue until the message whose label ends with the key (earlier runs may have left others).
		/// </summary>
		static Message Find(string queue, string key)
		{
			using (MessageQueue messages = new MessageQueue(@"localhost\private$\" + queue) { Formatter = new BinaryMessageFormatter() })
			{
				while (true)
				{
					// Receive blocks up to ten seconds and throws MessageQueueException on
					// timeout, so a missing message fails the test instead of hanging.
					Message message = messages.Receive(TimeSpan.FromSeconds(10));
					if (message.Label.EndsWith(key))
						return message;
				}
			}
		}

		[Fact]
		public void AtomAnswersWithTheGuidOfTheMessageCarryingItsParameters()
		{
			string item = "i" + Guid.NewGuid().ToString("N").Substring(0, 8);
			string answer = Host.Get("Demo.Enqueue.json?qty=3&item=" + item);
			Assert.StartsWith("{\"DataSet\":{\"Tables\":[{\"Items\":[{\"GUID\":\"", answer);
			// Skips the 8 characters of the "GUID":" key and takes the 36-character hyphenated
			// GUID that follows.
			string guid = answer.Substring(answer.IndexOf("\"GUID\":\"") + 8, 36);
			Message message = Find("demo", guid);
			Assert.Equal("Demo.Enqueue." + guid, message.Label);
			Hashtable body = (Hashtable)message.Body;
			Assert.Equal(item, body["item"]);
			Assert.Equal("3", body["qty"]);
			Assert.Equal(MessagePriority.High, message.Priority);
		}

		[Fact]
		public void OneWayAtomAnswersEmptyWhileItsMessageArrives()
		{
			string item = "o" + Guid.NewGuid().ToString("N").Substring(0, 8);
			Assert.Equal("", Host.Get("Demo.EnqueueOneWay.json?qty=1&item=" + item));
			using (MessageQueue messages = new MessageQueue(@"localhost\private$\demo-oneway") { Formatter = new BinaryMessageFormatter() })
			{
				Message message;
				do
					message = messages.Receive(TimeSpan.FromSeconds(10));
				while ((string)((Hashtable)message.Body)["item"] != item);
				Assert.StartsWith("Demo.EnqueueOneWay.", message.Label);
			}
		}

		[Fact]
		public void ExecutorWithoutAQueueFailsWithItsConfigurationError()
		{
			string item = "n" + Guid.NewGuid().ToString("N").Substring(0, 8);
			Assert.Equal("{\"ObjectName\":\"result\",\"Errors\":[\"Exception has been thrown by the target of an invocation.\"]}", Host.Get("Demo.EnqueueNowhere.json?qty=1&item=" + item));
			string log = Host.Log("Value=\"" + item + "\"");
			string entry = log.Substring(log.IndexOf("Value=\"" + item + "\""));
			Assert.Contains("<Exception Name=\"InnerMessage1\" Value=\"The formatName of the MSMQ executor 'queue' is empty.\" />", entry);
		}
	}
}
