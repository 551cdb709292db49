using System;
using System.Drawing;
using System.Windows.Forms;
using RSSReader.Classes;

namespace RSSReader.Forms
{
	/// <summary>
	/// Dialog for putting the defined feeds in a custom order.
	/// </summary>
	public class SortFeedList : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblCaption;
		private System.Windows.Forms.ListBox lstFeeds;
		private System.Windows.Forms.Button btnMoveUp;
		private System.Windows.Forms.Button btnMoveDown;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.MainMenu mainMenu1;
		/// <summary>
		/// The feeds, in the new order once the dialog closes with OK.
		/// </summary>
		public RSSReader.Classes.FeedDefs m_feedDefs;

		public SortFeedList(RSSReader.Classes.FeedDefs feedDefs)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Closing the dialog any way other than OK gives Cancel to the caller.
			this.DialogResult = DialogResult.Cancel;

			m_feedDefs = feedDefs;
			foreach(FeedDef def in m_feedDefs.feed)
			{
				this.lstFeeds.Items.Add(def);
			}
			if(this.lstFeeds.Items.Count > 0)
			{
				this.lstFeeds.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.lblCaption = new System.Windows.Forms.Label();
			this.lstFeeds = new System.Windows.Forms.ListBox();
			this.btnMoveUp = new System.Windows.Forms.Button();
			this.btnMoveDown = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			// 
			// lblCaption
			// 
			this.lblCaption.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.lblCaption.Location = new System.Drawing.Point(8, 8);
			this.lblCaption.Size = new System.Drawing.Size(224, 20);
			this.lblCaption.Text = "Sort Feed List";
			// 
			// lstFeeds
			// 
			this.lstFeeds.Location = new System.Drawing.Point(8, 32);
			this.lstFeeds.Size = new System.Drawing.Size(144, 184);
			// 
			// btnMoveUp
			// 
			this.btnMoveUp.Location = new System.Drawing.Point(160, 32);
			this.btnMoveUp.Size = new System.Drawing.Size(72, 23);
			this.btnMoveUp.Text = "Move Up";
			this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
			// 
			// btnMoveDown
			// 
			this.btnMoveDown.Location = new System.Drawing.Point(160, 64);
			this.btnMoveDown.Size = new System.Drawing.Size(72, 23);
			this.btnMoveDown.Text = "Move Down";
			this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(75, 224);
			this.btnOK.Size = new System.Drawing.Size(72, 23);
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(160, 224);
			this.btnCancel.Size = new System.Drawing.Size(72, 23);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// SortFeedList
			// 
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Controls.Add(this.lblCaption);
			this.Controls.Add(this.lstFeeds);
			this.Controls.Add(this.btnMoveUp);
			this.Controls.Add(this.btnMoveDown);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Text = "RSSToGo";
		}

		/// <summary>
		/// Moves the selected feed by the given number of places, if it stays in the list.
		/// </summary>
		private void MoveSelectedFeed(int places)
		{
			int index = this.lstFeeds.SelectedIndex;
			if(index < 0 || index + places < 0 || index + places >= this.lstFeeds.Items.Count)
			{
				return;
			}
			object def = this.lstFeeds.Items[index];
			this.lstFeeds.Items.RemoveAt(index);
			this.lstFeeds.Items.Insert(index + places, def);
			this.lstFeeds.SelectedIndex = index + places;
		}

		private void btnMoveUp_Click(object sender, System.EventArgs e)
		{
			MoveSelectedFeed(-1);
		}

		private void btnMoveDown_Click(object sender, System.EventArgs e)
		{
			MoveSelectedFeed(1);
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// The caller's feeds are left alone; the new order goes into a new collection.
			m_feedDefs = new FeedDefs();
			m_feedDefs.feed = new System.Collections.ArrayList(this.lstFeeds.Items);

			this.DialogResult = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			Close();
		}
	}
}
