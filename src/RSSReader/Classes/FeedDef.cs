using System;
using System.Xml;
using System.Net;
using System.IO;
using System.Xml.Serialization;
using DalbeMex.RSS;

namespace RSSReader.Classes
{
	[XmlRoot("Feed", Namespace="http://www.feeds.example/rssfeeds/", IsNullable=true)]
	[XmlType(Namespace="http://www.feeds.example/rssfeeds/")]
	public class FeedDef
	{
		// Properties
		private string m_strFeedName;
		private string m_strFeedURL;
		private string m_strFeedFilename;
		private	DalbeMex.RSS.RssFeed m_Feed;

		/// <summary>
		/// Loaded lazily on first access. A missing cache file triggers a blocking network download
		/// on the calling thread.
		/// </summary>
		[XmlIgnore]
		public DalbeMex.RSS.RssFeed Feed
		{
			get
			{
				if(m_Feed == null)
				{
					// load the rss feed.  If the file does not exist, trigger a download first then load the feed
					if(!File.Exists(DalbeMex.RSS.RSSFeedStore.GetRootLocation() + "Cache\\" + m_strFeedFilename))
					{
						DownloadRSSDocument();
					}

					m_Feed = DalbeMex.RSS.RssFeeds.LoadFeedFromFile(DalbeMex.RSS.RSSFeedStore.GetRootLocation() + "Cache\\" + m_strFeedFilename,m_strFeedName,m_strFeedURL,m_strFeedFilename);
				}
				return m_Feed;
			}
		}

		[XmlIgnore]
		public bool IsCached
		{
			// Checks only that the cache file exists, not whether its contents are current or well
			// formed.
			get{return File.Exists(DalbeMex.RSS.RSSFeedStore.GetRootLocation() + "Cache\\" + m_strFeedFilename);}
		}

		[XmlElement("Name")]
		public string FeedName
		{
			get{return m_strFeedName;}
			
			set
			{
				// Null or empty values are refused and leave the stored name as it was.
				if( (value != null) && (value != ""))
				{
					m_strFeedName = value;
				}
				else
				{
					throw new Exception("Cannot assign NULL or EmtpyString to FeedName property.");
				}
			}
		}

		[XmlElement("URL")]
		public string FeedURL
		{
			get{return m_strFeedURL;}
			
			set
			{
				if( (value != null) && (value != ""))
				{
					m_strFeedURL = value;
				}
				else
				{
					throw new Exception("Cannot assign NULL or EmtpyString to FeedURL property.");
				}

				// Generate the local filename
				FeedFilename = GenerateFeedFilename(value) + ".xml";
			}
		}

		[XmlElement("FeedFilename")]
		public string FeedFilename
		{
			get{	return m_strFeedFilename;	}

			set 
			{ 
				// If the filename exists on disk, rename this suckah
				if((m_strFeedFilename != null) && (m_strFeedFilename != "") && File.Exists("XML\\Feeds\\" + m_strFeedFilename))
				{
					File.Move("Cache\\" + m_strFeedFilename,"Cache\\" + value);
				}
				m_strFeedFilename = value; 
			}
		}

		// Public Constructors
		public FeedDef()
		{
			m_strFeedName = "";
			m_strFeedURL = "";
			m_strFeedFilename = "";
		}

		public FeedDef(string FeedName, string FeedURL)
		{
			m_strFeedName = FeedName;
			m_strFeedURL = FeedURL;
			m_strFeedFilename = GenerateFeedFilename(FeedURL) + ".xml";
		}

		public void ReloadFeed(bool ForceDownload)
		{
			if(ForceDownload)
			{
				DownloadRSSDocument();
			}
			// Without forcing a download, this re-reads the cache file, and it must already exist.
			m_Feed = DalbeMex.RSS.RssFeeds.LoadFeedFromFile(DalbeMex.RSS.RSSFeedStore.GetRootLocation() + "Cache\\" + m_strFeedFilename,m_strFeedName,m_strFeedURL,m_strFeedFilename);
		}

