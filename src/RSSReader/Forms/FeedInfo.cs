/*
 * Shows a feed's channel properties as name/value rows in a two-column list, with an OK button
 * that closes the form. Callers construct it, call SetFeed to fill the list, then display it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RSSReader.Classes;
using DalbeMex.RSS;

namespace RSSReader.Forms
{	
	public class FeedInfo : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView lvwProperties;
		private System.Windows.Forms.ColumnHeader colField;
		private System.Windows.Forms.ColumnHeader colValue;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label lblCaption;
		private System.Windows.Forms.MainMenu mainMenu1;

		public FeedInfo()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FeedInfo));
			lvwProperties = new System.Windows.Forms.ListView();
			colField = new System.Windows.Forms.ColumnHeader();
			colValue = new System.Windows.Forms.ColumnHeader();
			btnOK = new System.Windows.Forms.Button();
			mainMenu1 = new System.Windows.Forms.MainMenu();
			lblCaption = new System.Windows.Forms.Label();
			// 
			// lvwProperties
			// 
			lvwProperties.Columns.Add(colField);
			lvwProperties.Columns.Add(colValue);
			lvwProperties.FullRowSelect = true;
			lvwProperties.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			lvwProperties.Location = new System.Drawing.Point(0, 28);
			lvwProperties.Size = new System.Drawing.Size(240, 208);
			lvwProperties.View = System.Windows.Forms.View.Details;
			// 
			// colField
			// 
			colField.Text = "Field Name";
			colField.Width = 100;
			// 
			// colValue
			// 
			colValue.Text = "Value";
			colValue.Width = 140;
			// 
			// btnOK
			// 
			btnOK.Location = new System.Drawing.Point(160, 240);
			btnOK.Size = new System.Drawing.Size(80, 28);
			btnOK.Text = "OK";
			btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// lblCaption
			// 
			lblCaption.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			lblCaption.Location = new System.Drawing.Point(0, 8);
			lblCaption.Size = new System.Drawing.Size(176, 16);
			lblCaption.Text = "Feed Information";
			// 
			// FeedInfo
			// 
			this.Controls.Add(lblCaption);
			this.Controls.Add(btnOK);
			this.Controls.Add(lvwProperties);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = mainMenu1;
			this.Text = "RSSToGo";
		}		

		/// <summary>
		/// Rows appear in call order, and calling this again appends rows without clearing the
		/// earlier ones.
		/// </summary>
		public void SetFeed(RssFeed feed, FeedDef feedDef)
		{
			SetValue("Title", feed.Title);
			SetValue("Description", feed.Description);
			SetValue("Language", feed.Language);
			SetValue("Copyright", feed.Copyright);
			SetValue("Webmaster", feed.Webmaster);
			SetValue("Publish Date", feed.PubDate);
			SetValue("Build Date", feed.LastBuildDate);
			SetValue("Category", feed.Category);
			SetValue("Time-to-Live", feed.Ttl);
			SetValue("Rating", feed.Rating);
			SetValue("Skip Hours", feed.Skiphours);
			SetValue("Skip Days", feed.Skipdays);
			SetValue("Managing Editor", feed.ManagingEditor);
			// Last Updated is read from the feed's cached file under the store root's Cache
			// folder, not from the feed itself.
			SetValue("Last Updated", System.IO.File.GetLastWriteTime(RSSFeedStore.GetRootLocation() + @"Cache\" + feedDef.FeedFilename).ToString());
		}

		private void SetValue(string Fieldname, string Value)
		{
			// Null properties get no row, but an empty string still adds one with a blank value.
			if(Value != null)
			{
				ListViewItem lvi = new ListViewItem(Fieldname.Trim());
				lvi.SubItems.Add(Value.Trim());
				lvwProperties.Items.Add(lvi);
			}
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}		
	}
}
