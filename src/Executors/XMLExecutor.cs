/*
 * Runs an atom by selecting nodes from an XML file with an XPath expression and handing them to a
 * generator. Both the file name and the XPath may contain brace placeholders, which
 * Helper.ParseParameters fills from the request context. A file name produced this way must
 * resolve inside the folder named by its literal prefix. Parsed files are cached per path, with a
 * file dependency, in the context's named cache. The matched nodes are wrapped in a Result element
 * and written either raw or as a one-cell data set between header and footer.
 */
using System;
using System.Data;
using System.IO;
using System.Xml;
using MS.Services.Configuration;
using MS.Services.Configuration.Executors;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Caching;
using Microsoft.Practices.EnterpriseLibrary.Caching.Expirations;
using System.Text;
using System.Xml.XPath;

namespace MS.Services.Executors
{
	[ConfigurationElementType(typeof(XMLExecutorData))]
	public class XMLExecutor : BaseExecutor
	{
		private string XMLName { get; set; }
		private string XPath { get; set; }
		private bool writeRaw { get; set; }

		public XMLExecutor(ExecutorData executorData) : base()
		{
			var executorConfiguration = executorData as XMLExecutorData;

			// Settings are copied once at construction. An empty setting leaves the property at
			// its default of null.
			if (!string.IsNullOrEmpty(executorConfiguration.XMLName))
				this.XMLName = executorConfiguration.XMLName;

			if (!string.IsNullOrEmpty(executorConfiguration.XPath))
				this.XPath = executorConfiguration.XPath;

			this.writeRaw = executorConfiguration.WriteRaw;
		}

		private XPathDocument GetXMLContent(IBriteZaContext context)
		{
			string xmlFilePath;
			XPathDocument result = null;

			// Only a name containing a brace is expanded and checked against its folder; a literal
			// name is used exactly as configured.
			if (this.XMLName.IndexOf('{') >= 0)
			{
				xmlFilePath = Helper.ParseParameters(context, this.XMLName);

				// The check compares against the unexpanded template, because only its literal
				// prefix fixes the allowed folder.
				if (!IsWithinTemplateFolder(this.XMLName, xmlFilePath))
					throw new XMLExecutorException(xmlFilePath, "XML path is outside its folder.", null);
			}
			else
			{
				xmlFilePath = this.XMLName;
			}

			if (!File.Exists(xmlFilePath))
				throw new XMLExecutorException(xmlFilePath, "XML does not exist.", null);

			try
			{
				var cache = CacheFactory.GetCacheManager(context.CacheName);
				// The key includes the resolved path, so each expanded file name gets its own
				// cache entry.
				string cacheKey = string.Format("XMLExecutor:{0}", xmlFilePath);

				// A missing key or a null entry leads to a fresh parse. The FileDependency lets
				// the cache drop the entry when the file changes.
				if (!cache.Contains(cacheKey) || cache[cacheKey] == null)
				{
					XmlReaderSettings settings = new XmlReaderSettings();
					settings.DtdProcessing = DtdProcessing.Parse;
					// With no resolver, external resources named by a DTD are not fetched, but the
					// internal DTD is still parsed.
					settings.XmlResolver = null;
					using (XmlReader reader = XmlReader.Create(xmlFilePath, settings))
					{
						result = new XPathDocument(reader);
					}
					cache.Add(cacheKey, result, CacheItemPriority.Normal, null, new FileDependency(xmlFilePath));
				}

				// The document is read back from the cache in both branches, so the same instance
				// is returned whether it was just parsed or was already cached.
				result = cache[cacheKey] as XPathDocument;
			}
			catch(Exception ex)
			{
				// Cache and parse failures alike are wrapped with the file path for reporting.
				throw new XMLExecutorException(xmlFilePath, "Processing XML.", ex);
			}
 
			return result;
		}

		/// <summary>
		/// The base folder is the directory part of the text before the first brace. The expanded
		/// path must resolve under it after GetFullPath removes any "..". For example, template
		/// data\{n}.xml gives base &lt;cwd&gt;\data\, so data\..\x.xml is rejected. A template that
		/// starts with a brace has no prefix and passes, and any path error returns false.
		/// </summary>
		private static bool IsWithinTemplateFolder(string template, string path)
		{
			string prefix = template.Substring(0, template.IndexOf('{'));
			if (prefix.Length == 0)
				return true;

			try
			{
				string folder = Path.GetDirectoryName(prefix);
				if (folder == null)
					folder = prefix;
				if (folder.Length == 0)
					folder = ".";

				// A single trailing separator is added so that a sibling such as data2 does not
				// match the base data.
				string baseFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
				string full = Path.GetFullPath(path);
				return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
			}
			catch (Exception)
			{
				return false;
			}
		}

		public override void Execute(AtomData atom, IBriteZaContext context, IGenerator generator)
		{
			XPathDocument xmldoc = this.GetXMLContent(context);
			XPathNavigator xnav = xmldoc.CreateNavigator();

			string xpathValue;

			if (this.XPath.IndexOf('{') >= 0)
			{
				xpathValue = Helper.ParseParameters(context, this.XPath);
			}
			else
			{
				xpathValue = this.XPath;
			}

			XPathNodeIterator iterator = xnav.Select(xpathValue);
			
			StringBuilder builder = new StringBuilder();
			// Matched nodes are concatenated as OuterXml inside one Result root; when nothing
			// matches, the output is an empty Result element.
			builder.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?><Result>");
			while (iterator.MoveNext())
			{
				builder.Append(iterator.Current.OuterXml);
			}
			builder.Append("</Result>");

			if (this.writeRaw)
			{
				generator.WriteRaw(builder.ToString());
			}
			else
			{
				// Otherwise the XML text is placed in a single row of a table named Table with one
				// column named XML, so any generator can render it as ordinary detail.
				DataSet dataSet = new DataSet();
				DataTable dt = dataSet.Tables.Add("Table");
				dt.Columns.Add("XML");
				DataRow dr = dt.NewRow();
				dr["XML"] = builder.ToString();
				dt.Rows.Add(dr);

				// WriteFooter sits in finally, so the document is closed even when detail or
				// parameters fail, after the exception has been written.
				generator.WriteHeader(true);
				try
				{
					generator.WriteDetail(dataSet);
					generator.WriteParameters();
				}
				catch (Exception ex)
				{
					generator.WriteException(ex);
				}
				finally
				{
					generator.WriteFooter(true);
				}
			}
		}
	}
}
