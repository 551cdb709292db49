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
			// GetRootLocation ends with a backslash, so the folder name is appended directly.
			m_strProgramRoot = RSSFeedStore.GetRootLocation() + @"Cache\";
		}

		/// <summary>
		/// Returns the folder of the executing assembly, ending with a backslash.
		/// </summary>
		public static string GetRootLocation()
		{
			string ret = "";

			// CodeBase is a URI string; LocalPath turns it into a file system path.
			string location = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;

			location = System.IO.Path.GetDirectoryName(location);
			// The trailing backslash lets callers append a file name without a separator.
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

		/// <summary>
		/// Writes the xml document to the file stored for the key. A missing file is
		/// created only when CreateIfNew is true.
		/// </summary>
		public static void SetRSSData(string Key, string RSSXMLDocument, bool CreateIfNew)
		{
			ValidateKey(Key);

			// Truncate throws when the file is missing; Create makes the file or empties an
			// existing one.
			FileStream stream = new FileStream(GetRootLocation() + Key + ".xml", CreateIfNew ? FileMode.Create : FileMode.Truncate, FileAccess.Write);
			StreamWriter writer = new StreamWriter(stream);
			writer.Write(RSSXMLDocument);
			writer.Close();
		}
	
		/// <summary>
		/// Deletes the file stored for the key.
		/// </summary>
		public static void DeleteRSSData(string Key)
		{
			ValidateKey(Key);

			// File.Delete does not throw when the file is already gone.
			File.Delete(GetRootLocation() + Key + ".xml");
		}

		/// <summary>
		/// Creates a key from a string by replacing periods and backslashes
		/// with underscores.
		/// </summary>
		public static string CreateKey(string Seed)
		{
			// Example: "a.b\c" becomes "a_b_c". Seeds that differ only in these characters or
			// underscores give the same key; a null seed throws.
			return Seed.Replace('.', '_').Replace('\\', '_');
		}
		
		/// <summary>
		/// Throws an ArgumentException unless the key is one that CreateKey makes: not empty,
		/// and without periods or backslashes.
		/// </summary>
		public static void ValidateKey(string Key)
		{
			if(Key == null || Key == "" || Key.IndexOf('.') > -1 || Key.IndexOf('\\') > -1)
			{
				throw new ArgumentException("Invalid key: " + Key, "Key");
			}
		}
	}
}
