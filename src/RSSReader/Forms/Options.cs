/*
 * Shows the caller's Configuration as a check box and a pair of radio buttons, and writes the
 * choices back into it only when OK is pressed. SetConfig has to run before the dialog is shown,
 * because the OK handler writes through m_config and reads nothing from the form until then.
 * Cancel leaves the configuration as it was, and so does closing the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RSSReader.Classes;

namespace RSSReader.Forms
{
	/// <summary>
	/// Dialog for the article preview and the activation mode of the article list.
	/// </summary>
	public class Options : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblCaption;
		private System.Windows.Forms.CheckBox chkPreviewArticle;
		private System.Windows.Forms.Label lblActivation;
		private System.Windows.Forms.RadioButton optTapMode;
		private System.Windows.Forms.RadioButton optNavigationMode;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.MainMenu mainMenu1;
		private RSSReader.Classes.Configuration m_config;

		public Options()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Closing the dialog any way other than OK gives Cancel to the caller.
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
			this.lblCaption = new System.Windows.Forms.Label();
			this.chkPreviewArticle = new System.Windows.Forms.CheckBox();
			this.lblActivation = new System.Windows.Forms.Label();
			this.optTapMode = new System.Windows.Forms.RadioButton();
			this.optNavigationMode = new System.Windows.Forms.RadioButton();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			// 
			// lblCaption
			// 
			this.lblCaption.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.lblCaption.Location = new System.Drawing.Point(8, 8);
			this.lblCaption.Size = new System.Drawing.Size(224, 20);
			this.lblCaption.Text = "Options";
			// 
			// chkPreviewArticle
			// 
			this.chkPreviewArticle.Location = new System.Drawing.Point(8, 40);
			this.chkPreviewArticle.Size = new System.Drawing.Size(224, 20);
			this.chkPreviewArticle.Text = "Preview the highlighted article";
			// 
			// lblActivation
			// 
			this.lblActivation.Location = new System.Drawing.Point(8, 72);
			this.lblActivation.Size = new System.Drawing.Size(224, 17);
			this.lblActivation.Text = "Open an article:";
			// 
			// optTapMode
			// 
			this.optTapMode.Location = new System.Drawing.Point(16, 92);
			this.optTapMode.Size = new System.Drawing.Size(216, 20);
			this.optTapMode.Text = "With a tap";
			// 
			// optNavigationMode
			// 
			this.optNavigationMode.Location = new System.Drawing.Point(16, 114);
			this.optNavigationMode.Size = new System.Drawing.Size(216, 34);
			this.optNavigationMode.Text = "Highlight to preview, activate to open";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(75, 160);
			this.btnOK.Size = new System.Drawing.Size(72, 23);
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(160, 160);
			this.btnCancel.Size = new System.Drawing.Size(72, 23);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// Options
			// 
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Controls.Add(this.lblCaption);
			this.Controls.Add(this.chkPreviewArticle);
			this.Controls.Add(this.lblActivation);
			this.Controls.Add(this.optTapMode);
			this.Controls.Add(this.optNavigationMode);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Text = "RSSToGo";
		}

		/// <summary>
		/// Keeps the caller's configuration and shows its settings.
		/// </summary>
		public void SetConfig(ref RSSReader.Classes.Configuration config)
		{
			m_config = config;
			this.chkPreviewArticle.Checked = m_config.PreviewArticle;
			this.optNavigationMode.Checked = (m_config.Activation.Activation == ActivationMode.NavigationMode);
			// Exactly one radio button ends up checked, and any mode other than NavigationMode
			// shows as tap mode.
			this.optTapMode.Checked = !this.optNavigationMode.Checked;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// The configuration's setters save each value to the registry.
			if ( this.optNavigationMode.Checked )
			{
				m_config.Activation.Activation = ActivationMode.NavigationMode;
			}
			else
			{
				m_config.Activation.Activation = ActivationMode.TapMode;
			}
			m_config.PreviewArticle = this.chkPreviewArticle.Checked;

			// OK is set only after both values are stored, so a caller that gets OK can rely on
			// the configuration already holding the new choices.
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
