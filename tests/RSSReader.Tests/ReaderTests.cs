/*
 * Exercises the main window through its menu items, handlers and private fields. Feeds are seeded
 * on disk, cached feed files are written directly, and a local FeedServer serves downloads.
 * Dialogs handles what the window shows: Handle answers an opened dialog, Answer sets a reply, and
 * Seen records each message as caption and text. Opener records what the reader hands to the
 * shell. StartWithFeed writes one cached feed before starting, so the tests of lists, filters and
 * options have articles without a download.
 */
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
			// With no feeds seeded, the combo is empty and the only message is the trial notice
			// with 15 days left.
			Assert.Empty(Reader.Get<ComboBox>(main, "cboFeeds").Items);
			Assert.Single(m_dialogs.Seen);
			Assert.Contains("15 days remaining", m_dialogs.Seen[0]);
			// Starting also creates the Filter subkey under the reader's settings key, before any
			// filter is chosen.
			Assert.NotNull(Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\SolroDex\RSSToGo\Filter"));
			main.Close();

			File.WriteAllText(Reader.Cache + "http___127.0.0.1_first.xml", Reader.Rss("Older", Reader.Date(TimeSpan.FromDays(2)), "Newer", Reader.Date(TimeSpan.FromHours(1))));
			Reader.SeedFeeds("First", "http://127.0.0.1/first", "Second", "http://127.0.0.1/second");
			FeedDefs saved = new FeedDefs();
			saved.Deserialize(Reader.Root + "FeedDefs.xml");
			Assert.Equal(2, saved.feed.Count);
			main = Reader.Start(m_dialogs);
			ComboBox feeds = Reader.Get<ComboBox>(main, "cboFeeds");
			Assert.Equal(new object[] { "First", "Second" }, new System.Collections.ArrayList(feeds.Items).ToArray());
			Assert.Equal(0, feeds.SelectedIndex);
			// Articles are listed newest first: "Newer", one hour old, comes before "Older", two
			// days old, though the file holds them the other way round.
			Assert.Equal(new string[] { "Newer", "Older" }, Reader.ListedTitles(main));
			// The status box must lie wholly inside the client area.
			Assert.True(Reader.Get<TextBox>(main, "txtStatus").Bottom <= main.ClientSize.Height);
		}

		/// <summary>
		/// Seeds one cached feed with the given items and opens the main window on it.
		/// </summary>
		private frmMain StartWithFeed(params string[] titleAndDate)
		{
			// The cache folder may not exist before the first start, so it is made here before the
			// feed file is written into it.
			Directory.CreateDirectory(Reader.Cache);
			File.WriteAllText(Reader.Cache + "http___127.0.0.1_first.xml", Reader.Rss(titleAndDate));
			Reader.SeedFeeds("First", "http://127.0.0.1/first");
			return Reader.Start(m_dialogs);
		}

		[Fact]
		public void AddFeedSavesListsSelectsAndDownloadsIt()
		{
			// The server answers with this RSS body; tests can replace its Content later.
			using(FeedServer server = new FeedServer(Reader.Rss("Served", Reader.Date(TimeSpan.FromHours(2)))))
			{
				frmMain main = Reader.Start(m_dialogs);
				string caption = null;
				m_dialogs.Handle = delegate(Form form)
				{
					caption = Reader.Get<Label>(form, "lblCaption").Text;
					Reader.Get<TextBox>(form, "txtFeedName").Text = "Served Feed";
					Reader.Get<TextBox>(form, "txtFeedURL").Text = server.Url + "feed.xml";
					Reader.Get<Button>(form, "btnOK").PerformClick();
				};
				// Adding a feed that has no cache brings the download question, and the listed
				// "Served" title shows that the download took place after it.
				Reader.Get<MenuItem>(main, "mnuAddFeed").PerformClick();

				Assert.Equal("Add a Feed", caption);
				Assert.Contains("<Name>Served Feed</Name>", File.ReadAllText(Reader.Root + "FeedDefs.xml"));
				Assert.Equal("Served Feed", Reader.Get<ComboBox>(main, "cboFeeds").SelectedItem);
				Assert.Contains("Feed not cached: This feed is not cached.  Would you like to download it now?", m_dialogs.Seen);
				Assert.Equal(new string[] { "Served" }, Reader.ListedTitles(main));
			}
		}

		[Fact]
		public void FeedDialogRefusesEmptyFieldsAndKeepsWhatWasTyped()
		{
			FeedProperties dialog = new FeedProperties();
			dialog.Show();
			TextBox name = Reader.Get<TextBox>(dialog, "txtFeedName");
			TextBox url = Reader.Get<TextBox>(dialog, "txtFeedURL");
			url.Text = "http://127.0.0.1/typed";
			Reader.Get<Button>(dialog, "btnOK").PerformClick();
			// OnActivated is raised by hand after the refused OK, to check that reactivating the
			// dialog does not clear the URL that was typed.
			Reader.Call(dialog, "OnActivated", EventArgs.Empty);

			// The message has an empty caption, so Seen holds it as ": text".
			Assert.Equal(new string[] { ": 'Feed Name' is required." }, m_dialogs.Seen.ToArray());
			Assert.Equal("http://127.0.0.1/typed", url.Text);
			Assert.Equal(DialogResult.Cancel, dialog.DialogResult);

			name.Text = "Typed";
			url.Text = " ";
			Reader.Get<Button>(dialog, "btnOK").PerformClick();
			Assert.Equal(": 'Feed URL' is required.", m_dialogs.Seen[1]);
			// After two refusals m_strFeedName is still null, and a URL of a single space was
			// refused like an empty one.
			Assert.Null(dialog.m_strFeedName);
		}

		[Fact]
		public void EditFeedFromTheContextMenuSavesTheChange()
		{
			frmMain main = StartWithFeed("Item", Reader.Date(TimeSpan.FromHours(1)));
			string caption = null;
			string shownName = null;
			m_dialogs.Handle = delegate(Form form)
			{
				caption = Reader.Get<Label>(form, "lblCaption").Text;
				shownName = Reader.Get<TextBox>(form, "txtFeedName").Text;
				Reader.Get<TextBox>(form, "txtFeedName").Text = "Renamed";
				Reader.Get<Button>(form, "btnOK").PerformClick();
			};
			Reader.Get<MenuItem>(main, "mnuContextFeedEdit").PerformClick();

			Assert.Equal("Edit Feed", caption);
			Assert.Equal("First", shownName);
			// The saved XML keeps the old URL next to the new name, so editing renames the feed
			// without changing where it is fetched.
			Assert.Contains("<Name>Renamed</Name><URL>http://127.0.0.1/first</URL>", File.ReadAllText(Reader.Root + "FeedDefs.xml"));
			Assert.Equal("Renamed", Reader.Get<ComboBox>(main, "cboFeeds").SelectedItem);
		}

		[Fact]
		public void DeleteFeedAfterConfirmation()
		{
			frmMain main = StartWithFeed("Item", Reader.Date(TimeSpan.FromHours(1)));
			Reader.Get<MenuItem>(main, "mnuDeleteFeed").PerformClick();

			// No Answer is set, yet the delete goes ahead after the confirmation: the feed is gone
			// from the file and from the combo.
			Assert.Contains("Confirm Delete: Are you sure you want to delete 'First' from your subscriptions?", m_dialogs.Seen);
			Assert.DoesNotContain("First", File.ReadAllText(Reader.Root + "FeedDefs.xml"));
			Assert.Empty(Reader.Get<ComboBox>(main, "cboFeeds").Items);
		}

		[Fact]
		public void UpdateFetchesIntoCacheAndAFailedDownloadIsReported()
		{
			using(FeedServer server = new FeedServer(Reader.Rss("Stale", Reader.Date(TimeSpan.FromHours(5)))))
			{
				Reader.SeedFeeds("Served", server.Url + "feed.xml", "Broken", server.Url + "missing");
				frmMain main = Reader.Start(m_dialogs);
				Assert.Equal(new string[] { "Stale" }, Reader.ListedTitles(main));

				// After Content is swapped, updating the selected feed lists the new items newest
				// first and rewrites the cache file whose name includes the port.
				server.Content = Reader.Rss("Older", Reader.Date(TimeSpan.FromHours(3)), "Fresh", Reader.Date(TimeSpan.FromHours(1)));
				Reader.Get<MenuItem>(main, "mnuUpdateSelectedFeed").PerformClick();
				Assert.Equal(new string[] { "Fresh", "Older" }, Reader.ListedTitles(main));
				Assert.Contains("Fresh", File.ReadAllText(Reader.Cache + "http___127.0.0.1_" + new Uri(server.Url).Port + "_feed.xml.xml"));
				// A new FeedDef with another name but the same URL also gives "Fresh" as its first
				// item.
				Assert.Equal("Fresh", new FeedDef("Made", server.Url + "feed.xml").Feed.Items[0].Title);

				// The feed is served with every newline removed, to check that a one-line document
				// still loads.
				server.Content = Reader.Rss("One line", Reader.Date(TimeSpan.FromHours(1))).Replace("\n", "");
				Reader.Get<MenuItem>(main, "mnuUpdateSelectedFeed").PerformClick();
				Assert.Equal(new string[] { "One line" }, Reader.ListedTitles(main));

				Reader.Get<MenuItem>(main, "mnuUpdateAllFeeds").PerformClick();
				// Updating all feeds reaches 'Broken', and the last message must be the download
				// error that names it.
				Assert.StartsWith("Feed Download Error: The following error occurred downloading the feed 'Broken':", m_dialogs.Seen[m_dialogs.Seen.Count - 1]);
			}
		}

		[Fact]
		public void DateFilterKeepsNewerArticlesAndIsSaved()
		{
			// The items are 2 hours, 3 days, 20 days and 60 days old, so This Week keeps the first
			// two and This Month keeps the first three.
			frmMain main = StartWithFeed("Hours", Reader.Date(TimeSpan.FromHours(2)), "Days", Reader.Date(TimeSpan.FromDays(3)), "Weeks", Reader.Date(TimeSpan.FromDays(20)), "Months", Reader.Date(TimeSpan.FromDays(60)));
			Assert.Equal(4, Reader.ListedTitles(main).Length);

			Reader.Get<MenuItem>(main, "mnuFilterThisWeek").PerformClick();
			Assert.Equal(new string[] { "Hours", "Days" }, Reader.ListedTitles(main));
			Reader.Get<MenuItem>(main, "mnuFilterThisMonth").PerformClick();
			Assert.Equal(new string[] { "Hours", "Days", "Weeks" }, Reader.ListedTitles(main));
			// The check marks are read after mnuFilter_Popup runs, the handler that sets them for
			// the menu.
			Reader.Call(main, "mnuFilter_Popup", null, EventArgs.Empty);
			Assert.True(Reader.Get<MenuItem>(main, "mnuFilterThisMonth").Checked);
			Assert.False(Reader.Get<MenuItem>(main, "mnuFilterAllDates").Checked);

			// Reopening must keep the month filter, so 3 of the 4 articles are listed.
			main.Close();
			main = Reader.Start(m_dialogs);
			Assert.Equal(3, Reader.ListedTitles(main).Length);
		}

		[Fact]
		public void TapOpensTheArticleAsAPageInTheBrowser()
		{
			Opener.Clear();
			// The second item has an empty title, and the list shows the feed's name, "First", in
			// its place.
			frmMain main = StartWithFeed("Story", Reader.Date(TimeSpan.FromHours(1)), "", Reader.Date(TimeSpan.FromHours(2)));
			Assert.Equal(new string[] { "Story", "First" }, Reader.ListedTitles(main));
			// In the default tap mode, selecting a row is enough to open the article.
			Reader.Get<ListView>(main, "lstvwArticles").Items[0].Selected = true;

			string opened = Opener.Opened(m_dialogs);
			// The page is written in the Cache folder as Article_ plus a number, with scripts
			// blocked in its head and the title linked to the item's link.
			Assert.Matches("/Cache/Article_[0-9]+\\.html$", opened);
			Assert.Contains("<a href=\"http://127.0.0.1/0\">Story</a></p><b>Body of Story</b>", File.ReadAllText(opened));
			Assert.Contains("<HEAD><META http-equiv=\"Content-Security-Policy\" content=\"script-src 'none'", File.ReadAllText(opened));

			Opener.Clear();
			Reader.Get<MenuItem>(main, "mnuctxArticleOpen").PerformClick();
			// Opening again from the context menu gives a new file name, yet only one Article_
			// page is left in the cache, so the earlier page is removed.
			Assert.NotEqual(opened, Opener.Opened(m_dialogs));
			Assert.Single(Directory.GetFiles(Reader.Cache, "Article_*.html"));
		}

		[Fact]
		public void OptionsApplyAtOnceAndPreviewShowsTheDescription()
		{
			frmMain main = StartWithFeed("Story", Reader.Date(TimeSpan.FromHours(1)), "Other", Reader.Date(TimeSpan.FromHours(2)));
			TextBox preview = Reader.Get<OpenNETCF.Windows.Forms.TextBoxEx>(main, "txtTooltip");
			Assert.False(preview.Visible);
			m_dialogs.Handle = delegate(Form form)
			{
				Reader.Get<CheckBox>(form, "chkPreviewArticle").Checked = true;
				Reader.Get<RadioButton>(form, "optNavigationMode").Checked = true;
				Reader.Get<Button>(form, "btnOK").PerformClick();
			};
			Reader.Get<MenuItem>(main, "mnuFeedsOptions").PerformClick();

			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\SolroDex\RSSToGo");
			// Both settings are stored as 1 in the registry as soon as OK is pressed, and the
			// preview box appears without a restart.
			Assert.Equal(1, key.GetValue("PreviewArticle"));
			Assert.Equal(1, key.GetValue("ActivationMode"));
			Assert.True(preview.Visible);

			Opener.Clear();
			// In navigation mode, selecting a row only previews: the description is shown and no
			// article page is written.
			Reader.Get<ListView>(main, "lstvwArticles").Items[1].Selected = true;
			Assert.Equal("Body of Other", preview.Text);
			Assert.Empty(Directory.GetFiles(Reader.Cache, "Article_*.html"));
		}

		[Fact]
		public void FeedInformationListsTheChannelAndTheCacheTime()
		{
			frmMain main = StartWithFeed("Item", Reader.Date(TimeSpan.FromHours(1)));
			System.Collections.Generic.List<string> rows = new System.Collections.Generic.List<string>();
			m_dialogs.Handle = delegate(Form form)
			{
				foreach(ListViewItem row in Reader.Get<ListView>(form, "lvwProperties").Items)
				{
					rows.Add(row.Text + "=" + row.SubItems[1].Text);
				}
				form.Close();
			};
			Reader.Get<MenuItem>(main, "mnuContextFeedInformation").PerformClick();

			// Rows are name=value pairs, with the channel title first and the cache file's last
			// write time last.
			Assert.Equal("Title=Test Channel", rows[0]);
			Assert.Contains("Language=en", rows);
			Assert.Equal("Last Updated=" + File.GetLastWriteTime(Reader.Cache + "http___127.0.0.1_first.xml"), rows[rows.Count - 1]);
		}

		[Fact]
		public void TrialWarnsEvery48HoursAndRefusesOnceEnded()
		{
			frmMain main = StartWithFeed("Item", Reader.Date(TimeSpan.FromHours(1)));
			bool dialogOpened = false;
			m_dialogs.Handle = delegate(Form form) { dialogOpened = true; form.Close(); };
			Reader.Get<MenuItem>(main, "mnuFeedInformation").PerformClick();
			// The only message is still the one given at start, so a second action within 48 hours
			// adds no warning.
			Assert.Single(m_dialogs.Seen);

			// Moving the last warning 49 hours back, past the 48-hour gap, makes the next action
			// warn again.
			Reader.Set(main, "m_dtLastRegisterWarning", DateTime.Now.AddHours(-49));
			Reader.Get<MenuItem>(main, "mnuFeedInformation").PerformClick();
			Assert.Equal(2, m_dialogs.Seen.Count);
			Assert.StartsWith("Trial Period: ", m_dialogs.Seen[1]);

			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\SolroDex\RSSToGo\Registration", true);
			// A trial started 20 days ago has ended. With the answer No, Add Feed shows the expiry
			// question and opens no dialog.
			key.SetValue("TrialStartDate", DateTime.Now.AddDays(-20).ToFileTime().ToString());
			Reader.Set(main, "m_dtLastRegisterWarning", DateTime.Now.AddHours(-49));
			dialogOpened = false;
			m_dialogs.Answer = "No";
			Reader.Get<MenuItem>(main, "mnuAddFeed").PerformClick();
			Assert.Equal("Trial Expired: Your trial period has expired.  Would you like to register now?", m_dialogs.Seen[2]);
			Assert.False(dialogOpened);
		}

		[Fact]
		public void ColumnWidthsAreKeptAcrossExit()
		{
			frmMain main = Reader.Start(m_dialogs);
			// The width is set and then the program exits, and the next start must restore 123, so
			// exiting saves the column widths.
			Reader.Get<ListView>(main, "lstvwArticles").Columns[0].Width = 123;
			Reader.Get<MenuItem>(main, "mnuExit").PerformClick();
			Assert.True(main.IsDisposed || !main.Visible);

			main = Reader.Start(m_dialogs);
			Assert.Equal(123, Reader.Get<ListView>(main, "lstvwArticles").Columns[0].Width);
		}

		[Fact]
		public void HelpOpensThePageBesideTheProgram()
		{
			Opener.Clear();
			frmMain main = Reader.Start(m_dialogs);
			Reader.Get<MenuItem>(main, "mnuHelpHelp").PerformClick();

			// The help page's \Windows\ path is mapped to the folder beside the program, and the
			// help file must be there.
			Assert.Equal(Reader.Root + "RSSToGo.htm", Opener.Opened(m_dialogs));
			Assert.Contains("RSSToGo Help", File.ReadAllText(Reader.Root + "RSSToGo.htm"));
		}

		[Fact]
		public void FeedDialogCutCopyPasteAndSelectAll()
		{
			FeedProperties dialog = new FeedProperties();
			dialog.Show();
			TextBox name = Reader.Get<TextBox>(dialog, "txtFeedName");
			name.Text = "Clip";
			name.Focus();
			// DoEvents lets the focus change take effect before the menu actions run, since they
			// work on the focused box.
			Application.DoEvents();
			Assert.True(name.Focused);

			Reader.Get<MenuItem>(dialog, "mnuctxTextSelectAll").PerformClick();
			Assert.Equal("Clip", name.SelectedText);
			Reader.Get<MenuItem>(dialog, "mnuctxTextCut").PerformClick();
			Assert.Equal("", name.Text);
			Assert.Equal("Clip", Clipboard.GetText());
			Reader.Call(dialog, "mnuctxTextActions_Popup", null, EventArgs.Empty);
			Assert.True(Reader.Get<MenuItem>(dialog, "mnuctxTextPaste").Enabled);
			// The cut left the box empty, so two pastes give "ClipClip".
			Reader.Get<MenuItem>(dialog, "mnuctxTextPaste").PerformClick();
			Reader.Get<MenuItem>(dialog, "mnuctxTextPaste").PerformClick();
			Assert.Equal("ClipClip", name.Text);

			// With the clipboard emptied, the popup handler must disable Paste.
			Clipboard.Clear();
			Reader.Call(dialog, "mnuctxTextActions_Popup", null, EventArgs.Empty);
			Assert.False(Reader.Get<MenuItem>(dialog, "mnuctxTextPaste").Enabled);
		}
	}
}
