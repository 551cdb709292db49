using System;
using System.IO;
using DalbeMex.RSS;
using Xunit;

namespace RSSReader.Tests
{
	/// <summary>
	/// The RSS library's public calls.
	/// </summary>
	public class RssLibraryTests
	{
		/// <summary>
		/// Overwrites any earlier file of the same name in the system temp folder and returns its
		/// full path.
		/// </summary>
		private static string Write(string name, string content)
		{
			string path = Path.Combine(Path.GetTempPath(), name);
			File.WriteAllText(path, content);
			return path;
		}

		[Fact]
		public void ReadsRss2ChannelAndItemsNewestFirst()
		{
			string path = Write("rss2.xml", Reader.Rss("Old", "Sat, 3 Jan 2004 14:15:00 GMT", "New", "Mon, 05 Jan 2004 9:00:00 EST", "Undated", "someday"));

			// The second argument becomes FeedName, as the assertions below show.
			RssFeed feed = RssFeeds.LoadFeedFromFile(path, "Name", "http://127.0.0.1/", "Key");

			Assert.Equal("Test Channel", feed.Title);
			Assert.Equal("en", feed.Language);
			Assert.Equal("Name", feed.FeedName);
			Assert.Equal(3, feed.Items.Count);
			// Only indices 1 and 2 are checked: New (5 Jan, EST) sorts before Old (3 Jan, GMT);
			// where the unparseable "someday" item lands is not asserted.
			Assert.Equal("New", feed.Items[1].Title);
			Assert.Equal("Old", feed.Items[2].Title);
			// The GMT time is expected as written, 14:15, with no shift to local time.
			Assert.Equal(new DateTime(2004, 1, 3, 14, 15, 0), feed.Items[2].dtPubdate);
			// The escaped entities in the feed come back as real markup.
			Assert.Equal("<b>Body of Old</b>", feed.Items[2].Description);
		}

		[Fact]
		public void ReadsRdfChannelAndItems()
		{
			// RSS 1.0 in the default namespace, with Dublin Core elements for language, date and
			// author; items sit beside the channel, not inside it.
			string path = Write("rdf.xml", "<?xml version=\"1.0\"?>\n<rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\" xmlns=\"http://purl.org/rss/1.0/\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\">"
				+ "<channel><title>RDF Channel</title><dc:language>fr</dc:language><dc:date>2004-01-03T14:15:00+00:00</dc:date></channel>"
				+ "<item><title>First</title><link>http://127.0.0.1/1</link><dc:date>2004-01-03T14:15:00+00:00</dc:date><dc:creator>Ann</dc:creator></item>"
				+ "<item><title>Second</title><dc:date>2004-01-04T14:15:00+00:00</dc:date></item></rdf:RDF>");

			RssFeed feed = new RssFeed();
			feed.LoadFromFile(path);

			Assert.True(feed.RdfMode);
			Assert.Equal("RDF Channel", feed.Title);
			Assert.Equal("fr", feed.Language);
			Assert.Equal(2, feed.Items.Count);
			// Second (4 Jan) comes before First (3 Jan), so dc:date also drives the order.
			Assert.Equal("Second", feed.Items[0].Title);
			Assert.Equal("Ann", feed.Items[1].Author);
		}

		[Fact]
		public void FileWithoutRssRootOrChannelIsAnError()
		{
			RssFeed noChannel = new RssFeed();
			// The load throws a plain Exception and also stores its message in ErrorMessage.
			Exception e = Assert.Throws<Exception>(delegate { noChannel.LoadFromFile(Write("nochannel.xml", "<rss version=\"2.0\"><item/></rss>")); });
			Assert.Equal("Unable to find rss <channel> node", e.Message);
			Assert.Equal(e.Message, noChannel.ErrorMessage);

			RssFeed noRoot = new RssFeed();
			e = Assert.Throws<Exception>(delegate { noRoot.LoadFromFile(Write("noroot.xml", "<feed><channel/></feed>")); });
			Assert.Equal("Unable to find root <rss> node", e.Message);

			string broken = Write("broken.xml", "<rss><channel>");
			// Malformed XML surfaces as the parser's own XmlException.
			Assert.Throws<System.Xml.XmlException>(delegate { new RssFeed().LoadFromFile(broken); });
			Write("broken.xml", Reader.Rss());
		}

		[Fact]
		public void FeedStoreWritesReadsAndDeletesByKey()
		{
			// Both '.' and '\\' become '_'.
			string key = RSSFeedStore.CreateKey("store.test\\feed");
			Assert.Equal("store_test_feed", key);
			string file = RSSFeedStore.GetRootLocation() + key + ".xml";
			// Removes any file left by an earlier run, so the first write below meets a missing
			// file.
			File.Delete(file.Replace('\\', '/'));

			// With false, a missing file is an error; true creates it.
			Assert.Throws<FileNotFoundException>(delegate { RSSFeedStore.SetRSSData(key, "<rss/>", false); });
			RSSFeedStore.SetRSSData(key, "<rss>long</rss>", true);
			// Rewriting with shorter text must leave only that text, as the next assertion checks.
			RSSFeedStore.SetRSSData(key, "<rss/>", false);
			Assert.Equal("file://" + file, RSSFeedStore.GetRSSData(key));
			Assert.Equal("<rss/>", File.ReadAllText(file));

			RSSFeedStore.DeleteRSSData(key);
			Assert.False(File.Exists(file));
			foreach(string bad in new string[] { null, "", "a.b", "a\\b" })
			{
				Assert.Throws<ArgumentException>(delegate { RSSFeedStore.ValidateKey(bad); });
			}
			// The key is validated before anything is written.
			Assert.Throws<ArgumentException>(delegate { RSSFeedStore.SetRSSData("a.b", "<rss/>", true); });
		}

