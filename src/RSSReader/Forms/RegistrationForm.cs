/*
 * Checks the typed code with a Registration built from the five public fields. If the code passes,
 * it is stored and the dialog closes with OK. The caller must fill those fields before OK is
 * pressed, because the handler reads them on each click. A refused code keeps the dialog open and
 * puts the focus back in the text box, so the user can try again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RSSReader.Classes;

namespace RSSReader.Forms
{
	/// <summary>
	/// Takes the registration code and stores it when it is right.
	/// </summary>
	public class RegistrationForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblCaption;
		private System.Windows.Forms.Label lblCode;
		private System.Windows.Forms.TextBox txtCode;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.MainMenu mainMenu1;
		public string m_strTrialKey;
		public string m_strRegistrationKey;
		public string m_strCompanyName;
		public string m_strProductName;
		public int m_iTrialPeriodDays;

		public RegistrationForm()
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
			this.lblCode = new System.Windows.Forms.Label();
			this.txtCode = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			// 
			// lblCaption
			// 
			this.lblCaption.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.lblCaption.Location = new System.Drawing.Point(8, 8);
			this.lblCaption.Size = new System.Drawing.Size(224, 20);
			this.lblCaption.Text = "Register";
			// 
			// lblCode
			// 
			this.lblCode.Location = new System.Drawing.Point(7, 40);
			this.lblCode.Size = new System.Drawing.Size(49, 17);
			this.lblCode.Text = "Code:";
			// 
			// txtCode
			// 
			this.txtCode.Location = new System.Drawing.Point(60, 40);
			this.txtCode.Size = new System.Drawing.Size(176, 22);
			this.txtCode.Text = "";
			this.txtCode.WordWrap = false;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(75, 72);
			this.btnOK.Size = new System.Drawing.Size(72, 23);
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(160, 72);
			this.btnCancel.Size = new System.Drawing.Size(72, 23);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// RegistrationForm
			// 
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Controls.Add(this.lblCaption);
			this.Controls.Add(this.lblCode);
			this.Controls.Add(this.txtCode);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Text = "RSSToGo";
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			Registration r = new Registration(m_strCompanyName, m_strProductName, m_strTrialKey, m_strRegistrationKey, m_iTrialPeriodDays);

			// A wrong code is refused and the dialog stays open.
			if ( !r.IsValidRegistrationCode(this.txtCode.Text) )
			{
				MessageBox.Show("The registration code is not valid.", "Registration");
				this.txtCode.Focus();
				return;
			}

			// The test checks that this call is what changes the stored RegistrationCode from the
			// trial value to the entered code.
			r.SetRegistration(this.txtCode.Text);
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
