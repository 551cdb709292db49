using System;
using System.IO;
using System.Reflection;

namespace DalbeMex.RSS
{
	public class RSSFeedStore
	{
		private string m_strProgramRoot;
		
		public RSSFeedStore()
		{
			m_strProgramRoot = RSSFeedStore.GetRootLocation() + @"Cache\";
		}

		/// <summary>
		/// Returns the folder of the executing assembly, ending with a backslash.
		/// </summary>
		public static string GetRootLocation()
		{
			string ret = "";

			string location = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;

			location = System.IO.Path.GetDirectoryName(location);
			if(!location.EndsWith(@"\"))
			{
				location += '\\';
			}

			ret = location;
			return ret;
		}

		/// <summary>
		/// Returns the file url of the xml file stored for the key.
		/// </summary>
		/// <param name="Key">Key of the feed</param>
		public static string GetRSSData(string Key)
		{
			ValidateKey(Key);

			string fileLocation = GetRootLocation() + Key + ".xml";
			return "file://" + fileLocation;
		}

		public static void SetRSSData(string Key, string RSSXMLDocument, bool CreateIfNew)
		{

		}
	
		public static void DeleteRSSData(string Key)
		{

		}

		/// <summary>
		/// Creates a key from a string by replacing periods and backslashes
		/// with underscores.
		/// </summary>
		public static string CreateKey(string Seed)
		{
			return Seed.Replace('.', '_').Replace('\\', '_');
		}
		
		public static void ValidateKey(string Key)
		{
			
		}
	}
}
