using System;
using System.Collections;

namespace DalbeMex.RSS
{
	/// <summary>
	/// Collection of RSS feeds.
	/// </summary>
	public class RssFeeds : System.Collections.CollectionBase
	{
		public RssFeeds()
		{}

		//-------------------------------------------------------------------------
		// This is the initial load of the RSS feeds, it populates each rssItems
		// with the required data
		//-------------------------------------------------------------------------
		public void LoadFeeds()
		{
			for(int i = 0; i < Count; i++)
			{
				RssFeed feed = getItem(i);
				List[i] = LoadFeedFromFile(RSSFeedStore.GetRootLocation() + feed.Key + ".xml", feed.FeedName, feed.URL, feed.Key);
			}
		} 

		/// <summary>
		/// Builds a feed object and fills it from the given file, tagging it with its name, URL and
		/// key.
		/// </summary>
		public static RssFeed LoadFeedFromFile(string Filename,string FeedName, string URL, string Key)
		{
			RssFeed feed = new RssFeed();
			feed.FeedName = FeedName;
			feed.URL = URL;
			feed.Key = Key;

			feed.LoadFromFile(Filename);

			return feed;
		}

		public RssFeed this[int item]
		{
			get { 
					return  getItem(item); 
				}
		}

		public void Add(RssFeed rssFeed)
		{
			List.Add(rssFeed);
		}

		/// <summary>
		/// Returns false instead of throwing for an index out of range, including on an empty
		/// collection.
		/// </summary>
		public bool Remove(int index)
		{
			// Check to see if there is a feed at the supplied index.
			if (index > Count - 1 || index < 0)
				return false;

			// Remove the feed at the specified index.
			List.RemoveAt(index);
			return true;
		}

		// Return a feed given a specific index.
		private RssFeed getItem(int Index)
		{
			// Throws if the index is out of range.
			return (RssFeed)List[Index];
		}
	}
}
