/*
 * Executor that returns the contents of a configured file. The text is either written raw through
 * the generator or wrapped as a one-row, one-column table between a header and a footer, followed
 * by the parameters. A file name containing a brace is a template: its placeholders are filled
 * from the context, and the result must stay under the folder named before the first brace.
 * Contents may be cached per service, atom and resolved path, with a file dependency so that a
 * changed file drops the cached copy.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Caching;
using Microsoft.Practices.EnterpriseLibrary.Caching.Expirations;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using MS.Services.Configuration;
using MS.Services.Configuration.Executors;


namespace MS.Services.Executors
{
	[ConfigurationElementType(typeof(FileExecutorData))]
	public class FileExecutor : BaseExecutor
	{
		/// <summary>
		/// Left null when the configured name is empty.
		/// </summary>
		private string fileName;
		private bool writeRaw;
		private bool cacheFile;

		public FileExecutor(ExecutorData executorData)
		{
			FileExecutorData data = executorData as FileExecutorData;
						
			if(!string.IsNullOrEmpty(data.FileName))
				fileName = data.FileName;

			writeRaw = data.WriteRaw;
			cacheFile = data.CacheFile;
		}

		private string GetFileContent(IBriteZaContext context)
		{
			string filePath;
			string content = "";

			if (fileName.IndexOf('{') >= 0)
			{
				filePath = MS.Services.Helper.ParseParameters(context, fileName);

				bool inFolder;

				try
				{
					// Any failure while resolving either path is reported as an invalid path
					// rather than as an outside-folder error.
					inFolder = IsWithinTemplateFolder(fileName, filePath);
				}
				catch (Exception e)
				{
					throw new FileExecutorException(filePath, "Invalid file path.", e);
				}

				if (!inFolder)
					throw new FileExecutorException(filePath, "File is outside the configured folder.", null);
			}
			else
				filePath = fileName;

			if (!File.Exists(filePath))
				throw new FileExecutorException(filePath, "File does not exist.", null);

			try
			{
				if (cacheFile)
				{
					ICacheManager cache = CacheFactory.GetCacheManager(context.CacheName);
					// The key includes the service, atom and resolved path, so the same file used
					// by two atoms is cached twice.
					string key = string.Format("FileExecutor:{0}.{1}.{2}", CurrentService, CurrentAtom, filePath);

					// Checks whether the cache has an item.
					// Use the cached value.
					if(cache.Contains(key) && cache[key] != null)
						content = cache[key] as string;

					// If not, added the file content to the cache.
					else
					{
						using (StreamReader reader = new StreamReader(filePath))
							content = reader.ReadToEnd();

						// The FileDependency expires the entry when the file on disk changes.
						cache.Add(key, content, CacheItemPriority.Normal, null, new FileDependency(filePath));

						return content;
					}
				}
				else
				{
					using(StreamReader stream = new StreamReader(filePath))
						content = stream.ReadToEnd();
				}
			}
			catch (Exception e)
			{
				// Read and cache failures are wrapped together with the path that was being read.
				throw new FileExecutorException(filePath, "Processing file.", e);
			}
			
			return content;
		}

		/// <summary>
		/// Takes the template text before its first brace, cuts it back to the last separator, and
		/// requires the resolved path to start with that folder, ignoring case. For data/{name}.txt
		/// the base is the full form of data/, so a resolved data/../secret.txt fails. A template
		/// that starts with a brace uses the current directory.
		/// </summary>
		private static bool IsWithinTemplateFolder(string template, string path)
		{
			string prefix = template.Substring(0, template.IndexOf('{'));
			int sep = prefix.LastIndexOfAny(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
			string baseDir = Path.GetFullPath(sep >= 0 ? prefix.Substring(0, sep + 1) : ".");

			// The trailing separator stops a sibling folder such as data2 from matching a base of
			// data.
			if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
				baseDir += Path.DirectorySeparatorChar;

			return Path.GetFullPath(path).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
		}

		public override void Execute(AtomData atom, IBriteZaContext context, IGenerator generator)
		{
			string content = GetFileContent(context);

			if(writeRaw)
			{
				generator.WriteRaw(content);
				return;
			}

			// Non-raw output is a table named Table with one Text column and one row holding the
			// whole file.
			DataSet dataSet = new DataSet();
			DataTable table = dataSet.Tables.Add("Table");
			table.Columns.Add("Text");
			
			DataRow row = table.NewRow();
			row["Text"] = content;
			
			table.Rows.Add(row);
		
			generator.WriteHeader(true);

			// Errors while writing the detail or the parameters are written as an exception inside
			// the output, and the footer is written either way.
			try
			{
				generator.WriteDetail(dataSet);
				generator.WriteParameters();
			}
			catch(Exception e)
			{
				generator.WriteException(e);
			}
			finally
			{
				generator.WriteFooter(true);
			}
		}
	}
}
