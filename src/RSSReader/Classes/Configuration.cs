using System;
using OpenNETCF.Win32;

namespace RSSReader.Classes
{
    /// <summary>
    /// Wraps the registry-backed settings. Filter and activation values live under
    /// Software\SolroDex\RSSToGo, the preview flag sits directly under that key.
    /// </summary>
    public class Configuration
    {
        private FilterConfig m_filterConfig;
		private ActivationConfig activationConfig;
		private bool m_bPreviewArticle=false;

		// Class Constructor opens the Registry and sets the default to what is the stored defaults
		public Configuration()
		{
			// Must run before any read or write, since Serialize and Deserialize open the keys
			// without checking for null and would fail on a fresh device.
			VerifyConfigurationStructure();

			m_filterConfig = new FilterConfig();
			activationConfig = new ActivationConfig();
		}

		public bool PreviewArticle
		{
			get	{ return m_bPreviewArticle;	}
			// Every assignment writes the whole configuration back to the registry, not just this
			// value.
			set	{ m_bPreviewArticle = value; Serialize();	}
		}

		public FilterConfig filter
		{
			get {return m_filterConfig;	}
			set {m_filterConfig = value; Serialize();}
		}

		public ActivationConfig Activation
		{
			get	{ return activationConfig; }
			set	{ activationConfig = value; Serialize(); }
		}

		// Check for the configuration structure in the Registry and create if neccesary
		void VerifyConfigurationStructure()
		{
			RegistryKey RSSKey;
			RegistryKey FilterKey;

			RSSKey = Registry.LocalMachine.OpenSubKey(@"Software\SolroDex\RSSToGo",true);
			if(RSSKey == null)
			{
				RSSKey = Registry.LocalMachine.CreateSubKey(@"Software\SolroDex\RSSToGo",true);
			}

			FilterKey = RSSKey.OpenSubKey("Filter",true);
			if(FilterKey == null)
			{
				FilterKey = RSSKey.CreateSubKey("Filter",true);
			}

			// Defaults are seeded only when a value is absent, so existing user settings survive
			// each construction.
			if(FilterKey.GetValue("Day")==null)
			{
				FilterKey.SetValue("Day",FilterType.All,RegistryValueKind.DWord);
			}
			if(FilterKey.GetValue("Read")==null)
			{
				FilterKey.SetValue("Read",0,RegistryValueKind.DWord);
			}
			
			FilterKey.Close();
			RSSKey.Close();
		}

		// Read the configuration from the Registry
		public void Deserialize()
		{
			RegistryKey ConfigKey;
			
			// The flag stops each property setter from writing its value straight back to the
			// registry while it is being loaded from there.
			m_filterConfig.SetSerializeFlag();

			ConfigKey = Registry.LocalMachine.OpenSubKey(@"Software\SolroDex\RSSToGo\Filter",true);
			// The fallbacks match the seeded defaults: all dates for Day and 0 for Read.
			m_filterConfig.ByDay = System.Convert.ToInt32(ConfigKey.GetValue("Day",FilterType.All));
			m_filterConfig.ByReadFlag = System.Convert.ToInt32(ConfigKey.GetValue("Read",0));
			ConfigKey.Close();


			m_filterConfig.ClearSerializeFlag();

			//-------------------
			// Get Activation Mode from the Registry
			activationConfig.SetSerializeFlag();

			ConfigKey = Registry.LocalMachine.OpenSubKey(@"Software\SolroDex\RSSToGo",true);

			activationConfig.Activation = (ActivationMode)System.Convert.ToInt32(ConfigKey.GetValue("ActivationMode",0));
			// This goes through the PreviewArticle setter, so loading also calls Serialize and
			// rewrites every value just read.
			PreviewArticle = (System.Convert.ToInt32(ConfigKey.GetValue("PreviewArticle",0))==1);

			ConfigKey.Close();


			activationConfig.ClearSerializeFlag();
		}

