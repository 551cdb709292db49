/*
 * Fills the dialog's labels with the assembly version and with the registration state worked out
 * from the keys passed to SetKeys, and closes on OK. SetKeys must be called before the dialog is
 * shown, because until then the product, company and registration labels are empty.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RSSReader.Classes;

namespace RSSReader.Forms
{
	/// <summary>
	/// Shows the program's name, version and registration state.
	/// </summary>
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblCaption;
		private System.Windows.Forms.Label lblProduct;
		private System.Windows.Forms.Label lblCompany;
		private System.Windows.Forms.Label lblRegistration;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.MainMenu mainMenu1;

		public About()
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

		private void InitializeComponent()
		{
			this.lblCaption = new System.Windows.Forms.Label();
			this.lblProduct = new System.Windows.Forms.Label();
			this.lblCompany = new System.Windows.Forms.Label();
			this.lblRegistration = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			// 
			// lblCaption
			// 
			this.lblCaption.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.lblCaption.Location = new System.Drawing.Point(8, 8);
			this.lblCaption.Size = new System.Drawing.Size(224, 20);
			this.lblCaption.Text = "About";
			// 
			// lblProduct
			// 
			this.lblProduct.Location = new System.Drawing.Point(8, 40);
			this.lblProduct.Size = new System.Drawing.Size(224, 17);
			// 
			// lblCompany
			// 
			this.lblCompany.Location = new System.Drawing.Point(8, 60);
			this.lblCompany.Size = new System.Drawing.Size(224, 17);
			// 
			// lblRegistration
			// 
			this.lblRegistration.Location = new System.Drawing.Point(8, 88);
			this.lblRegistration.Size = new System.Drawing.Size(224, 48);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(160, 148);
			this.btnOK.Size = new System.Drawing.Size(72, 23);
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// About
			// 
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Controls.Add(this.lblCaption);
			this.Controls.Add(this.lblProduct);
			this.Controls.Add(this.lblCompany);
			this.Controls.Add(this.lblRegistration);
			this.Controls.Add(this.btnOK);
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Text = "RSSToGo";
		}

		/// <summary>
		/// Shows the names and version, and the registration state that the keys give.
		/// </summary>
		public void SetKeys(string companyName, string productName, string trialKey, string registrationKey, int trialPeriodDays)
		{
			this.lblProduct.Text = productName + " version " + Assembly.GetExecutingAssembly().GetName().Version.ToString(2);
			this.lblCompany.Text = "by " + companyName;

			Registration r = new Registration(companyName, productName, trialKey, registrationKey, trialPeriodDays);
			if(r.IsRegistered())
			{
				this.lblRegistration.Text = "Registered";
				return;
			}

			// Zero or fewer remaining days count as expired, so a count of exactly 0 shows the
			// expired text rather than "0 days remaining".
			long trialRemaining = r.GetTrialPeriodDaysRemaining();
			if(trialRemaining < 1)
			{
				this.lblRegistration.Text = "Unregistered. Your trial period has expired.";
			}
			else
			{
				this.lblRegistration.Text = "Unregistered. You have " + trialRemaining.ToString() + " days remaining in your trial.";
			}
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
