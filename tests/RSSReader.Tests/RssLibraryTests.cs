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

			RssFeed feed = RssFeeds.LoadFeedFromFile(path, "Name", "http://127.0.0.1/", "Key");

			Assert.Equal("Test Channel", feed.Title);
			Assert.Equal("en", feed.Language);
			Assert.Equal("Name", feed.FeedName);
			Assert.Equal(3, feed.Items.Count);
			Assert.Equal("New", feed.Items[1].Title);
			Assert.Equal("Old", feed.Items[2].Title);
			Assert.Equal(new DateTime(2004, 1, 3, 14, 15, 0), feed.Items[2].dtPubdate);
			Assert.Equal("<b>Body of Old</b>", feed.Items[2].Description);
		}

		[Fact]
		public void ReadsRdfChannelAndItems()
		{
			string path = Write("rdf.xml", "<?xml version=\"1.0\"?>\n<rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\" xmlns=\"http://purl.org/rss/1.0/\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\">"
				+ "<channel><title>RDF Channel</title><dc:language>fr</dc:language><dc:date>2004-01-03T14:15:00+00:00</dc:date></channel>"
				+ "<item><title>First</title><link>http://127.0.0.1/1</link><dc:date>2004-01-03T14:15:00+00:00</dc:date><dc:creator>Ann</dc:creator></item>"
				+ "<item><title>Second</title><dc:date>2004-01-04T14:15:00+00:00</dc:date></item></rdf:RDF>");

			RssFeed feed = new RssFeed();
			feed.LoadFromString(path);

			Assert.True(feed.RdfMode);
			Assert.Equal("RDF Channel", feed.Title);
			Assert.Equal("fr", feed.Language);
			Assert.Equal(2, feed.Items.Count);
			Assert.Equal("Second", feed.Items[0].Title);
			Assert.Equal("Ann", feed.Items[1].Author);
		}

		[Fact]
		public void FileWithoutRssRootOrChannelIsAnError()
		{
			RssFeed noChannel = new RssFeed();
			Exception e = Assert.Throws<Exception>(delegate { noChannel.LoadFromString(Write("nochannel.xml", "<rss version=\"2.0\"><item/></rss>")); });
			Assert.Equal("Unable to find rss <channel> node", e.Message);
			Assert.Equal(e.Message, noChannel.ErrorMessage);

			RssFeed noRoot = new RssFeed();
			e = Assert.Throws<Exception>(delegate { noRoot.LoadFromString(Write("noroot.xml", "<feed><channel/></feed>")); });
			Assert.Equal("Unable to find root <rss> node", e.Message);
		}
	}
}