		// Write the configuration out to the registry
		public void Serialize()
		{
			RegistryKey ConfigKey;

			ConfigKey = Registry.LocalMachine.OpenSubKey(@"Software\SolroDex\RSSToGo\Filter",true);
			ConfigKey.SetValue("Day",m_filterConfig.ByDay,RegistryValueKind.DWord);
			ConfigKey.SetValue("Read",m_filterConfig.ByReadFlag,RegistryValueKind.DWord);
			ConfigKey.Close();

			ConfigKey = Registry.LocalMachine.OpenSubKey(@"Software\SolroDex\RSSToGo",true);
			ConfigKey.SetValue("ActivationMode",System.Convert.ToInt32(activationConfig.Activation),RegistryValueKind.DWord);
			// Stored as 1 or 0. Deserialize treats only 1 as true.
			if(PreviewArticle)
			{
				ConfigKey.SetValue("PreviewArticle",1);
			}
			else
			{
				ConfigKey.SetValue("PreviewArticle",0);
			}
			ConfigKey.Close();
		}
	}

	/// <summary>
	/// Filter settings. Each setter writes through to the Filter registry key unless the
	/// serialization flag is set.
	/// </summary>
	public class FilterConfig
	{
		// private properties
		private int m_byDay;		
		private int m_byReadFlag;		
	
		public void SetSerializeFlag()
		{m_bInSerialization = true;}

		public void ClearSerializeFlag()
		{m_bInSerialization = false;}
    
		public int ByDay
		{
			get {return m_byDay;	}

			set	{
				m_byDay = value;
				if(!m_bInSerialization)
				{
					// Set the value in the registry if this change
					// is being caused by anything other than the serialization process
					OpenNETCF.Win32.RegistryKey FilterKey = OpenNETCF.Win32.Registry.LocalMachine.OpenSubKey(@"Software\SolroDex\RSSToGo\Filter",true);
					FilterKey.SetValue("Day",value,RegistryValueKind.DWord);
					FilterKey.Close();
				}
			}
		}

		public int ByReadFlag
		{
			get {return m_byReadFlag;	}

			set	{
				m_byReadFlag = value;
				if(!m_bInSerialization)
				{
					// Set the value in the registry if this change
					// is being caused by anything other than the serialization process
					OpenNETCF.Win32.RegistryKey FilterKey = OpenNETCF.Win32.Registry.LocalMachine.OpenSubKey(@"Software\SolroDex\RSSToGo\Filter",true);
					FilterKey.SetValue("Read",value,RegistryValueKind.DWord);
					FilterKey.Close();
				}
			}
		}
		/// <summary>
		/// The serialization flag. Callers must clear it after a load, or later changes stay in
		/// memory only.
		/// </summary>
		bool m_bInSerialization=false;
	}


	/// <summary>
	/// Activation mode, written through to the main key as a DWord on each change outside
	/// serialization.
	/// </summary>
	public class ActivationConfig
	{
		private ActivationMode activationMode = ActivationMode.NavigationMode;
		private bool m_bInSerialization=false;

		public void SetSerializeFlag()
		{m_bInSerialization = true;}

		public void ClearSerializeFlag()
		{m_bInSerialization = false;}

		public ActivationMode Activation
		{
			get {return activationMode;	}

			set	 {
			    activationMode = value;

				if(!m_bInSerialization)
				{
					// Set the value in the registry if this change
					// is being caused by anything other than the serialization process
					OpenNETCF.Win32.RegistryKey ConfigKey;

					ConfigKey = OpenNETCF.Win32.Registry.LocalMachine.OpenSubKey(@"Software\SolroDex\RSSToGo",true);
					ConfigKey.SetValue("ActivationMode",System.Convert.ToInt32(activationMode),RegistryValueKind.DWord);
					ConfigKey.Close();
				}
			}
		}
	}

	/// <summary>
	/// The date filters of the article list, stored as the Filter key's "Day" value.
	/// </summary>
	public sealed class FilterType
	{
		public const int All = -1;
		public const int Today = 0;
		public const int Past24Hours = 1;
		public const int PastWeek = 7;
		public const int PastMonth = 31;
	}

	/// <summary>
	/// How the article list opens an article.
	/// </summary>
	public enum ActivationMode
	{
		/// <summary>
		/// A tap on an article opens it.
		/// </summary>
		TapMode = 0,
		/// <summary>
		/// Highlighting an article previews it; activating it opens it.
		/// </summary>
		NavigationMode = 1
	}
}