		[Fact]
		public void LoadFeedsFillsEachFeedFromItsStoredDocument()
		{
			RssFeeds feeds = new RssFeeds();
			foreach(string key in new string[] { "load_one", "load_two" })
			{
				RSSFeedStore.SetRSSData(key, Reader.Rss("Item of " + key, "Sat, 3 Jan 2004 14:15:00 GMT"), true);
				RssFeed feed = new RssFeed();
				feed.Key = key;
				feed.FeedName = "Name " + key;
				feeds.Add(feed);
			}
			// Each feed is filled from the document stored under its Key, keeping its own
			// FeedName.
			feeds.LoadFeeds();

			Assert.Equal("Item of load_one", feeds[0].Items[0].Title);
			Assert.Equal("Item of load_two", feeds[1].Items[0].Title);
			Assert.Equal("Name load_two", feeds[1].FeedName);
			Assert.True(feeds.Remove(1));
			Assert.False(feeds.Remove(1));
			// Remove reports false for any index outside the list, negative ones included.
			Assert.False(feeds.Remove(-1));
		}

		[Fact]
		public void FeedAsHtmlAndSummaryLeaveTheItemsAlone()
		{
			string longText = new string('x', 250);
			RssFeed feed = RssFeeds.LoadFeedFromFile(Write("html.xml", Reader.Rss("One", "Sat, 3 Jan 2004 14:15:00 GMT", "Two", "Sun, 4 Jan 2004 14:15:00 GMT")), "N", "U", "K");
			feed.Items[1].Description = "<p>" + longText + "</p>";

			// Items are listed newest first, and each description is HTML-escaped rather than
			// rendered.
			Assert.Equal("<ul><p><b><a href=\"http://127.0.0.1/2\">Two</a></b><br/><table width=90% align=right><tr><td>&lt;b&gt;Body of Two&lt;/b&gt;</td></tr></table></p><br/>"
				+ "<p><b><a href=\"http://127.0.0.1/0\">One</a></b><br/><table width=90% align=right><tr><td>&lt;p&gt;" + longText + "&lt;/p&gt;</td></tr></table></p><br/></ul>", feed.GetFeedAsHTML());
			string summary = feed.GetFeedSummaryAsHTML();
			Assert.Contains(">Body of Two...</a>", summary);
			// The summary strips tags and cuts text at 200 characters, adding "...": the 250 x's
			// become 200.
			Assert.Contains(">" + longText.Substring(0, 200) + "...</a>", summary);
			Assert.Equal("<p>" + longText + "</p>", feed.Items[1].Description);
			Assert.Equal(summary, feed.GetFeedSummaryAsHTML());
			Assert.Equal("<a href=\"http://127.0.0.1/\">Test Channel</a><br/>About tests<br/><br/><ul><li><a href=\"http://127.0.0.1/0\">One</a><br/>&lt;p&gt;" + longText + "&lt;/p&gt;</li></ul>", feed.GetArticleAsHTML(1));
			// %Name% placeholders in the template are replaced with the named feed properties.
			Assert.Equal("[Test Channel|en]", feed.GetHtmlContents(feed, "[%Title%|%Language%]", "", "", 0));

			feed.Items[0].Description = null;
			// A null description gives an empty summary followed by "...".
			Assert.Contains(">...</a>", feed.GetFeedSummaryAsHTML());
		}

		[Fact]
		public void RemoveTagsKeepsTheTextBetweenTags()
		{
			Assert.Equal("a bold move", RssFeed.RemoveTags("a <b>bold</b> move"));
			Assert.Equal("no tags", RssFeed.RemoveTags("no tags"));
			// An unclosed '<' drops everything after it.
			Assert.Equal("cut ", RssFeed.RemoveTags("cut <unclosed"));
			Assert.Equal("x ", RssFeed.RemoveTags("x <"));
		}

		[Fact]
		public void ItemsAreKeptNewestFirstAndRemoveRefusesOutOfRange()
		{
			RssItems items = new RssItems();
			// Items are added out of date order, so the order checked below comes from Add.
			foreach(int day in new int[] { 2, 5, 1, 3 })
			{
				RssItem item = new RssItem();
				item.Title = day.ToString();
				item.dtPubdate = new DateTime(2004, 1, day);
				items.Add(item);
			}
			RssItem undated = new RssItem();
			undated.Title = "undated";
			items.Add(undated);

			// The undated item, with its default date, sorts last.
			Assert.Equal("5 3 2 1 undated", items[0].Title + " " + items[1].Title + " " + items[2].Title + " " + items[3].Title + " " + items[4].Title);
			// Five items occupy indices 0 to 4, so index 5 is refused.
			Assert.False(items.Remove(5));
			Assert.True(items.Remove(0));
			Assert.Equal("3", items[0].Title);
		}
	}
}
