// Stand-in for Enterprise Library 4.1 Logging: entries are formatted by the formatter that the
// loggingConfiguration section names and appended to the file it names.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Threading;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
	public class LogEntry
	{
		public LogEntry()
		{
			TimeStamp = DateTime.UtcNow;
			MachineName = Environment.MachineName;
			Categories = new List<string>();
			ExtendedProperties = new Dictionary<string, object>();
		}

		public DateTime TimeStamp { get; set; }
		public string MachineName { get; set; }
		public string Title { get; set; }
		public string Message { get; set; }
		public ICollection<string> Categories { get; set; }
		public IDictionary<string, object> ExtendedProperties { get; set; }
	}

	/// <summary>
	/// &lt;loggingConfiguration enabled="true" fileName="..." formatter="Type, Assembly" /&gt;; a relative
	/// file name is taken from the application's folder.
	/// </summary>
	public class LoggingSettings : ConfigurationSection
	{
		public const string SectionName = "loggingConfiguration";

		[ConfigurationProperty("enabled", DefaultValue = true)]
		public bool Enabled
		{
			get { return (bool)this["enabled"]; }
		}

		[ConfigurationProperty("fileName", IsRequired = true)]
		public string FileName
		{
			get { return (string)this["fileName"]; }
		}

		[ConfigurationProperty("formatter", IsRequired = true)]
		public string Formatter
		{
			get { return (string)this["formatter"]; }
		}
	}

	public static class Logger
	{
		static readonly object writing = new object();

		static LoggingSettings Settings
		{
			get { return ConfigurationManager.GetSection(LoggingSettings.SectionName) as LoggingSettings; }
		}

		public static bool IsLoggingEnabled()
		{
			LoggingSettings settings = Settings;
			return settings != null && settings.Enabled;
		}

		public static void Write(LogEntry log)
		{
			LoggingSettings settings = Settings;
			if (settings == null || !settings.Enabled)
				return;
			// Categories, severity and filters play no part here: every entry goes through one
			// formatter to one file, while Enterprise Library routes each entry to the trace
			// listeners that its categories select.
			LogFormatter formatter = (LogFormatter)Activator.CreateInstance(Type.GetType(settings.Formatter, true), new NameValueCollection());
			string text = formatter.Format(log);
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settings.FileName);
			lock (writing)
			{
				File.AppendAllText(path, text + Environment.NewLine);
			}
		}
	}
}

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Formatters
{
	public abstract class LogFormatter
	{
		public abstract string Format(LogEntry log);
	}
}

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Configuration
{
	/// <summary>
	/// Names the configuration of a formatter that takes its attributes in its constructor.
	/// </summary>
	public class CustomFormatterData
	{
	}
}

namespace Microsoft.Practices.EnterpriseLibrary.Logging.ExtraInformation
{
	public class ManagedSecurityContextInformationProvider
	{
		/// <summary>
		/// Adds the current thread's identity.
		/// </summary>
		public void PopulateDictionary(IDictionary<string, object> dict)
		{
			System.Security.Principal.IIdentity identity = Thread.CurrentPrincipal == null ? null : Thread.CurrentPrincipal.Identity;
			dict.Add("AuthenticationType", identity == null ? "" : identity.AuthenticationType);
			dict.Add("IdentityName", identity == null ? "" : identity.Name);
			dict.Add("IsAuthenticated", identity != null && identity.IsAuthenticated);
		}
	}
}
