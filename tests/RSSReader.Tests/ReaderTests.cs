using System;
using System.IO;
using System.Windows.Forms;
using RSSReader.Classes;
using RSSReader.Forms;
using Xunit;

namespace RSSReader.Tests
{
	/// <summary>
	/// The main window's jobs, through frmMain's own handlers and menus.
	/// </summary>
	public class ReaderTests : IDisposable
	{
		private readonly Dialogs m_dialogs;

		public ReaderTests()
		{
			Reader.Reset();
			m_dialogs = new Dialogs();
		}

		public void Dispose()
		{
			m_dialogs.Dispose();
		}

		[Fact]
		public void StartMakesCacheAndFeedDefsAndListsTheFirstFeed()
		{
			frmMain main = Reader.Start(m_dialogs);

			Assert.True(Directory.Exists(Reader.Cache));
			Assert.True(File.Exists(Reader.Root + "FeedDefs.xml"));
			Assert.Empty(Reader.Get<ComboBox>(main, "cboFeeds").Items);
			Assert.Single(m_dialogs.Seen);
			Assert.Contains("15 days remaining", m_dialogs.Seen[0]);
			Assert.NotNull(Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\SolroDex\RSSToGo\Filter"));
			main.Close();

			File.WriteAllText(Reader.Cache + "http___127.0.0.1_first.xml", Reader.Rss("Older", Reader.Date(TimeSpan.FromDays(2)), "Newer", Reader.Date(TimeSpan.FromHours(1))));
			Reader.SeedFeeds("First", "http://127.0.0.1/first", "Second", "http://127.0.0.1/second");
			main = Reader.Start(m_dialogs);
			ComboBox feeds = Reader.Get<ComboBox>(main, "cboFeeds");
			Assert.Equal(new object[] { "First", "Second" }, new System.Collections.ArrayList(feeds.Items).ToArray());
			Assert.Equal(0, feeds.SelectedIndex);
			Assert.Equal(new string[] { "Newer", "Older" }, Reader.ListedTitles(main));
			Assert.True(Reader.Get<TextBox>(main, "txtStatus").Bottom <= main.ClientSize.Height);
		}
	}
}
