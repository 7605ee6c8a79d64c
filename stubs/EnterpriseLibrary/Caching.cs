// Stand-in for Enterprise Library 4.1 Caching: named in-memory caches with the expirations MS.Services uses.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Practices.EnterpriseLibrary.Caching.Expirations;

namespace Microsoft.Practices.EnterpriseLibrary.Caching
{
	public enum CacheItemPriority
	{
		None,
		Low,
		Normal,
		High,
		NotRemovable
	}

	public interface ICacheItemExpiration
	{
		bool HasExpired();
		void Notify();
	}

	public interface ICacheItemRefreshAction
	{
		void Refresh(string removedKey, object expiredValue);
	}

	public interface ICacheManager
	{
		void Add(string key, object value);
		void Add(string key, object value, CacheItemPriority scavengingPriority, ICacheItemRefreshAction refreshAction, params ICacheItemExpiration[] expirations);
		bool Contains(string key);
		object GetData(string key);
		void Remove(string key);
		object this[string key] { get; }
	}

	public static class CacheFactory
	{
		static readonly Dictionary<string, ICacheManager> managers = new Dictionary<string, ICacheManager>();

		/// <summary>
		/// One cache for each name, for the life of the process.
		/// </summary>
		public static ICacheManager GetCacheManager(string cacheManagerName)
		{
			// Any non-empty name gets a new, empty in-memory cache on first use, with no
			// configuration read; Enterprise Library instead builds each cache manager from its
			// entry in the cachingConfiguration section.
			if (string.IsNullOrEmpty(cacheManagerName))
				throw new ArgumentException("A cache manager name is required.", "cacheManagerName");
			lock (managers)
			{
				ICacheManager manager;
				if (!managers.TryGetValue(cacheManagerName, out manager))
					managers.Add(cacheManagerName, manager = new CacheManager());
				return manager;
			}
		}
	}

	public class CacheManager : ICacheManager
	{
		class Entry
		{
			public object Value;
			public ICacheItemExpiration[] Expirations;
			public ICacheItemRefreshAction RefreshAction;
		}

		readonly Dictionary<string, Entry> items = new Dictionary<string, Entry>();

		public void Add(string key, object value)
		{
			Add(key, value, CacheItemPriority.Normal, null);
		}

		public void Add(string key, object value, CacheItemPriority scavengingPriority, ICacheItemRefreshAction refreshAction, params ICacheItemExpiration[] expirations)
		{
			lock (items)
			{
				// The scavenging priority is dropped here and items expire only when looked up;
				// Enterprise Library keeps the priority for scavenging once the cache passes its
				// item limit and also checks expirations on a polling timer.
				items[key] = new Entry { Value = value, RefreshAction = refreshAction, Expirations = expirations ?? new ICacheItemExpiration[0] };
			}
		}

		public bool Contains(string key)
		{
			return Find(key, false) != null;
		}

		public object GetData(string key)
		{
			Entry item = Find(key, true);
			return item == null ? null : item.Value;
		}

		public object this[string key]
		{
			get { return GetData(key); }
		}

		public void Remove(string key)
		{
			lock (items)
			{
				items.Remove(key);
			}
		}

		/// <summary>
		/// An expired item is removed when it is looked up; a read renews sliding expirations.
		/// </summary>
		Entry Find(string key, bool touch)
		{
			Entry item;
			lock (items)
			{
				if (key == null || !items.TryGetValue(key, out item))
					return null;
				foreach (ICacheItemExpiration expiration in item.Expirations)
				{
					if (expiration.HasExpired())
					{
						items.Remove(key);
						if (item.RefreshAction != null)
							item.RefreshAction.Refresh(key, item.Value);
						return null;
					}
				}
				if (touch)
				{
					foreach (ICacheItemExpiration expiration in item.Expirations)
						expiration.Notify();
				}
			}
			return item;
		}
	}
}

namespace Microsoft.Practices.EnterpriseLibrary.Caching.Expirations
{
	public class AbsoluteTime : ICacheItemExpiration
	{
		readonly DateTime expires;

		public AbsoluteTime(TimeSpan timeFromNow)
		{
			expires = DateTime.UtcNow + timeFromNow;
		}

		public bool HasExpired()
		{
			return DateTime.UtcNow >= expires;
		}

		public void Notify()
		{
		}
	}

	public class SlidingTime : ICacheItemExpiration
	{
		readonly TimeSpan slidingExpiration;
		DateTime lastUsed = DateTime.UtcNow;

		public SlidingTime(TimeSpan slidingExpiration)
		{
			this.slidingExpiration = slidingExpiration;
		}

		public bool HasExpired()
		{
			return DateTime.UtcNow >= lastUsed + slidingExpiration;
		}

		public void Notify()
		{
			lastUsed = DateTime.UtcNow;
		}
	}

	public class NeverExpired : ICacheItemExpiration
	{
		public bool HasExpired()
		{
			return false;
		}

		public void Notify()
		{
		}
	}

	/// <summary>
	/// Expires when the file's last write time is no longer the one it had when the item was added.
	/// </summary>
	public class FileDependency : ICacheItemExpiration
	{
		readonly string fileName;
		readonly DateTime lastWrite;

		public FileDependency(string fullFileName)
		{
			fileName = Path.GetFullPath(fullFileName);
			lastWrite = File.GetLastWriteTimeUtc(fileName);
		}

		public bool HasExpired()
		{
			return File.GetLastWriteTimeUtc(fileName) != lastWrite;
		}

		public void Notify()
		{
		}
	}
}
