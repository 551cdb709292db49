/*
 * A dialog for entering or editing a feed's name and URL. The caller sets m_strFeedName and
 * m_strFeedURL before showing it; on Load those values fill the text boxes and choose an "Add" or
 * "Edit" caption. OK checks that both boxes are non-blank, copies them back into the two fields
 * and closes with DialogResult.OK. Both text boxes share one context menu whose handlers act on
 * whichever box has focus, using the OpenNETCF clipboard.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RSSReader.Forms
{
	/// <summary>
	/// Dialog for adding or editing a feed's name and URL.
	/// </summary>
	public class FeedProperties : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblFeedName;
		private System.Windows.Forms.TextBox txtFeedName;
		private System.Windows.Forms.TextBox txtFeedURL;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label lblFeedURL;
		public string m_strFeedName;
		/// <summary>
		/// This default matches the URL box's initial text, and ShowFeedFields treats it as "no URL
		/// yet".
		/// </summary>
		public string m_strFeedURL = "http://";
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.ContextMenu mnuctxTextActions;
		private System.Windows.Forms.MenuItem mnuctxTextCut;
		private System.Windows.Forms.MenuItem mnuctxTextCopy;
		private System.Windows.Forms.MenuItem mnuctxTextPaste;
		private System.Windows.Forms.MenuItem mnuctxTextSelectAll;
		private System.Windows.Forms.Label lblCaption;

		public FeedProperties()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Preset to Cancel; only btnOK_Click sets OK, and only after both checks pass.
			this.DialogResult = DialogResult.Cancel;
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FeedProperties));
			this.lblFeedName = new System.Windows.Forms.Label();
			this.txtFeedName = new System.Windows.Forms.TextBox();
			this.mnuctxTextActions = new System.Windows.Forms.ContextMenu();
			this.mnuctxTextCut = new System.Windows.Forms.MenuItem();
			this.mnuctxTextCopy = new System.Windows.Forms.MenuItem();
			this.mnuctxTextPaste = new System.Windows.Forms.MenuItem();
			this.mnuctxTextSelectAll = new System.Windows.Forms.MenuItem();
			this.txtFeedURL = new System.Windows.Forms.TextBox();
			this.lblFeedURL = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.lblCaption = new System.Windows.Forms.Label();
			// 
			// lblFeedName
			// 
			this.lblFeedName.Location = new System.Drawing.Point(7, 40);
			this.lblFeedName.Size = new System.Drawing.Size(49, 17);
			this.lblFeedName.Text = "Name:";
			// 
			// txtFeedName
			// 
			this.txtFeedName.AcceptsTab = true;
			this.txtFeedName.ContextMenu = this.mnuctxTextActions;
			this.txtFeedName.Location = new System.Drawing.Point(60, 40);
			this.txtFeedName.Size = new System.Drawing.Size(176, 22);
			this.txtFeedName.Text = "";
			this.txtFeedName.WordWrap = false;
			// 
			// mnuctxTextActions
			// 
			this.mnuctxTextActions.MenuItems.Add(this.mnuctxTextCut);
			this.mnuctxTextActions.MenuItems.Add(this.mnuctxTextCopy);
			this.mnuctxTextActions.MenuItems.Add(this.mnuctxTextPaste);
			this.mnuctxTextActions.MenuItems.Add(this.mnuctxTextSelectAll);
			this.mnuctxTextActions.Popup += new System.EventHandler(this.mnuctxTextActions_Popup);
			// 
			// mnuctxTextCut
			// 
			this.mnuctxTextCut.Text = "Cut";
			this.mnuctxTextCut.Click += new System.EventHandler(this.mnuctxTextCut_Click);
			// 
			// mnuctxTextCopy
			// 
			this.mnuctxTextCopy.Text = "Copy";
			this.mnuctxTextCopy.Click += new System.EventHandler(this.mnuctxTextCopy_Click);
			// 
			// mnuctxTextPaste
			// 
			this.mnuctxTextPaste.Text = "Paste";
			this.mnuctxTextPaste.Click += new System.EventHandler(this.mnuctxTextPaste_Click);
			// 
			// mnuctxTextSelectAll
			// 
			this.mnuctxTextSelectAll.Text = "Select All";
			this.mnuctxTextSelectAll.Click += new System.EventHandler(this.mnuctxTextSelectAll_Click);
			// 
			// txtFeedURL
			// 
			this.txtFeedURL.AcceptsTab = true;
			this.txtFeedURL.ContextMenu = this.mnuctxTextActions;
			this.txtFeedURL.Location = new System.Drawing.Point(60, 64);
			this.txtFeedURL.Size = new System.Drawing.Size(176, 22);
			this.txtFeedURL.Text = "http://";
			this.txtFeedURL.WordWrap = false;
			// 
			// lblFeedURL
			// 
			this.lblFeedURL.Location = new System.Drawing.Point(7, 64);
			this.lblFeedURL.Size = new System.Drawing.Size(49, 17);
			this.lblFeedURL.Text = "URL:";
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(160, 96);
			this.btnCancel.Size = new System.Drawing.Size(72, 23);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(75, 96);
			this.btnOK.Size = new System.Drawing.Size(72, 23);
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// lblCaption
			// 
			this.lblCaption.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.lblCaption.Location = new System.Drawing.Point(8, 8);
			this.lblCaption.Size = new System.Drawing.Size(224, 20);
			// 
			// FeedProperties
			// 
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Controls.Add(this.lblCaption);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.txtFeedURL);
			this.Controls.Add(this.lblFeedURL);
			this.Controls.Add(this.txtFeedName);
			this.Controls.Add(this.lblFeedName);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Text = "RSSToGo";
			this.Load += new System.EventHandler(this.FeedProperties_Load);

		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Make sure that we have a feed name
			if ( this.txtFeedName.Text.Trim().Length == 0 )
			{
				// Returns without closing, so the dialog stays open with focus on the box that
				// needs fixing.
				MessageBox.Show("'Feed Name' is required.");
				this.txtFeedName.Focus();
				return;
			}

			// Make sure that we have a feed URL
			if ( this.txtFeedURL.Text.Trim().Length == 0 )
			{
				MessageBox.Show("'Feed URL' is required.");
				this.txtFeedURL.Focus();
				return;
			}


			// Values are stored as typed: trimming is used only for the blank check, so "  News "
			// is kept with its spaces.
			m_strFeedName = this.txtFeedName.Text;
			m_strFeedURL = this.txtFeedURL.Text;

			this.DialogResult = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			Close();
		}

		private void ShowFeedFields()
		{
			// Runs once, when the dialog opens, so what the user types stays. Callers must set
			// both fields before showing the dialog.
			this.txtFeedName.Text = m_strFeedName;
			this.txtFeedURL.Text = m_strFeedURL;

			if ( m_strFeedName == "" || m_strFeedName == null )
			{
				if ( m_strFeedURL == "http://" || m_strFeedURL == "" || m_strFeedURL == null )
				{
					this.lblCaption.Text = "Add a Feed";
					return;
				}
			}

			this.lblCaption.Text = "Edit Feed";
		}

		private void FeedProperties_Load(object sender, System.EventArgs e)
		{
			ShowFeedFields();
			txtFeedName.Focus();
		}

		private void mnuctxTextSelectAll_Click(object sender, System.EventArgs e)
		{
			// Each handler acts on the focused box; if neither box reports focus, nothing happens.
			if ( txtFeedName.Focused )
			{
				txtFeedName.SelectAll();
			}

			if ( txtFeedURL.Focused )
			{
				txtFeedURL.SelectAll();
			}
		}

		private void mnuctxTextCut_Click(object sender, System.EventArgs e)
		{
			if ( txtFeedName.Focused )
			{
				OpenNETCF.Windows.Forms.Clipboard.SetText(txtFeedName.SelectedText);
				// Setting SelectedText to "" deletes the selection that was just copied.
				txtFeedName.SelectedText = "";
			}

			if ( txtFeedURL.Focused )
			{
				OpenNETCF.Windows.Forms.Clipboard.SetText(txtFeedURL.SelectedText);
				txtFeedURL.SelectedText = "";
			}
		}

		private void mnuctxTextCopy_Click(object sender, System.EventArgs e)
		{
			if ( txtFeedName.Focused )
			{
				OpenNETCF.Windows.Forms.Clipboard.SetText(txtFeedName.SelectedText);
			}

			if ( txtFeedURL.Focused )
			{
				OpenNETCF.Windows.Forms.Clipboard.SetText(txtFeedURL.SelectedText);
			}
		}

		private void mnuctxTextPaste_Click(object sender, System.EventArgs e)
		{
			if ( txtFeedName.Focused )
			{
				// This replaces the current selection, or inserts at the caret when nothing is
				// selected.
				txtFeedName.SelectedText = OpenNETCF.Windows.Forms.Clipboard.GetText();
			}

			if ( txtFeedURL.Focused )
			{
				txtFeedURL.SelectedText = OpenNETCF.Windows.Forms.Clipboard.GetText();
			}
		}

		private void mnuctxTextActions_Popup(object sender, System.EventArgs e)
		{
			// Checked on every popup, so Paste is enabled only while the clipboard holds text.
			if ( OpenNETCF.Windows.Forms.Clipboard.ContainsText() )
			{
				this.mnuctxTextPaste.Enabled = true;
			}
			else
			{
				this.mnuctxTextPaste.Enabled = false;
			}
		}
	}
}
