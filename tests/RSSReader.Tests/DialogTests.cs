/*
 * Drives the About, Options, registration and feed-sort dialogs through their own button handlers,
 * and reads private controls by name with Reader.Get. Each test starts after Reader.Reset with a
 * fresh Dialogs. Dialogs records shown messages in Seen as caption and text, and its Handle
 * delegate answers a dialog that the main window opens. The registration tests pass their own
 * company and product names, so the registry key they read lies apart from the main window's.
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
	/// The dialogs that the main window opens, through their own handlers.
	/// </summary>
	public class DialogTests : IDisposable
	{
		private readonly Dialogs m_dialogs;

		public DialogTests()
		{
			Reader.Reset();
			m_dialogs = new Dialogs();
		}

		public void Dispose()
		{
			m_dialogs.Dispose();
		}

		private static Microsoft.Win32.RegistryKey TestRegistration()
		{
			return Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\TestCo\TestProduct\Registration", true);
		}

		[Fact]
		public void OptionsCancelChangesNothing()
		{
			Configuration config = new Configuration();
			config.Deserialize();
			Options dialog = new Options();
			dialog.SetConfig(ref config);
			// Fixes the starting state: a freshly deserialized configuration shows tap mode.
			Assert.True(Reader.Get<RadioButton>(dialog, "optTapMode").Checked);
			Reader.Get<CheckBox>(dialog, "chkPreviewArticle").Checked = true;
			Reader.Get<Button>(dialog, "btnCancel").PerformClick();

			Assert.Equal(DialogResult.Cancel, dialog.DialogResult);
			// The box is checked and the dialog cancelled, yet PreviewArticle must stay false,
			// because only the OK handler writes back.
			Assert.False(config.PreviewArticle);
		}

		[Fact]
		public void SortFeedListSavesTheNewOrderAndCancelKeepsIt()
		{
			Reader.SeedFeeds("A", "http://127.0.0.1/a", "B", "http://127.0.0.1/b", "C", "http://127.0.0.1/c");
			frmMain main = Reader.Start(m_dialogs);
			m_dialogs.Handle = delegate(Form form)
			{
				// Starts from A, B, C with C selected. The first Move Up gives A, C, B and the
				// second gives C, A, B. The third is ignored because C is already at index 0.
				Reader.Get<ListBox>(form, "lstFeeds").SelectedIndex = 2;
				Reader.Get<Button>(form, "btnMoveUp").PerformClick();
				Reader.Get<Button>(form, "btnMoveUp").PerformClick();
				Reader.Get<Button>(form, "btnMoveUp").PerformClick();
				Reader.Get<Button>(form, "btnOK").PerformClick();
			};
			Reader.Get<MenuItem>(main, "mnuFeedsSortFeedList").PerformClick();

			Assert.Equal(new object[] { "C", "A", "B" }, new System.Collections.ArrayList(Reader.Get<ComboBox>(main, "cboFeeds").Items).ToArray());
			string saved = File.ReadAllText(Reader.Root + "FeedDefs.xml");
			Assert.True(saved.IndexOf("<Name>C</Name>") < saved.IndexOf("<Name>A</Name>"));

			FeedDefs defs = Reader.Get<FeedDefs>(main, "m_fdFeedDefs");
			// A second dialog opens on the saved order. Move Down shifts C to index 1 in the list
			// box only, and after Cancel m_feedDefs must be the same object with C still first.
			SortFeedList dialog = new SortFeedList(defs);
			Reader.Get<Button>(dialog, "btnMoveDown").PerformClick();
			Reader.Get<Button>(dialog, "btnCancel").PerformClick();
			Assert.Same(defs, dialog.m_feedDefs);
			Assert.Equal("C", defs.feed[0].ToString());
		}

		[Fact]
		public void AboutShowsTheTrialDaysLeftOrThatItEnded()
		{
			About about = new About();
			about.SetKeys("TestCo", "TestProduct", "TRIAL", "TEST-KEY", 15);
			Assert.Equal("TestProduct version 1.0", Reader.Get<Label>(about, "lblProduct").Text);
			Assert.Contains("15 days remaining", Reader.Get<Label>(about, "lblRegistration").Text);

			// Moving the stored trial start 16 days back makes the 15-day trial run out, so a new
			// About must report expiry.
			TestRegistration().SetValue("TrialStartDate", DateTime.Now.AddDays(-16).ToFileTime().ToString());
			about = new About();
			about.SetKeys("TestCo", "TestProduct", "TRIAL", "TEST-KEY", 15);
			Assert.Contains("expired", Reader.Get<Label>(about, "lblRegistration").Text);
		}

		[Fact]
		public void RegistrationRefusesAWrongCodeAndStoresARightOne()
		{
			RegistrationForm dialog = new RegistrationForm();
			dialog.m_strCompanyName = "TestCo";
			dialog.m_strProductName = "TestProduct";
			dialog.m_strTrialKey = "TRIAL";
			dialog.m_strRegistrationKey = "TEST-KEY";
			dialog.m_iTrialPeriodDays = 15;
			dialog.Show();
			Reader.Get<TextBox>(dialog, "txtCode").Text = "WRONG";
			Reader.Get<Button>(dialog, "btnOK").PerformClick();

			Assert.Equal(new string[] { "Registration: The registration code is not valid." }, m_dialogs.Seen.ToArray());
			Assert.True(dialog.Visible);
			// After the refused code, the stored code still holds the trial key.
			Assert.Equal("TRIAL", TestRegistration().GetValue("RegistrationCode"));

			Reader.Get<TextBox>(dialog, "txtCode").Text = "TEST-KEY";
			Reader.Get<Button>(dialog, "btnOK").PerformClick();
			Assert.Equal(DialogResult.OK, dialog.DialogResult);
			Assert.Equal("TEST-KEY", TestRegistration().GetValue("RegistrationCode"));
			About about = new About();
			about.SetKeys("TestCo", "TestProduct", "TRIAL", "TEST-KEY", 15);
			Assert.Equal("Registered", Reader.Get<Label>(about, "lblRegistration").Text);
		}
	}
}
