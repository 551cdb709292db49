using System;
using System.Security.Cryptography;
using OpenNETCF.Win32;

namespace RSSReader.Classes
{
	/// <summary>
	/// This is the registration class which handles all the techical details of obtaining,
	/// verification and the time to disable the program if it is not registered and the trial
	/// time has elapsed.
	/// </summary>
	public class Registration
	{
		/// <summary>
		/// These fields must be set before IsRegistered or the trial methods run, since they build
		/// the registry path and the key to compare against.
		/// </summary>
		public string CompanyName = null;
		public string ProductName = null;
		public string TrialRegistrationKey = null;
		public string FullRegistrationKey = null;
		public int TrialPeriod = 15;
		public RegistrationInformation RegistrationInfo = null;

		public Registration()
		{
		}

		public Registration(string companyName, string productName, string trialKey, string registeredKey, int trialPeriod)
		{
			CompanyName = companyName;
			ProductName = productName;
			TrialRegistrationKey = trialKey;
			FullRegistrationKey = registeredKey;
			TrialPeriod = trialPeriod;

			// This call reads the registry and may create keys, so constructing the object has a
			// side effect.
			RegistrationInfo = GetRegistrationDetails(companyName, productName, trialKey);
		}
   
		public RegistrationInformation GetRegistrationDetails(string companyName, string productName, string trialKey)
		{
			// check to see if the company key is in there, if no create it
			RegistryKey companyKey = Registry.LocalMachine.OpenSubKey("Software\\" + companyName);
			if(companyKey == null)
			{
				Registry.LocalMachine.CreateSubKey("Software\\" + companyName);
			}
			else
				companyKey.Close();

			// check to see if the product is in there, if not create it
			RegistryKey productKey = Registry.LocalMachine.OpenSubKey("Software\\" + companyName + "\\" + productName);
			if(productKey == null)
			{
				Registry.LocalMachine.CreateSubKey("Software\\" + companyName + "\\" + productName);
			}
			else
				productKey.Close();

			RegistryKey rkKey;
			// Opened read-only; SetRegistration reopens the key as writable.
			rkKey = Registry.LocalMachine.OpenSubKey("Software\\"+companyName+"\\"+productName+"\\Registration");
			if(rkKey == null)
			{
				// create the schema area, and adding the initial info
				rkKey = Registry.LocalMachine.CreateSubKey("Software\\"+companyName+"\\"+productName+"\\Registration");
				
				// set the start date
				rkKey.SetValue("TrialStartDate",DateTime.Now.ToFileTime().ToString(),RegistryValueKind.String);

				// adding the trial license key into the registry
				rkKey.SetValue("RegistrationCode",trialKey,RegistryValueKind.String);
			}

			// Getting the registration details
			RegistrationInformation ri = new RegistrationInformation();
			ri.RegistrationCode = (string)rkKey.GetValue("RegistrationCode");
			// Throws if TrialStartDate was removed while the Registration key itself was kept.
			ri.TrialStartDate = Convert.ToInt64( rkKey.GetValue("TrialStartDate").ToString() );
			rkKey.Close();

			return ri;
		}

		public bool IsRegistered()
		{
			if(RegistrationInfo == null)
			{
				RegistrationInfo = GetRegistrationDetails(CompanyName, ProductName, TrialRegistrationKey);
			}
			return IsValidRegistrationCode(RegistrationInfo.RegistrationCode);
		}

		public long GetTrialPeriodDaysRemaining()
		{
			if(RegistrationInfo == null)
			{
				RegistrationInfo = GetRegistrationDetails(CompanyName, ProductName, TrialRegistrationKey);
			}

			DateTime dtStart = DateTime.FromFileTime(RegistrationInfo.TrialStartDate);
			DateTime dtEnd = DateTime.Now;

			TimeSpan tSpan = dtEnd - dtStart;
			// For example, a 15-day trial started 4 days ago gives 11. Values below zero mean
			// expired. Abs makes a start date in the future count the same as one in the past.
			return TrialPeriod - Math.Abs(tSpan.Days);
		}

		public bool IsValidRegistrationCode(string regCode)
		{
			// An exact, case-sensitive comparison. If both values are null, the code counts as
			// valid.
			return regCode == FullRegistrationKey;
		}

		public void SetRegistration(string regCode)
		{
			if(IsValidRegistrationCode(regCode))
			{
				RegistryKey rkKey;
				rkKey = Registry.LocalMachine.OpenSubKey("Software\\"+CompanyName+"\\"+ProductName+"\\Registration",true);
				rkKey.SetValue("RegistrationCode",regCode,RegistryValueKind.String);
				rkKey.Close();

			}
			else
			{
				new Exception("Invalid registration code.");
			}
		}

	}

	public class RegistrationInformation
	{
		public string RegistrationCode;
		public long TrialStartDate;
	}

}