		// Now we need to download the RSS source file to our local cache
		public void DownloadRSSDocument()
		{
			HttpWebResponse response = null;
			XmlTextWriter writer = null;
			try
            {
				HttpWebRequest request = (HttpWebRequest) WebRequest.Create(m_strFeedURL);

				response = (HttpWebResponse) request.GetResponse();

				if(response.StatusCode != HttpStatusCode.OK)
				{
					WebException WebEx = new WebException("Error loading RSS File: " + response.StatusDescription);
					response.Close();
					throw WebEx;
				}

				Stream objWebStream = response.GetResponseStream();

				XmlDocument doc = new XmlDocument();
				// No resolver, so external DTDs or entities are never fetched while the document
				// is parsed.
				doc.XmlResolver = null;
				StreamReader reader = new StreamReader(objWebStream,System.Text.Encoding.UTF8,false);
				
				// Strip off the first line when it holds only the XML declaration (or nothing)
				string firstLine = reader.ReadLine();
				if(firstLine != null && firstLine.Trim() != "" && !firstLine.Trim().EndsWith("?>"))
				{
					doc.LoadXml(firstLine + "\n" + reader.ReadToEnd());
				}
				else
				{
					doc.Load(reader);
				}
				
				// Overwrites any existing cache file for this feed.
				writer = new XmlTextWriter(DalbeMex.RSS.RSSFeedStore.GetRootLocation() + "Cache\\" + m_strFeedFilename,System.Text.Encoding.UTF8);
				doc.Save(writer);

				reader.Close();
				objWebStream.Close();
				
			}
            catch(Exception ex)
            {
                throw ex;
            } 
			finally
			{
				// Releases the connection and the cache file, also when the feed cannot be read
				if(writer != null) writer.Close();
				if(response != null) response.Close();
			}
		}

		/// <summary>
		/// Replaces characters that cannot appear in file names with underscores. Distinct URLs can
		/// end up with the same name.
		/// </summary>
		private string GenerateFeedFilename(string FeedURL)
		{
			return FeedURL.Replace(':','_').Replace('\\','_').Replace('/','_').Replace('%','_').Replace('?','_').Replace('*','_').Replace('"','_').Replace('<','_').Replace('>','_').Replace('|','_');
		}

		// Override to string property to enable the custom object to be displayed directly as a string in list controls
		public override string ToString()
		{
			return m_strFeedName;
		}

		//-------
		// Serialization

		// Create XML format
        public System.Xml.XmlElement Serialize(ref System.Xml.XmlDocument doc)
        {
            System.Xml.XmlElement FeedElement = doc.CreateElement("Feed"); 
			System.Xml.XmlElement Node;

			Node = doc.CreateElement("Name");
			Node.InnerText = m_strFeedName;
			FeedElement.AppendChild(Node);

			Node = doc.CreateElement("URL");
			Node.InnerText = m_strFeedURL;
			FeedElement.AppendChild(Node);

			Node = doc.CreateElement("FeedFilename");
			Node.InnerText = m_strFeedFilename;
			FeedElement.AppendChild(Node);

			return FeedElement;
        }

        // Create custom object based on XML data
		public void Deserialize(System.Xml.XmlNode nd)
		{
			// The name check ignores case, and so does the matching of child elements below.
			if(nd.Name.ToLower() != "feed")
			{
				ApplicationException e = new ApplicationException("Root node not recognized");
				throw e;
			}

			foreach(XmlNode n in nd.ChildNodes)
			{
				switch(n.Name.ToLower())
				{
					case "name":
						m_strFeedName = n.InnerText;
						break;

					case "url":
						m_strFeedURL = n.InnerText;
						break;

					case "feedfilename":
						m_strFeedFilename = n.InnerText;
						break;		

					// Unknown child elements are skipped so files holding extra fields still load.
					default:
						// we do nothing, but maybe for the next version
						// something new is here we don't know about
						break;
				}
			}
		}
	}
}
