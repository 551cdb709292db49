using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Reflection;

namespace RSSReader.Classes
{
	/// The root node for the XML file.
	[XmlRoot("Feeds", Namespace="http://www.feeds.example/rssfeeds/", IsNullable=true)]
	[XmlType(Namespace="http://www.feeds.example/rssfeeds/")]
	public class FeedDefs
	{
		/// The items or detail content.
		[XmlElement("Feed", Type=typeof(FeedDef), IsNullable=true)]
		public ArrayList feed = new ArrayList();

		//-------
		// Serialization

		public void Serialize(string Filename)
		{
			// Always keep one copy of backup, once there is a file to copy
			if(File.Exists(Filename))
			{
				File.Copy(Filename,Filename +  ".bak", true);
			}

			// Create a writer
			XmlTextWriter writer = new XmlTextWriter(Filename, System.Text.Encoding.UTF8);

			// Create the XML document
			XmlDocument	 doc = new XmlDocument();

			// Create the declaration 
			doc.AppendChild(doc.CreateXmlDeclaration("1.0","utf-8",""));
				
			// Create the Root element
			XmlElement root =	doc.CreateElement("Feeds");

			// Records the major.minor assembly version, for example "1.0", in the file.
			root.SetAttribute("version",Assembly.GetExecutingAssembly().GetName().Version.ToString(2));
			root.SetAttribute("xmlns:xsi","http://www.w3.org/2001/XMLSchema-instance");
			root.SetAttribute("xmlns:xsd","http://www.w3.org/2001/XMLSchema");

			//
			// Now add the rest to the Root Element
			//
			foreach(FeedDef def in feed)
			{
				root.AppendChild( def.Serialize(ref doc));
			}

			// Add to the document
			doc.AppendChild(root);
			
			//	Now write it to the XML file
			doc.WriteTo(writer);
			// The target file is truncated when the writer opens, so a failure in between leaves
			// only the .bak copy intact.
			writer.Close();			
		}
	

		/// Loads the XML file into the object
		public void Deserialize(String Filename)
		{
			// Clear current values
			feed.Clear();

			XmlDocument doc = new XmlDocument();
			
			// Parse XML
			doc.Load(Filename);

			// Get the root node			
			XmlNode root = doc.DocumentElement;
			
			if(root == null)
			{
				throw new Exception("XML format error.  Root node is missing.");
			}

			FeedDef TmpDef;
			// Every child of the root is read as a feed. A non-Feed child makes
			// FeedDef.Deserialize throw partway through loading.
			foreach(XmlNode node in root.ChildNodes)
			{
				TmpDef = new FeedDef();

				TmpDef.Deserialize(node);				
				feed.Add(TmpDef);
			}
		}
	}
}
