/*
 * Runs the main window of a mobile RSS reader. The window has a feed drop-down above a list of
 * article headlines, a read-only status line and an optional preview box. On load it checks the
 * trial or registration state and then starts a one-shot timer. That timer's tick reads the
 * configuration, prepares the Cache folder and FeedDefs.xml, restores column widths from the
 * registry and fills the feed list. Picking a feed lists its cached items, filtered by publish
 * date. Picking or activating an article queues it on a second timer, which writes the item to an
 * HTML file and opens it. Adding, editing, deleting and sorting all change m_fdFeedDefs, save it
 * to FeedDefs.xml and reload the combo box, so combo positions always match positions in the feed
 * list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using OpenNETCF.Windows.Forms;
using System.Windows.Forms;
using DalbeMex.RSS;
using OpenNETCF;
using OpenNETCF.Diagnostics;
using RSSReader.Classes;

namespace RSSReader.Forms
{
	/// <summary>
	/// Holds the whole reader state in fields shared by the handlers; combo box indices, list rows
	/// and queued indices are all positions into m_fdFeedDefs.feed or the current article list.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
		// Controls //
		private System.Windows.Forms.ListView lstvwArticles;
		private System.Windows.Forms.ColumnHeader colSubject;
		private System.Windows.Forms.ColumnHeader colDate;
		private System.Windows.Forms.MenuItem mnuFeeds;
		private System.Windows.Forms.MenuItem mnuExit;
		private System.Windows.Forms.MenuItem mnuUpdate;
		private System.Windows.Forms.MenuItem mnuAddFeed;
		private System.Windows.Forms.MenuItem mnuEditFeed;
		private System.Windows.Forms.MenuItem mnuDeleteFeed;
		private System.Windows.Forms.MenuItem mnuUpdateSelectedFeed;
		private System.Windows.Forms.MenuItem mnuUpdateAllFeeds;
		private System.Windows.Forms.Timer tmrStartupTasks;
		private System.Windows.Forms.MainMenu mainMenu1;
		// *************************************************************** //		
		private RSSReader.Classes.FeedDefs m_fdFeedDefs;
		/// <summary>
		/// Preview text longer than this is cut by ShowTooltip to its first 119 characters plus
		/// "...", so at most 122 characters are shown.
		/// </summary>
		private const int MaxTooltipLen = 120;
		/// <summary>
		/// Index of the feed whose articles were last listed, or -1 for none;
		/// cboFeeds_SelectedIndexChanged skips redisplay when the selection equals it, and
		/// LoadFeeds resets it so the next selection always lists again.
		/// </summary>
		private int m_intLastSelectedFeed = -1;
		/// <summary>
		/// List row last queued for opening, or -1; tap mode compares against it so a repeated
		/// selection event on the same row does not open the article twice. DisplayArticles resets
		/// it whenever the list is rebuilt.
		/// </summary>
		private int m_intLastSelectedArticle = -1;
		private System.Windows.Forms.MenuItem mnuFeedsSep1;
		private System.Windows.Forms.MenuItem mnuFeedsSep2;
		private System.Windows.Forms.TextBox txtStatus;
		private System.Windows.Forms.MenuItem mnuFeedInformation;
		private System.Windows.Forms.ContextMenu mnuContextFeed;
		private System.Windows.Forms.MenuItem mnuContextFeedInformation;
		private System.Windows.Forms.MenuItem mnuContextFeedEdit;
		private System.Windows.Forms.MenuItem mnuContextFeedDelete;
		private System.Windows.Forms.MenuItem mnuContextFeedUpdate;
		private System.Windows.Forms.ContextMenu mnuctxArticle;
		private System.Windows.Forms.MenuItem mnuctxArticleOpen;
		/// <summary>
		/// Gates for the article list's selection and activate handlers; the shown code never sets
		/// them to false.
		/// </summary>
		private bool m_bUseArticleListChange = true;
		private bool m_bUseArticleListActivate = true;
		/// <summary>
		/// These key and name values are handed unchanged to Registration, RegistrationForm and
		/// About.
		/// </summary>
		private string m_strTrialKey = "TRIAL-KEY-PLACEHOLDER";
		private string m_strRegistrationKey = "REGISTRATION-KEY-PLACEHOLDER";
		private string m_strCompanyName = "SolroDex";
		private string m_strProductName = "RSSToGo";
		/// <summary>
		/// Trial length in days, passed to Registration and RegistrationForm.
		/// </summary>
		private int m_iTrialPeriodDays = 15;
		/// <summary>
		/// Minimum number of hours between trial checks; CheckRegistration compares the hours since
		/// m_dtLastRegisterWarning against it.
		/// </summary>
		private int m_iRegisterWarningFrequency = 48;
		/// <summary>
		/// Once true, CheckRegistration returns true immediately without asking Registration again.
		/// </summary>
		private bool m_bIsRegistered = false;
		private System.Windows.Forms.MenuItem mnuHelp;
		private System.Windows.Forms.MenuItem mnuHelpAbout;
		private System.Windows.Forms.MenuItem mnuHelpHelp;
		private System.Windows.Forms.MenuItem mnuHelpRegister;
		private System.Windows.Forms.Timer tmrLoadArticle;
		/// <summary>
		/// Feed and list-row indices stored by QueueArticle and read when tmrLoadArticle ticks.
		/// </summary>
		private int m_iQueuedFeedIndex = -1;
		private int m_iQueuedArticleIndex = -1;
		/// <summary>
		/// Left at its default of DateTime.MinValue until a warning is shown, so the first
		/// CheckRegistration always sees far more than 48 hours and runs the full check.
		/// </summary>
		private DateTime m_dtLastRegisterWarning;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.MenuItem mnuFilter;
		private System.Windows.Forms.MenuItem mnuFilterToday;
		private System.Windows.Forms.MenuItem mnuFilterThisWeek;
		private System.Windows.Forms.MenuItem mnuFilterThisMonth;
		private System.Windows.Forms.MenuItem mnuFilterAllDates;
		private System.Windows.Forms.MenuItem mnuFeedsSep3;
		private System.Windows.Forms.MenuItem mnuFeedsOptions;
		private System.Windows.Forms.ComboBox cboFeeds;
		private System.Windows.Forms.MenuItem mnuFilterPast24Hours;
		private System.Windows.Forms.MenuItem mnuFeedsSortFeedList;
		/// <summary>
		/// Null until Startup creates it; SizeForm is also reached from the Resize handler, so it
		/// checks for null before reading preview settings.
		/// </summary>
		private RSSReader.Classes.Configuration config;
		private OpenNETCF.Windows.Forms.TextBoxEx txtTooltip;
		//**************************************************************//

		public frmMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuFeeds = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.mnuFeedsSep1 = new System.Windows.Forms.MenuItem();
			this.mnuUpdate = new System.Windows.Forms.MenuItem();
			this.mnuUpdateSelectedFeed = new System.Windows.Forms.MenuItem();
			this.mnuUpdateAllFeeds = new System.Windows.Forms.MenuItem();
			this.mnuFeedsSep2 = new System.Windows.Forms.MenuItem();
			this.mnuAddFeed = new System.Windows.Forms.MenuItem();
			this.mnuEditFeed = new System.Windows.Forms.MenuItem();
			this.mnuDeleteFeed = new System.Windows.Forms.MenuItem();
			this.mnuFeedInformation = new System.Windows.Forms.MenuItem();
			this.mnuFeedsSep3 = new System.Windows.Forms.MenuItem();
			this.mnuFeedsOptions = new System.Windows.Forms.MenuItem();
			this.mnuFilter = new System.Windows.Forms.MenuItem();
			this.mnuFilterToday = new System.Windows.Forms.MenuItem();
			this.mnuFilterPast24Hours = new System.Windows.Forms.MenuItem();
			this.mnuFilterThisWeek = new System.Windows.Forms.MenuItem();
			this.mnuFilterThisMonth = new System.Windows.Forms.MenuItem();
			this.mnuFilterAllDates = new System.Windows.Forms.MenuItem();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.mnuHelpAbout = new System.Windows.Forms.MenuItem();
			this.mnuHelpHelp = new System.Windows.Forms.MenuItem();
			this.mnuHelpRegister = new System.Windows.Forms.MenuItem();
			this.mnuContextFeed = new System.Windows.Forms.ContextMenu();
			this.mnuContextFeedInformation = new System.Windows.Forms.MenuItem();
			this.mnuContextFeedEdit = new System.Windows.Forms.MenuItem();
			this.mnuContextFeedDelete = new System.Windows.Forms.MenuItem();
			this.mnuContextFeedUpdate = new System.Windows.Forms.MenuItem();
			this.lstvwArticles = new System.Windows.Forms.ListView();
			this.colSubject = new System.Windows.Forms.ColumnHeader();
			this.colDate = new System.Windows.Forms.ColumnHeader();
			this.mnuctxArticle = new System.Windows.Forms.ContextMenu();
			this.mnuctxArticleOpen = new System.Windows.Forms.MenuItem();
			this.imageList1 = new System.Windows.Forms.ImageList();
			this.tmrStartupTasks = new System.Windows.Forms.Timer();
			this.txtStatus = new System.Windows.Forms.TextBox();
			this.tmrLoadArticle = new System.Windows.Forms.Timer();
			this.cboFeeds = new System.Windows.Forms.ComboBox();
			this.mnuFeedsSortFeedList = new System.Windows.Forms.MenuItem();
			this.txtTooltip = new OpenNETCF.Windows.Forms.TextBoxEx();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuFeeds);
			this.mainMenu1.MenuItems.Add(this.mnuFilter);
			this.mainMenu1.MenuItems.Add(this.mnuHelp);
			// 
			// mnuFeeds
			// 
			this.mnuFeeds.MenuItems.Add(this.mnuExit);
			this.mnuFeeds.MenuItems.Add(this.mnuFeedsSep1);
			this.mnuFeeds.MenuItems.Add(this.mnuUpdate);
			this.mnuFeeds.MenuItems.Add(this.mnuFeedsSep2);
			this.mnuFeeds.MenuItems.Add(this.mnuAddFeed);
			this.mnuFeeds.MenuItems.Add(this.mnuEditFeed);
			this.mnuFeeds.MenuItems.Add(this.mnuDeleteFeed);
			this.mnuFeeds.MenuItems.Add(this.mnuFeedInformation);
			this.mnuFeeds.MenuItems.Add(this.mnuFeedsSep3);
			this.mnuFeeds.MenuItems.Add(this.mnuFeedsSortFeedList);
			this.mnuFeeds.MenuItems.Add(this.mnuFeedsOptions);
			this.mnuFeeds.Text = "Feeds";
			this.mnuFeeds.Popup += new System.EventHandler(this.mnuFeeds_Popup);
			// 
			// mnuExit
			// 
			this.mnuExit.Text = "Exit";
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// mnuFeedsSep1
			// 
			this.mnuFeedsSep1.Text = "-";
			// 
			// mnuUpdate
			// 
			this.mnuUpdate.MenuItems.Add(this.mnuUpdateSelectedFeed);
			this.mnuUpdate.MenuItems.Add(this.mnuUpdateAllFeeds);
			this.mnuUpdate.Text = "Update";
			this.mnuUpdate.Popup += new System.EventHandler(this.mnuUpdate_Popup);
			// 
			// mnuUpdateSelectedFeed
			// 
			this.mnuUpdateSelectedFeed.Text = "Selected Feed";
			this.mnuUpdateSelectedFeed.Click += new System.EventHandler(this.mnuUpdateSelectedFeed_Click);
			// 
			// mnuUpdateAllFeeds
			// 
			this.mnuUpdateAllFeeds.Text = "All Feeds";
			this.mnuUpdateAllFeeds.Click += new System.EventHandler(this.mnuUpdateAllFeeds_Click);
			// 
			// mnuFeedsSep2
			// 
			this.mnuFeedsSep2.Text = "-";
			// 
			// mnuAddFeed
			// 
			this.mnuAddFeed.Text = "Add Feed";
			this.mnuAddFeed.Click += new System.EventHandler(this.mnuAddFeed_Click);
			// 
			// mnuEditFeed
			// 
			this.mnuEditFeed.Text = "Edit Feed";
			this.mnuEditFeed.Click += new System.EventHandler(this.mnuEditFeed_Click);
			// 
			// mnuDeleteFeed
			// 
			this.mnuDeleteFeed.Text = "Delete Feed";
			this.mnuDeleteFeed.Click += new System.EventHandler(this.mnuDeleteFeed_Click);
			// 
			// mnuFeedInformation
			// 
			this.mnuFeedInformation.Text = "Feed Information";
			this.mnuFeedInformation.Click += new System.EventHandler(this.mnuFeedInformation_Click);
			// 
			// mnuFeedsSep3
			// 
			this.mnuFeedsSep3.Text = "-";
			// 
			// mnuFeedsOptions
			// 
			this.mnuFeedsOptions.Text = "Options";
			this.mnuFeedsOptions.Click += new System.EventHandler(this.mnuFeedsOptions_Click);
			// 
			// mnuFilter
			// 
			this.mnuFilter.MenuItems.Add(this.mnuFilterToday);
			this.mnuFilter.MenuItems.Add(this.mnuFilterPast24Hours);
			this.mnuFilter.MenuItems.Add(this.mnuFilterThisWeek);
			this.mnuFilter.MenuItems.Add(this.mnuFilterThisMonth);
			this.mnuFilter.MenuItems.Add(this.mnuFilterAllDates);
			this.mnuFilter.Text = "Filter";
			this.mnuFilter.Popup += new System.EventHandler(this.mnuFilter_Popup);
			// 
			// mnuFilterToday
			// 
			this.mnuFilterToday.Text = "Today";
			this.mnuFilterToday.Click += new System.EventHandler(this.mnuFilterToday_Click);
			// 
			// mnuFilterPast24Hours
			// 
			this.mnuFilterPast24Hours.Text = "Past 24 Hours";
			this.mnuFilterPast24Hours.Click += new System.EventHandler(this.mnuFilterPast24Hours_Click);
			// 
			// mnuFilterThisWeek
			// 
			this.mnuFilterThisWeek.Text = "Past Week";
			this.mnuFilterThisWeek.Click += new System.EventHandler(this.mnuFilterThisWeek_Click);
			// 
			// mnuFilterThisMonth
			// 
			this.mnuFilterThisMonth.Text = "Past Month";
			this.mnuFilterThisMonth.Click += new System.EventHandler(this.mnuFilterThisMonth_Click);
			// 
			// mnuFilterAllDates
			// 
			this.mnuFilterAllDates.Checked = true;
			this.mnuFilterAllDates.Text = "All Dates";
			this.mnuFilterAllDates.Click += new System.EventHandler(this.mnuFilterAllDates_Click);
			// 
			// mnuHelp
			// 
			this.mnuHelp.MenuItems.Add(this.mnuHelpAbout);
			this.mnuHelp.MenuItems.Add(this.mnuHelpHelp);
			this.mnuHelp.MenuItems.Add(this.mnuHelpRegister);
			this.mnuHelp.Text = "Help";
			// 
			// mnuHelpAbout
			// 
			this.mnuHelpAbout.Text = "About";
			this.mnuHelpAbout.Click += new System.EventHandler(this.mnuAbout_Click);
			// 
			// mnuHelpHelp
			// 
			this.mnuHelpHelp.Text = "RSSToGo Help";
			this.mnuHelpHelp.Click += new System.EventHandler(this.mnuHelpHelp_Click);
			// 
			// mnuHelpRegister
			// 
			this.mnuHelpRegister.Text = "Register";
			this.mnuHelpRegister.Click += new System.EventHandler(this.mnuHelpRegister_Click);
			// 
			// mnuContextFeed
			// 
			this.mnuContextFeed.MenuItems.Add(this.mnuContextFeedInformation);
			this.mnuContextFeed.MenuItems.Add(this.mnuContextFeedEdit);
			this.mnuContextFeed.MenuItems.Add(this.mnuContextFeedDelete);
			this.mnuContextFeed.MenuItems.Add(this.mnuContextFeedUpdate);
			this.mnuContextFeed.Popup += new System.EventHandler(this.mnuContextFeed_Popup);
			// 
			// mnuContextFeedInformation
			// 
			this.mnuContextFeedInformation.Text = "Information";
			this.mnuContextFeedInformation.Click += new System.EventHandler(this.mnuContextFeedInformation_Click);
			// 
			// mnuContextFeedEdit
			// 
			this.mnuContextFeedEdit.Text = "Edit";
			this.mnuContextFeedEdit.Click += new System.EventHandler(this.mnuContextFeedEdit_Click);
			// 
			// mnuContextFeedDelete
			// 
			this.mnuContextFeedDelete.Text = "Delete";
			this.mnuContextFeedDelete.Click += new System.EventHandler(this.mnuContextFeedDelete_Click);
			// 
			// mnuContextFeedUpdate
			// 
			this.mnuContextFeedUpdate.Text = "Update Now";
			this.mnuContextFeedUpdate.Click += new System.EventHandler(this.mnuContextFeedUpdate_Click);
			// 
			// lstvwArticles
			// 
			this.lstvwArticles.Columns.Add(this.colSubject);
			this.lstvwArticles.Columns.Add(this.colDate);
			this.lstvwArticles.ContextMenu = this.mnuctxArticle;
			this.lstvwArticles.FullRowSelect = true;
			this.lstvwArticles.Location = new System.Drawing.Point(0, 20);
			this.lstvwArticles.Size = new System.Drawing.Size(240, 228);
			this.lstvwArticles.View = System.Windows.Forms.View.Details;
			this.lstvwArticles.ItemActivate += new System.EventHandler(this.lstvwArticles_ItemActivate);
			this.lstvwArticles.SelectedIndexChanged += new System.EventHandler(this.lstvwArticles_SelectedIndexChanged);
			// 
			// colSubject
			// 
			this.colSubject.Text = "Subject";
			this.colSubject.Width = 180;
			// 
			// colDate
			// 
			this.colDate.Text = "Date";
			this.colDate.Width = 59;
			// 
			// mnuctxArticle
			// 
			this.mnuctxArticle.MenuItems.Add(this.mnuctxArticleOpen);
			this.mnuctxArticle.Popup += new System.EventHandler(this.mnuctxArticle_Popup);
			// 
			// mnuctxArticleOpen
			// 
			this.mnuctxArticleOpen.Text = "Open";
			this.mnuctxArticleOpen.Click += new System.EventHandler(this.mnuctxArticleOpen_Click);
			// 
			// imageList1
			// 
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			// 
			// tmrStartupTasks
			// 
			this.tmrStartupTasks.Tick += new System.EventHandler(this.tmrStartupTasks_Tick);
			// 
			// txtStatus
			// 
			this.txtStatus.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.txtStatus.Location = new System.Drawing.Point(0, 248);
			this.txtStatus.ReadOnly = true;
			this.txtStatus.Size = new System.Drawing.Size(240, 21);
			this.txtStatus.Text = "Ready";
			this.txtStatus.WordWrap = false;
			// 
			// tmrLoadArticle
			// 
			this.tmrLoadArticle.Interval = 50;
			this.tmrLoadArticle.Tick += new System.EventHandler(this.tmrLoadArticle_Tick);
			// 
			// cboFeeds
			// 
			this.cboFeeds.ContextMenu = this.mnuContextFeed;
			this.cboFeeds.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboFeeds.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.cboFeeds.Size = new System.Drawing.Size(240, 22);
			this.cboFeeds.SelectedIndexChanged += new System.EventHandler(this.cboFeeds_SelectedIndexChanged);
			// 
			// mnuFeedsSortFeedList
			// 
			this.mnuFeedsSortFeedList.Text = "Sort Feed List";
			this.mnuFeedsSortFeedList.Click += new System.EventHandler(this.mnuFeedsSortFeedList_Click);
			// 
			// txtTooltip
			// 
			this.txtTooltip.AcceptsReturn = true;
			this.txtTooltip.AcceptsTab = true;
			this.txtTooltip.BackColor = System.Drawing.SystemColors.Info;
			this.txtTooltip.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular);
			this.txtTooltip.Location = new System.Drawing.Point(0, 196);
			this.txtTooltip.Multiline = true;
			this.txtTooltip.Size = new System.Drawing.Size(240, 52);
			this.txtTooltip.Style = OpenNETCF.Windows.Forms.TextBoxStyle.Default;
			this.txtTooltip.Text = "";
			this.txtTooltip.Visible = false;
			// 
			// frmMain
			// 
			this.Controls.Add(this.txtTooltip);
			this.Controls.Add(this.cboFeeds);
			this.Controls.Add(this.txtStatus);
			this.Controls.Add(this.lstvwArticles);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Text = "RSSToGo";
			this.Resize += new System.EventHandler(this.frmMain_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
			this.Load += new System.EventHandler(this.frmMain_Load);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static void Main() 
		{
			// Starts the message loop with this form as the main window; the application ends when
			// it closes.
			Application.Run(new frmMain());
		}

		private void frmMain_Load(object sender, System.EventArgs e)
		{
			// Created before the registration check so later handlers find a non-null object even
			// if startup is stopped.
			m_fdFeedDefs = new RSSReader.Classes.FeedDefs();
			// When the check fails, the startup timer is never enabled, so no configuration or
			// feeds are loaded.
			if(!CheckRegistration()) { return; }
			// The timer runs Startup on a later tick instead of inside Load.
			tmrStartupTasks.Enabled = true;
		}

		private void tmrStartupTasks_Tick(object sender, System.EventArgs e)
		{
			// Disabled first so Startup runs only once, however many ticks are pending.
			tmrStartupTasks.Enabled = false;
			Startup();
		}
		
		/// <summary>
		/// The order matters: config must be read before the preview visibility and before any feed
		/// is displayed, since DisplayArticles reads config.filter and config.Activation.
		/// </summary>
		private void Startup()
		{
			this.SetStatusMessage("Performing startup functions...");

			//Read configurations
			config = new RSSReader.Classes.Configuration();
			
			//Performs startup tasks such as creating the cache directory and copying files if necessary.
			if(!Directory.Exists(RSSFeedStore.GetRootLocation() + "Cache"))
				Directory.CreateDirectory(RSSFeedStore.GetRootLocation() + "Cache");
			// When no definitions file exists, the default one is copied in so the deserialization
			// that follows has a file to read.
			if(!File.Exists(RSSFeedStore.GetRootLocation() + "FeedDefs.xml"))
				File.Copy(RSSFeedStore.GetRootLocation() + "FeedDefs_Default.xml", RSSFeedStore.GetRootLocation() + "FeedDefs.xml");
			
			//Set application preferences
			this.lstvwArticles.Font  = new Font("Arial", 8, FontStyle.Regular);

			//Load configurations
			LoadConfigurations();

			// Sets the txtTooltip control to visible if the user has configured the reader to
			// preview the article.
			this.txtTooltip.Visible = ( this.config.PreviewArticle == true &&
				this.config.Activation.Activation.Equals(
				RSSReader.Classes.ActivationMode.NavigationMode )
				);

			//Load Feed Definitions //
			LoadFeedDefinitions(ref m_fdFeedDefs);
			
			//Load Display Settings
			LoadDisplaySettings();

			//Load Feeds //
			LoadFeeds();
			// LoadFeeds leaves nothing selected, so picking index 0 here raises
			// SelectedIndexChanged and lists the first feed's articles.
			if(this.cboFeeds.Items.Count > 0)
				this.cboFeeds.SelectedIndex = 0;
			
			//Size Controls //
			SizeForm();
			
			this.ResetStatus();
		}

		private void LoadConfigurations()
		{
			// Loads the configuration settings
			this.config.Deserialize();
		}

		/// <summary>
		/// Deserializes FeedDefs.xml into m_fdFeedDefs while showing the wait cursor and a status
		/// message.
		/// </summary>
		private void LoadFeedDefinitions(ref RSSReader.Classes.FeedDefs feedDefs)
		{
			// Loads the feed definitions from the serialized feedDefs.xml file in
			// the application folder.
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			this.SetStatusMessage("Loading feed definitions...");
			m_fdFeedDefs.Deserialize(RSSFeedStore.GetRootLocation() + "FeedDefs.xml");
			this.ResetStatus();
			System.Windows.Forms.Cursor.Current = Cursors.Default;
		}

		private void LoadFeeds()
		{
			// Stores the retrieved feeds into the various controls and interfaced collections
			// for display.
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			this.SetStatusMessage("Loading feeds...");

			// The combo box is refilled in the same order as m_fdFeedDefs.feed, so a combo index
			// can be used directly as a feed index everywhere else.
			cboFeeds.Items.Clear();
			// Resetting the last-selected feed means a caller that then sets SelectedIndex gets
			// the articles listed again, even for the same position.
			m_intLastSelectedFeed = -1;
			foreach(RSSReader.Classes.FeedDef f in m_fdFeedDefs.feed)
			{
				cboFeeds.Items.Add(f.FeedName);
			}

			// The article list and preview are emptied, because no feed is selected after the
			// reload.
			lstvwArticles.Items.Clear();
			this.ResetStatus();
			cboFeeds.SelectedIndex = -1;
			this.txtTooltip.Text = "";
			
			System.Windows.Forms.Cursor.Current = Cursors.Default;
		}

		private void SaveFeedDefs()
		{
			// Serializes the changes for the feeds currently defined into a persistent
			// .xml file.
			this.SetStatusMessage("Saving feed definitions...");
			// Writes the full definition list to FeedDefs.xml; every add, edit, delete and sort
			// calls this before LoadFeeds rebuilds the combo box.
			m_fdFeedDefs.Serialize(RSSFeedStore.GetRootLocation() + "FeedDefs.xml");
			this.ResetStatus();
		}

		/// <summary>
		/// Shows FeedProperties empty; on OK, appends a new definition built from the dialog's name
		/// and URL, saves, reloads and selects it.
		/// </summary>
		private void AddNewFeed()
		{
			if(!this.CheckRegistration()) { return; }
			
			//Starts the FeedProperties form (in Add Mode) to add new feeds to the collection //
			FeedProperties r = new FeedProperties();
			DialogResult result = r.ShowDialog();

			// If a feed was added, update the news readers interface with the new feed info.
			if(result == DialogResult.OK)
			{
				RSSReader.Classes.FeedDef f = new RSSReader.Classes.FeedDef();
				f.FeedName = r.m_strFeedName;
				f.FeedURL = r.m_strFeedURL;
				m_fdFeedDefs.feed.Add(f);
				this.SaveFeedDefs();
				LoadFeeds();
				// The new feed was appended, so it sits at the last combo position; selecting it
				// triggers DisplayArticles for that feed.
				cboFeeds.SelectedIndex = cboFeeds.Items.Count - 1;
			}
		}

		private void EditFeed(int FeedID)
		{
			if(!this.CheckRegistration()) { return; }
			
			//Starts the FeedProperties form (in Edit Mode) to edit a feed's information.
			FeedProperties r = new FeedProperties();
			// Pre-fills the dialog with the current name and URL, so the dialog opens showing the
			// existing values.
			r.m_strFeedName = ((RSSReader.Classes.FeedDef)this.m_fdFeedDefs.feed[FeedID]).FeedName;
			r.m_strFeedURL = ((RSSReader.Classes.FeedDef)this.m_fdFeedDefs.feed[FeedID]).FeedURL;
			DialogResult result = r.ShowDialog();

			// If the feed edits were accepted, update the news reader's interface to reflect the new changes.
			if(result == DialogResult.OK)
			{
				((RSSReader.Classes.FeedDef)m_fdFeedDefs.feed[FeedID]).FeedName = r.m_strFeedName;
				((RSSReader.Classes.FeedDef)m_fdFeedDefs.feed[FeedID]).FeedURL = r.m_strFeedURL;
				this.SaveFeedDefs();
				LoadFeeds();
				// Reselects the edited feed at its unchanged position; because LoadFeeds reset the
				// last-selected index, its articles are listed again.
				this.cboFeeds.SelectedIndex = FeedID;
			}
		}

		private void ShowOptionsDialog()
		{
			// Displays the options dialog box, and saves any changes.
			Options o = new Options();
			// The configuration field is passed by reference to the Options dialog.
			o.SetConfig( ref this.config );
			DialogResult result = o.ShowDialog();
			if(result == DialogResult.OK)
			{
				// An OK result means that the changes were made and automatically saved,
				// so those settings must be updated into the news reader.
				this.txtTooltip.Visible = ( this.config.PreviewArticle == true && 
					this.config.Activation.Activation.Equals(
					RSSReader.Classes.ActivationMode.NavigationMode ));
				// Preview visibility may have changed, so the list height is recomputed to make
				// room for, or reclaim, the preview box.
				this.SizeForm();
			}
		}

		private void DisplayArticles(int FeedIndex)
		{
			// Populates the lstvwArticles control with the article headers listed in
			// the Feed at the FeedIndex.
			if(FeedIndex < 0) { return; }
			
			this.SetStatusMessage("Listing articles...");
			RSSReader.Classes.FeedDef f = (RSSReader.Classes.FeedDef)m_fdFeedDefs.feed[FeedIndex];
			lstvwArticles.Items.Clear();
			
			// An uncached feed has nothing to list; declining the prompt, or a failed download,
			// returns with the article list left empty.
			if(f.IsCached == false)
			{
				DialogResult result = MessageBox.Show("This feed is not cached.  Would you like to download it now?", "Feed not cached", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				if(result == DialogResult.Yes)
				{
					// Lets pending paint messages run so the closed message box is cleared before
					// the blocking download starts.
					Application.DoEvents();
					if(!this.RetrieveRSSDocument(f)) 
					{
						this.ResetStatus();
						return;
					}
				}
				else
				{
					this.ResetStatus();
					return;
				}
			}
			
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			
			// Works out the earliest publish time to show. At 14:30, Today gives midnight this
			// morning, Past24Hours gives 14:30 yesterday, PastWeek is 7 days back and PastMonth is
			// a fixed 31 days back. All uses MinValue.
			DateTime allowedDate = DateTime.MinValue;
			switch(this.config.filter.ByDay)
			{
				case RSSReader.Classes.FilterType.All:
				{
					allowedDate = DateTime.MinValue;
					break;
				}
				case RSSReader.Classes.FilterType.Today:
				{
					allowedDate = DateTime.Now.Date;
					break;
				}
				case RSSReader.Classes.FilterType.Past24Hours:
				{
					allowedDate = (DateTime.Now - new TimeSpan(1,0,0,0,0));
					break;
				}
				case RSSReader.Classes.FilterType.PastWeek:
				{
					allowedDate = (DateTime.Now - new TimeSpan(7,0,0,0,0));
					break;
				}
				case RSSReader.Classes.FilterType.PastMonth:
				{
					allowedDate = (DateTime.Now - new TimeSpan(31,0,0,0,0));
					break;
				}
			}
			
			this.m_intLastSelectedArticle = -1;
			for(int i = 0; i < f.Feed.Items.Count; i++)
			{
				RssItem item = f.Feed.Items[i];
				
				// The comparison is strict, so an item stamped exactly at the cutoff is left out.
				if(item.dtPubdate > allowedDate)
				{
					// An error is thrown if an article has no title //
					string title = item.Title;
					// Items with no title are listed under the feed's name instead, so every row
					// has text.
					if(title == null || title == "")
						title = f.FeedName;
					ListViewDataItem lvi = new ListViewDataItem(title);
					// Rows skip filtered items, so each row keeps the item's real position in
					// DataIndex. If only items 0 and 2 pass the filter, row 1 carries DataIndex 2,
					// and ShowArticle and the preview use it to find the item.
					lvi.DataIndex = i;
					lvi.DataDate = item.dtPubdate;
					lvi.SubItems.Add(item.Pubdate);
					this.lstvwArticles.Items.Add(lvi);
				}
			}
			this.ResetStatus();

			// This performs the artice preview if it's enabled, and the activation mode is in navigation mode (highlight = select)
			if(config.PreviewArticle == true && config.Activation.Activation.Equals(
				RSSReader.Classes.ActivationMode.NavigationMode))
			{
				// In navigation mode with preview on, selecting the first row raises
				// SelectedIndexChanged, which fills the preview box at once.
				if(this.lstvwArticles.Items.Count > 0)
				{
					this.lstvwArticles.Focus();
					this.lstvwArticles.Items[0].Selected = true;
				}
			}

			System.Windows.Forms.Cursor.Current = Cursors.Default;
		}

		
		
		/// <summary>
		/// Opening goes through tmrLoadArticle (50 ms) instead of running here. A second queue
		/// before the tick overwrites both indices, so only the latest request is opened.
		/// </summary>
		private void QueueArticle(int FeedIndex, int ArticleIndex)
		{
			// Sets the appropriate feed and article indices and initializes
			// the timer to show the article.  This is necessary to avoid
			// generating double selection events with the listview control.
			this.m_iQueuedArticleIndex = ArticleIndex;
			this.m_iQueuedFeedIndex = FeedIndex;
			this.tmrLoadArticle.Enabled = true;
		}

		/// <summary>
		/// ArticleIndex is a list row, not a feed position; the row's DataIndex maps it to the feed
		/// item.
		/// </summary>
		private void ShowArticle(int FeedIndex, int ArticleIndex)
		{
			// Show the article
			if(!this.CheckRegistration()) { return; }
			this.SetStatusMessage("Preparing article for viewing...");

			// Deletes earlier Article_*.html files before writing a new one, so the Cache folder
			// holds only the current view.
			this.ClearPreviousArticleFiles();
			RSSReader.Classes.FeedDef f = (RSSReader.Classes.FeedDef)m_fdFeedDefs.feed[FeedIndex];
			DalbeMex.RSS.RssItem item = f.Feed.Items[((ListViewDataItem)lstvwArticles.Items[ArticleIndex]).DataIndex];
						
			// The description stays HTML; the page's policy keeps any script in it from running.
			string outString = "<HTML><HEAD><META http-equiv=\"Content-Security-Policy\" content=\"script-src 'none'; object-src 'none'\"></HEAD><BODY><font face=arial><p><a href=\"" + HtmlEncode(item.Link) + "\">" + HtmlEncode(item.Title) + "</a></p>" + item.Description + "</font></HTML></BODY>" ;
			// Using the current tick count gives each view a new file name, so an older file still
			// held open is not overwritten.
			string fileName = RSSFeedStore.GetRootLocation() + "Cache\\Article_" + DateTime.Now.Ticks.ToString() + ".html";
			try
			{
				using(StreamWriter sw = File.CreateText(fileName))
				{
					sw.Write(outString);
				}
			}
			catch(Exception exc)
			{
				// If the file cannot be written, the message is shown and nothing is opened.
				MessageBox.Show("Error creating the article view: " + exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				this.ResetStatus();
				return;
			}
			
			// Hands the written HTML file to the system to open with its associated application.
			Process.Start(fileName);
			this.ResetStatus();
		}

		/// <summary>
		/// Returns "" for null. The ampersand is replaced first so the entities added later are not
		/// escaped again; for example, a&lt;b &amp; "c" becomes a&amp;lt;b &amp;amp;
		/// &amp;quot;c&amp;quot;.
		/// </summary>
		private static string HtmlEncode(string text)
		{
			if(text == null) { return ""; }
			return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&#39;");
		}

		private void ClearPreviousArticleFiles()
		{
			// Looks only at files matching Article_*.html, so cached feed data in the same folder
			// is left alone.
			string[] files = Directory.GetFiles(RSSFeedStore.GetRootLocation() + "Cache", "Article_*.html");
			foreach(string file in files)
			{
				try
				{
					// A file that cannot be deleted, such as one still open in a viewer, is logged
					// to the console and skipped, so the rest are still removed.
					File.Delete(file);
				}
				catch(Exception exc)
				{
					System.Console.WriteLine(exc.Message);
				}
			}
		}
		
		
		/// <summary>
		/// Downloads the feed again through ReloadFeed. Any exception is shown in a message box and
		/// turned into a false return value, and callers use it to decide whether to list the
		/// articles again.
		/// </summary>
		private bool RetrieveRSSDocument(RSSReader.Classes.FeedDef Feed)
		{
			this.SetStatusMessage("Downloading " + Feed.FeedName + "...");

			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			try
			{
				Feed.ReloadFeed(true);
			}
			catch(Exception exc)
			{
				System.Windows.Forms.Cursor.Current = Cursors.Default;
				MessageBox.Show("The following error occurred downloading the feed '" + Feed.FeedName + "':\r\n" + exc.Message, "Feed Download Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				this.ResetStatus();
				return false;
			}
			this.ResetStatus();
			System.Windows.Forms.Cursor.Current = Cursors.Default;

			return true;
		}

		private void ShowFeedInfo(int FeedIndex)
		{
			// Displays the form that shows information about a given feed.
			FeedInfo fi = new FeedInfo();
			// Reads the definition at the combo box's current selection and passes both its parsed
			// feed and the definition itself to the dialog.
			fi.SetFeed(((RSSReader.Classes.FeedDef)this.m_fdFeedDefs.feed[cboFeeds.SelectedIndex]).Feed, (RSSReader.Classes.FeedDef)m_fdFeedDefs.feed[cboFeeds.SelectedIndex]);
			fi.ShowDialog();
		}

		private void DeleteFeed(int FeedIndex)
		{
			// Performs the delete feed operation.
			if(!this.CheckRegistration()) { return; }
			RSSReader.Classes.FeedDef f = (RSSReader.Classes.FeedDef)m_fdFeedDefs.feed[FeedIndex];
			// Cancel is the default button, so confirming the delete needs an explicit OK.
			DialogResult r = MessageBox.Show("Are you sure you want to delete '" + f.FeedName + "' from your subscriptions?", "Confirm Delete", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
			if(r == DialogResult.OK)
			{
				// The entry at the combo's selection is set to null, then a new FeedDefs is built
				// from the non-null entries in their old order.
				m_fdFeedDefs.feed[cboFeeds.SelectedIndex] = null;
				RSSReader.Classes.FeedDefs newDefs = new RSSReader.Classes.FeedDefs();
				foreach(RSSReader.Classes.FeedDef fd in m_fdFeedDefs.feed)
					if(fd != null)
						newDefs.feed.Add(fd);
				m_fdFeedDefs = newDefs;
				this.SaveFeedDefs();
				this.LoadFeeds();
				// Selects the last remaining feed; when none remain this sets -1, which leaves
				// nothing selected.
				cboFeeds.SelectedIndex = cboFeeds.Items.Count - 1;
			}
		}

		
		
		private void SetStatusMessage(string StatusMessage)
		{
			// Set the status bar message and ensure the UI is updated.
			this.txtStatus.Text = StatusMessage;
			// Processes pending messages so the new status text is painted before the synchronous
			// work that follows.
			Application.DoEvents();
		}

		private void ResetStatus()
		{
			// Reset the status bar message.
			this.SetStatusMessage("Ready");
		}

		private void ShowHelp()
		{
			// Security check
			if(!this.CheckRegistration()) { return; }

			// Show help
			OpenNETCF.Windows.Forms.Help.ShowHelp(this.lstvwArticles, "\\Windows\\RSSToGo.htm");
		}
		
		/// <summary>
		/// Returns false without downloading when the registration check fails; otherwise returns
		/// the download result.
		/// </summary>
		private bool UpdateDocument(int docIndex)
		{
			// Updates a feed from the internet
			if(!this.CheckRegistration()) { return false; }
			return RetrieveRSSDocument((RSSReader.Classes.FeedDef)m_fdFeedDefs.feed[docIndex]);
		}
		
		/// <summary>
		/// Returns true when registered or when fewer than 48 hours have passed since the last
		/// warning. Otherwise it asks Registration. An expired trial offers registration and
		/// returns its result, or false if declined. A running trial shows a warning, which also
		/// restarts the 48-hour window. Declining after expiry does not update the timestamp, so
		/// every later call asks again.
		/// </summary>
		private bool CheckRegistration()
		{
			// Security check
			if(!this.m_bIsRegistered)
			{
				// Abs keeps the span positive if the device clock has been set back since the last
				// warning.
				double hours = System.Math.Abs((DateTime.Now - this.m_dtLastRegisterWarning).TotalHours);
				if(hours > this.m_iRegisterWarningFrequency)
				{
					RSSReader.Classes.Registration r = new RSSReader.Classes.Registration(m_strCompanyName, m_strProductName, m_strTrialKey, m_strRegistrationKey, m_iTrialPeriodDays);
					if(!r.IsRegistered())
					{
						long trialRemaining = r.GetTrialPeriodDaysRemaining();
						if(trialRemaining < 1)
						{
							DialogResult r2 = MessageBox.Show("Your trial period has expired.  Would you like to register now?", "Trial Expired", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
							if(r2 == DialogResult.Yes)
								return this.RegisterSoftware();
							return false;
						}
						else
							ShowRegisterWarning(trialRemaining);
					}
					else
					{
						this.m_bIsRegistered = true;
						// The Contains test keeps the Register item from being removed a second
						// time when both this path and RegisterSoftware run.
						if(mnuHelp.MenuItems.Contains(mnuHelpRegister))
							mnuHelp.MenuItems.Remove(mnuHelpRegister);
					}
				}
			}
			return true;
		}
		
		private void ShowRegisterWarning(long DaysRemaining)
		{
			MessageBox.Show("You are using a trial version of this software.  You have " + DaysRemaining.ToString() + " days remaining in your trial.  To register, select 'Register' from the 'Help' menu.", "Trial Period");
			this.m_dtLastRegisterWarning = DateTime.Now;
		}
		
		/// <summary>
		/// On OK, thanks the user, marks the program registered and removes the Register menu item.
		/// It returns whether the dialog ended with OK, which CheckRegistration passes on.
		/// </summary>
		private bool RegisterSoftware()
		{
			// Register.
			RegistrationForm r = new RegistrationForm();
			r.m_strTrialKey = this.m_strTrialKey;
			r.m_strRegistrationKey = this.m_strRegistrationKey;
			r.m_strCompanyName = this.m_strCompanyName;
			r.m_strProductName = this.m_strProductName;
			r.m_iTrialPeriodDays = this.m_iTrialPeriodDays;
			DialogResult result = r.ShowDialog();
			if(result == DialogResult.OK)
			{
				MessageBox.Show("Congratulations and thank you for registering RSSToGo!  We hope you find this to be a useful enhancement to your mobile experience!", "Registration Successful");
				this.m_bIsRegistered = true;
				if(mnuHelp.MenuItems.Contains(mnuHelpRegister))
					mnuHelp.MenuItems.Remove(mnuHelpRegister);
			}
			return (result == DialogResult.OK);
		}
		
		/// <summary>
		/// Strips newlines, carriage returns and tabs, trims, then caps the length. For example,
		/// 200 characters become the first 119 plus "...", which is 122.
		/// </summary>
		private void ShowTooltip(string toolText)
		{
			// Removes odd characters from the tooltip
			toolText = toolText.Replace("\n", "");
			toolText = toolText.Replace("\r", "");
			toolText = toolText.Replace("\t", "");
			toolText = toolText.Trim();
			
			// Shortens the tooltip
			if(toolText.Length > MaxTooltipLen)
			{
				toolText = toolText.Substring(0, MaxTooltipLen - 1) + "...";
			}

			this.txtTooltip.Text = toolText;
		}

		/// <summary>
		/// Runs when the form closes. It stores both column widths as DWORD values under the
		/// application's key in LocalMachine, opened for writing.
		/// </summary>
		private void SaveDisplaySettings()
		{
			// Saves the display settings.
			OpenNETCF.Win32.RegistryKey key = OpenNETCF.Win32.Registry.LocalMachine.OpenSubKey("Software\\SolroDex\\RSSToGo", true);
			key.SetValue("SubjectColumnWidth", this.lstvwArticles.Columns[0].Width, OpenNETCF.Win32.RegistryValueKind.DWord);
			key.SetValue("DateColumnWidth", this.lstvwArticles.Columns[1].Width, OpenNETCF.Win32.RegistryValueKind.DWord);
			key.Close();
		}

		private void LoadDisplaySettings()
		{
			// Loads the display settings.
			OpenNETCF.Win32.RegistryKey key = OpenNETCF.Win32.Registry.LocalMachine.OpenSubKey("Software\\SolroDex\\RSSToGo", false);
			// The fallback widths 180 and 59 are the same as the designer's column widths, used
			// when a value is absent.
			this.lstvwArticles.Columns[0].Width = Convert.ToInt32(key.GetValue("SubjectColumnWidth", 180));
			this.lstvwArticles.Columns[1].Width = Convert.ToInt32(key.GetValue("DateColumnWidth", 59));
			key.Close();
		}

		/// <summary>
		/// SortFeedList gets the current definitions and returns its ordering in m_feedDefs. On OK
		/// that object replaces the field, is saved and reloaded, and the first feed is selected.
		/// </summary>
		private void ShowSortFeedList()
		{
			// Displays the SortFeedList form for ordering the
			// defined feeds in a custom sequence.
			SortFeedList s = new SortFeedList(this.m_fdFeedDefs);
			DialogResult result = s.ShowDialog();
			if(result == DialogResult.OK)
			{
				this.m_fdFeedDefs = s.m_feedDefs;
				this.SaveFeedDefs();
				this.LoadFeeds();
				cboFeeds.SelectedIndex = 0;
			}
		}




		private void mnuAddFeed_Click(object sender, System.EventArgs e)
		{
			AddNewFeed();
		}

		private void mnuEditFeed_Click(object sender, System.EventArgs e)
		{
			// Edit, delete, information and update items are disabled by the popup handlers when
			// no feed is selected, so these handlers receive a valid index.
			this.EditFeed(cboFeeds.SelectedIndex);
		}

		private void mnuDeleteFeed_Click(object sender, System.EventArgs e)
		{
			DeleteFeed(cboFeeds.SelectedIndex);
		}

		private void mnuExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void mnuUpdateSelectedFeed_Click(object sender, System.EventArgs e)
		{
			// The article list is refreshed only when the download succeeded.
			if(this.UpdateDocument(this.cboFeeds.SelectedIndex))
				this.DisplayArticles(cboFeeds.SelectedIndex);
		}

		private void mnuUpdateAllFeeds_Click(object sender, System.EventArgs e)
		{
			// Feeds are updated one after another; a failed feed shows its own message and the
			// loop moves on. Then the selected feed is listed again.
			for(int i = 0; i < cboFeeds.Items.Count; i++)
				UpdateDocument(i);
			DisplayArticles(cboFeeds.SelectedIndex);
		}

		/// <summary>
		/// Tap mode opens an article as soon as it is selected. In other modes, selection only
		/// fills the preview box when preview is on, using the item's description with tags
		/// removed.
		/// </summary>
		private void lstvwArticles_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// In tap mode, selecting an article opens it
			this.txtTooltip.Text = "";
			if((m_bUseArticleListChange == true) && (this.config.Activation.Activation == RSSReader.Classes.ActivationMode.TapMode))
			{
				// Skips a repeated event for the row already queued, so one tap opens the article
				// once.
				if(this.lstvwArticles.SelectedIndices.Count > 0 && this.lstvwArticles.SelectedIndices[0] != m_intLastSelectedArticle)
				{
					m_intLastSelectedArticle = this.lstvwArticles.SelectedIndices[0];
					this.QueueArticle(cboFeeds.SelectedIndex, this.lstvwArticles.SelectedIndices[0]);
				}
			}
				// Second select uses this event, because the activation method changes between clicking and higlighting.
			else if (this.lstvwArticles.SelectedIndices.Count > 0 && this.config.PreviewArticle == true)
			{
				RSSReader.Classes.FeedDef f = (RSSReader.Classes.FeedDef)m_fdFeedDefs.feed[cboFeeds.SelectedIndex];
				DalbeMex.RSS.RssItem item = f.Feed.Items[((ListViewDataItem)lstvwArticles.Items[this.lstvwArticles.SelectedIndices[0]]).DataIndex];
				ShowTooltip(DalbeMex.RSS.RssFeed.RemoveTags(item.Description));
			}
		}

		private void mnuAbout_Click(object sender, System.EventArgs e)
		{
			About a = new About();
			a.SetKeys(m_strCompanyName, m_strProductName, m_strTrialKey, m_strRegistrationKey, m_iTrialPeriodDays);
			a.ShowDialog();
		}

		private void mnuContextFeed_Popup(object sender, System.EventArgs e)
		{

			// All four feed commands need a selected feed, so they are enabled or disabled
			// together.
			if((this.cboFeeds.SelectedIndex) > -1)
			{
				this.mnuContextFeedEdit.Enabled = true;
				this.mnuContextFeedDelete.Enabled = true;
				this.mnuContextFeedUpdate.Enabled = true;
				this.mnuContextFeedInformation.Enabled = true;
			}
			else
			{
				this.mnuContextFeedEdit.Enabled = false;
				this.mnuContextFeedDelete.Enabled = false;
				this.mnuContextFeedUpdate.Enabled = false;
				this.mnuContextFeedInformation.Enabled = false;
			}
		}

		private void mnuFeedInformation_Click(object sender, System.EventArgs e)
		{
			if(!this.CheckRegistration()) { return; }
			this.ShowFeedInfo(cboFeeds.SelectedIndex);
		}

		private void mnuFeeds_Popup(object sender, System.EventArgs e)
		{
			// Every command that acts on one feed needs a selection, while sorting only needs at
			// least one feed in the list.
			this.mnuFeedInformation.Enabled = (cboFeeds.SelectedIndex > -1);
			this.mnuEditFeed.Enabled = (cboFeeds.SelectedIndex > -1);
			this.mnuDeleteFeed.Enabled = (cboFeeds.SelectedIndex > -1);
			this.mnuUpdate.Enabled = (cboFeeds.SelectedIndex > -1);
			this.mnuFeedsSortFeedList.Enabled = (cboFeeds.Items.Count > 0);
		}

		private void mnuUpdate_Popup(object sender, System.EventArgs e)
		{
			this.mnuUpdateSelectedFeed.Enabled = (cboFeeds.SelectedIndex > -1);
			this.mnuUpdateAllFeeds.Enabled = (cboFeeds.Items.Count > 0);
		}

		private void mnuctxArticle_Popup(object sender, System.EventArgs e)
		{
			// Open reads SelectedIndices[0], so it is enabled only when a row is selected.
			this.mnuctxArticleOpen.Enabled = (this.lstvwArticles.SelectedIndices.Count > 0);
		}

		private void mnuctxArticleOpen_Click(object sender, System.EventArgs e)
		{
			// Security check
			if(!this.CheckRegistration()) { return; }

			// Force open the article
			this.m_intLastSelectedArticle = this.lstvwArticles.SelectedIndices[0];
			// Recording the row first stops a following selection event on the same row from
			// queueing it again.
			this.QueueArticle(cboFeeds.SelectedIndex, this.lstvwArticles.SelectedIndices[0]);
		}

		private void mnuContextFeedUpdate_Click(object sender, System.EventArgs e)
		{
			if(this.UpdateDocument(this.cboFeeds.SelectedIndex))
				this.DisplayArticles(cboFeeds.SelectedIndex);
		}

		private void mnuContextFeedEdit_Click(object sender, System.EventArgs e)
		{
			this.EditFeed(cboFeeds.SelectedIndex);
		}

		private void mnuContextFeedDelete_Click(object sender, System.EventArgs e)
		{
			DeleteFeed(cboFeeds.SelectedIndex);
		}

		private void mnuContextFeedInformation_Click(object sender, System.EventArgs e)
		{
			this.ShowFeedInfo(cboFeeds.SelectedIndex);
		}

		/// <summary>
		/// Opens the activated row, and records it so a selection event that follows does not queue
		/// it again.
		/// </summary>
		private void lstvwArticles_ItemActivate(object sender, System.EventArgs e)
		{
			if(m_bUseArticleListActivate == true)
			{
				this.m_intLastSelectedArticle = this.lstvwArticles.SelectedIndices[0];
				this.QueueArticle(cboFeeds.SelectedIndex, this.lstvwArticles.SelectedIndices[0]);
			}
		}

		
		private void mnuHelpHelp_Click(object sender, System.EventArgs e)
		{
			// If user is not registered, warn him...
			this.ShowHelp();
		}

		private void mnuHelpRegister_Click(object sender, System.EventArgs e)
		{
			this.RegisterSoftware();
		}

		/// <summary>
		/// Disabled before opening, so each queued request is handled once.
		/// </summary>
		private void tmrLoadArticle_Tick(object sender, System.EventArgs e)
		{
			this.tmrLoadArticle.Enabled = false;
			this.ShowArticle(this.m_iQueuedFeedIndex, this.m_iQueuedArticleIndex);
		}

		private void frmMain_Resize(object sender, System.EventArgs e)
		{
			this.SizeForm();
		}
		
		/// <summary>
		/// Stacks the controls. For a 240x268 client area with a 21-high status line and a 22-high
		/// combo box: status top 247, preview height 52 (268 × 0.194 rounded), preview top 195. The
		/// list then gets a height of 173 when preview shows, or 225 otherwise.
		/// </summary>
		private void SizeForm()
		{
			// Sizes the form controls on resize.
			this.cboFeeds.Width = this.ClientSize.Width;
			this.txtStatus.Width = this.ClientSize.Width;
			this.txtStatus.Top = this.ClientSize.Height - this.txtStatus.Height;
			this.txtTooltip.Height = System.Convert.ToInt32(this.ClientSize.Height * 0.194);
			this.txtTooltip.Top = this.txtStatus.Top - this.txtTooltip.Height;
			this.txtTooltip.Width = this.ClientSize.Width;
			this.lstvwArticles.Top = cboFeeds.Height;
			if(config != null && config.PreviewArticle == true && config.Activation.Activation.Equals(
				RSSReader.Classes.ActivationMode.NavigationMode))
			{
				this.lstvwArticles.Height = this.txtStatus.Top - this.cboFeeds.Height - this.txtTooltip.Height;
			}
			else
			{
				this.lstvwArticles.Height = this.txtStatus.Top - this.cboFeeds.Height;
			}
			lstvwArticles.Width = this.ClientSize.Width;
		}

		/// <summary>
		/// Clears every check mark, then checks the single item that matches config.filter.ByDay,
		/// so exactly one filter appears checked.
		/// </summary>
		private void mnuFilter_Popup(object sender, System.EventArgs e)
		{
			// Reset the radio buttons for the filter menu.
			this.mnuFilterAllDates.Checked = false;
			this.mnuFilterToday.Checked = false;
			this.mnuFilterThisWeek.Checked = false;
			this.mnuFilterThisMonth.Checked = false;
			this.mnuFilterPast24Hours.Checked = false;

			// Set the checked filter
			switch(this.config.filter.ByDay)
			{
				case RSSReader.Classes.FilterType.All:
				{
					this.mnuFilterAllDates.Checked = true;
					break;
				}
				case RSSReader.Classes.FilterType.Today:
				{
					this.mnuFilterToday.Checked = true;
					break;
				}
				case RSSReader.Classes.FilterType.Past24Hours:
				{
					this.mnuFilterPast24Hours.Checked = true;
					break;
				}
				case RSSReader.Classes.FilterType.PastWeek:
				{
					this.mnuFilterThisWeek.Checked = true;
					break;
				}
				case RSSReader.Classes.FilterType.PastMonth:
				{
					this.mnuFilterThisMonth.Checked = true;
					break;
				}
			}
		}

		/// <summary>
		/// Each filter item changes config.filter in memory and lists the articles again, but only
		/// when the choice differs from the current one.
		/// </summary>
		private void mnuFilterAllDates_Click(object sender, System.EventArgs e)
		{
			// Update the filter.
			if(this.config.filter.ByDay != RSSReader.Classes.FilterType.All)
			{
				this.config.filter.ByDay = RSSReader.Classes.FilterType.All;
				this.DisplayArticles(cboFeeds.SelectedIndex);
			}
		}

		private void mnuFilterThisMonth_Click(object sender, System.EventArgs e)
		{
			// Update the filter.
			if(this.config.filter.ByDay != RSSReader.Classes.FilterType.PastMonth)
			{
				this.config.filter.ByDay = RSSReader.Classes.FilterType.PastMonth;
				this.DisplayArticles(cboFeeds.SelectedIndex);
			}
		}

		private void mnuFilterThisWeek_Click(object sender, System.EventArgs e)
		{
			// Update the filter.
			if(this.config.filter.ByDay != RSSReader.Classes.FilterType.PastWeek)
			{
				this.config.filter.ByDay = RSSReader.Classes.FilterType.PastWeek;
				this.DisplayArticles(cboFeeds.SelectedIndex);
			}
		}

		private void mnuFilterPast24Hours_Click(object sender, System.EventArgs e)
		{
			// Update the filter.
			if(this.config.filter.ByDay != RSSReader.Classes.FilterType.Past24Hours)
			{
				this.config.filter.ByDay = RSSReader.Classes.FilterType.Past24Hours;
				this.DisplayArticles(cboFeeds.SelectedIndex);
			}
		}

		private void mnuFilterToday_Click(object sender, System.EventArgs e)
		{
			// Update the filter
			if(this.config.filter.ByDay != RSSReader.Classes.FilterType.Today)
			{
				this.config.filter.ByDay = RSSReader.Classes.FilterType.Today;
				this.DisplayArticles(cboFeeds.SelectedIndex);
			}
		}

		private void mnuFeedsOptions_Click(object sender, System.EventArgs e)
		{
			// Show the options dialog.
			this.ShowOptionsDialog();
		}

		/// <summary>
		/// Clears the preview, then lists articles only when the selection moved to a different
		/// feed.
		/// </summary>
		private void cboFeeds_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.txtTooltip.Text = "";
			if(cboFeeds.SelectedIndex != this.m_intLastSelectedFeed)
			{
				this.m_intLastSelectedFeed = cboFeeds.SelectedIndex;
				DisplayArticles(cboFeeds.SelectedIndex);
			}
		}

		/// <summary>
		/// Column widths are saved only here, so widths changed in a session last only if the form
		/// closes through this event.
		/// </summary>
		private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.SaveDisplaySettings();
		}

		private void mnuFeedsSortFeedList_Click(object sender, System.EventArgs e)
		{
			// Show the Sort Feed List form.
			this.ShowSortFeedList();
		}

	}
}
