using System;
using System.IO;
using System.Net;
using System.Xml;

namespace DalbeMex.RSS
{
	public class RssFeed
	{
		public string Title;
		public string Description;
		public string Link;
		public string Language;
		public string Copyright;
		public string Webmaster;
		public string PubDate;
		public DateTime dtPubDate;
		public string LastBuildDate;
		public string Category;
		public string Generator;
		public string Ttl;
		public string Rating;
		public string Skiphours;
		public string Skipdays;
		public string ManagingEditor;
		public RssItems Items;
		public string ErrorMessage;
		public string FeedName;
		public string Key;
		public string URL;

		//private fields
		private string rootNodeName = "rss";
		private string channelNodeName = "channel";
		private bool rdfMode = false;

		public RssFeed()
		{
			this.Items=new RssItems();
		}

		#region Properties
		/// <summary>
		/// This is the root node of the xml file.  Normally this is "rss"
		/// if the RdfMode property is set to true, this is changed to
		/// "rdf:RDF".
		/// </summary>
		public string RootNodeName
		{
			get 
			{
				return rootNodeName;
			}
			set
			{
				rootNodeName = value;
			}
		}
		/// <summary>
		/// This is the channel node of the xml file.  Default is "channel"
		/// </summary>
		public string ChannelNodeName
		{
			get 
			{
				return channelNodeName;
			}
			set
			{
				channelNodeName = value;
			}
		}

		/// <summary>
		/// Toggles rdfMode.  When set to true, this assumes the RSS Feed
		/// is RDF compatible. (Resource Description Framework)
		/// </summary>
		public bool RdfMode
		{
			get
			{
				return rdfMode;
			}
			set
			{
				if(value)
				{
					rootNodeName = "rdf:RDF";
				}
				else
				{
					rootNodeName = "rss";
				}
				rdfMode = value;
			}
		}

		#endregion
		#region Get HTML from Feed
		public string GetFeedAsHTML()
		{
			
			string ColumnTemplate = "<ul>%Items%</ul>";
			//Item Prefix is the beginning of each row.
			string ItemPrefix = "<p><b><a href=\"%Link%\">%Title%</a></b><br/>" 
				+ "<table width=90% align=right>"
				+ "<tr><td>%Description%</td></tr>"
				+ "</table>"
				+ "</p>";
			//After each row, the Item Suffix is added in
			string ItemSuffix = "<br/>";
			
			string ret = GetHtmlContents(this,
				ColumnTemplate,
				ItemPrefix,
				ItemSuffix,
				0
				);
			return ret;
		}

		//This routine removes all html tags from a string
		//It is intended for use with the Description field
		//of the Items
		public static string RemoveTags(string HTML)
		{
			string ret = "";
			int lastClosingChar = 0;
			if (HTML == null) return ret;
			
			//find the first <
			int idx = HTML.IndexOf('<');
			while (idx > -1)
			{
				//add everything up to point
				ret += HTML.Substring(lastClosingChar,idx-lastClosingChar);
				//find the next closing >
				int idxClosing = HTML.IndexOf('>',idx);
				if (idxClosing == -1) idxClosing = HTML.Length - 1;
				lastClosingChar = idxClosing+1;
				//search for next <
				idx = HTML.IndexOf('<',lastClosingChar);
			}
			//add unaffected trailer
			ret += HTML.Substring(lastClosingChar,HTML.Length-lastClosingChar);
			
			return ret;
		}
		
		public string GetFeedSummaryAsHTML()
		{
			RssFeed NewRssFeed = new RssFeed();

			NewRssFeed.Title = this.Title;
			NewRssFeed.Description = this.Description;
			NewRssFeed.Link = this.Link;
			NewRssFeed.Language = this.Language;
			NewRssFeed.Copyright = this.Copyright;
			NewRssFeed.Webmaster = this.Webmaster;
			NewRssFeed.PubDate = this.PubDate;
			NewRssFeed.LastBuildDate = this.LastBuildDate;
			NewRssFeed.Category = this.Category;
			NewRssFeed.Generator = this.Generator;
			NewRssFeed.Ttl = this.Ttl;
			NewRssFeed.Rating = this.Rating;
			NewRssFeed.Skiphours = this.Skiphours;
			NewRssFeed.Skipdays = this.Skipdays;
			NewRssFeed.ManagingEditor = this.ManagingEditor;
			NewRssFeed.FeedName = this.FeedName;
			NewRssFeed.Key = this.Key;
			NewRssFeed.URL = this.URL;
			NewRssFeed.Items = new RssItems();

			foreach (RssItem item in this.Items)
			{
				RssItem newItem = new RssItem();
				newItem.Title = item.Title;
				newItem.Link = item.Link;
				newItem.Author = item.Author;
				newItem.Comments = item.Comments;
				newItem.Pubdate = item.Pubdate;
				newItem.dtPubdate = item.dtPubdate;
				newItem.Guid = item.Guid;
				//Calculate the new description
				string plainText = RemoveTags(item.Description);
				newItem.Description = plainText.Substring(0,plainText.Length >= 200 ? 200 : plainText.Length) + "...";
				
				NewRssFeed.Items.Add(newItem);
			}

			string ColumnTemplate = "%Items%";
			//Item Prefix is the beginning of each row.
			string ItemPrefix = "<table width=100% border=0 cellpadding=\"0\" cellspacing=\"0\">" 
				+ "<tr><td colspan=2 width=100%><b><font name=\"Arial\" size=1><a href=\"%Link%\">%Title%</a></font></b></td></tr>"
				+ "<tr><td width=5%>&nbsp;</td><td width=95%><font name=\"Arial\" size=1><a href=\"%Link%\">%Description%</a></font></td></tr></table>";
			//After each row, the Item Suffix is added in
			string ItemSuffix = "";
			
			string ret = GetHtmlContents(NewRssFeed,
				ColumnTemplate,
				ItemPrefix,
				ItemSuffix,
				0
				);
			return ret;
		}

		public string GetArticleAsHTML(int ArticleIndex)
		{
			RssFeed NewRssFeed = new RssFeed();

			NewRssFeed.Title = this.Title;
			NewRssFeed.Description = this.Description;
			NewRssFeed.Link = this.Link;
			NewRssFeed.Language = this.Language;
			NewRssFeed.Copyright = this.Copyright;
			NewRssFeed.Webmaster = this.Webmaster;
			NewRssFeed.PubDate = this.PubDate;
			NewRssFeed.LastBuildDate = this.LastBuildDate;
			NewRssFeed.Category = this.Category;
			NewRssFeed.Generator = this.Generator;
			NewRssFeed.Ttl = this.Ttl;
			NewRssFeed.Rating = this.Rating;
			NewRssFeed.Skiphours = this.Skiphours;
			NewRssFeed.Skipdays = this.Skipdays;
			NewRssFeed.ManagingEditor = this.ManagingEditor;
			NewRssFeed.FeedName = this.FeedName;
			NewRssFeed.Key = this.Key;
			NewRssFeed.URL = this.URL;
			NewRssFeed.Items = new RssItems();

			NewRssFeed.Items.Add(this.Items[ArticleIndex]);

			string ColumnTemplate = "<a href=\"%Link%\">%Title%</a><br/>%Description%<br/><br/><ul>%Items%</ul>";
			//Item Prefix is the beginning of each row.
			string ItemPrefix = "<li><a href=\"%Link%\">%Title%</a><br/>%Description%</li>";
			//After each row, the Item Suffix is added in
			string ItemSuffix = "";
			
			string ret = 
				GetHtmlContents(NewRssFeed,
				ColumnTemplate,
				ItemPrefix,
				ItemSuffix,
				1
				);
			return ret;
		}
		#endregion
		#region Load feed from xml file/text
		/// <summary>
		/// Loads the feed from the RSSXmlDocument file on
		/// the local drive and populates the Items and
		/// Feed properties of this object.
		/// </summary>
		/// <param name="RSSXmlDocument">Location of the RSS/Xml File</param>
		public void LoadFromFile(string RSSXmlDocument)
		{
			// Open the xml document.  Use the pubDate property
			// to determine which children are the rss items.
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			StreamReader sr = new StreamReader(RSSXmlDocument);
			try
			{
				doc.Load(sr);
			}
			finally
			{
				sr.Close();
			}

			if(doc.DocumentElement.Name == "rdf:RDF")
			{
				rootNodeName = "rdf:RDF";
				rdfMode = true;
			}
			else
			{
				rootNodeName = "rss";
			}

			XmlNode RootNode = null;
			for(int i=0;i<doc.ChildNodes.Count;i++)
			{
				if(doc.ChildNodes[i].Name == rootNodeName && 
					doc.ChildNodes[i].ChildNodes.Count>0)
				{
					RootNode = doc.ChildNodes[i];
					break;
				}
			}
			
			if(RootNode != null)
			{
				XmlNode ChannelNode = null;
				for(int i=0;i<RootNode.ChildNodes.Count;i++)
				{
					if(RootNode.ChildNodes[i].Name == channelNodeName && 
						RootNode.ChildNodes[i].ChildNodes.Count>0)
					{
						ChannelNode = RootNode.ChildNodes[i];
						break;
					}
				}

				if(ChannelNode != null)
				{
					int j;

					for(j=0;j < ChannelNode.ChildNodes.Count;j++)
					{
						string field = ChannelNode.ChildNodes[j].Name.ToLower();
						switch (field)
						{
							case "title":
								Title = ChannelNode.ChildNodes[j].InnerText;
								break;
							case "link":
								Link = ChannelNode.ChildNodes[j].InnerText;
								break;
							case "description":
								Description = ChannelNode.ChildNodes[j].InnerText;
								break;
							case "language":
								Language = ChannelNode.ChildNodes[j].InnerText;
								break;
							case "dc:language":
								Language = ChannelNode.ChildNodes[j].InnerText;
								break;
							
							case "copyright":
								Copyright = ChannelNode.ChildNodes[j].InnerText;
								break;
							case "dc:rights":
								Copyright = ChannelNode.ChildNodes[j].InnerText;
								break;
							
							case "webmaster":
								Webmaster = ChannelNode.ChildNodes[j].InnerText;
								break;
							
							case "pubdate":
								PubDate = ChannelNode.ChildNodes[j].InnerText;
								break;
							case "dc:date":
								PubDate = ChannelNode.ChildNodes[j].InnerText;
								break;

							case "lastbuilddate":
								LastBuildDate = ChannelNode.ChildNodes[j].InnerText;
								break;
							
							case "dc:subject":
								Category = ChannelNode.ChildNodes[j].InnerText;
								break;
							case "category":
								Category = ChannelNode.ChildNodes[j].InnerText;
								break;
							
							case "generator":
								Generator = ChannelNode.ChildNodes[j].InnerText;
								break;
							case "dc:publisher":
								Generator = ChannelNode.ChildNodes[j].InnerText;
								break;
							
							case "ttl":
								Ttl = ChannelNode.ChildNodes[j].InnerText;
								break;
							case "syn:updatefrequency":
								Ttl = ChannelNode.ChildNodes[j].InnerText;
								break;
							
							case "rating":
								Rating = ChannelNode.ChildNodes[j].InnerText;
								break;
							
							case "skiphours":
								Skiphours = ChannelNode.ChildNodes[j].InnerText;
								break;
							
							case "skipdays":
								Skipdays = ChannelNode.ChildNodes[j].InnerText;
								break;
							
							case "managingeditor":
								ManagingEditor = ChannelNode.ChildNodes[j].InnerText;
								break;
							
							case "item":
								Items.Add(this.getRssItem(ChannelNode.ChildNodes[j]));
								break;
						}
					}

					// This will account for situations where feeds don't have a date,
					// or have a string that doesn't match the following date formats:
					// 
					//				ddd',' d MMM yyyy HH':'mm':'ss zz'00'	ECT - a simple change of the GMT-5
					//				ddd',' d MMM yyyy HH':'mm':'ss 'GMT'	RFC822 with GMT Time Zone (stupid)
					//				ddd',' d MMM yyyy HH':'mm':'ss 'EST'	RFC822 with EST Time Zone (stupid)
					//				ddd',' d MMM yyyy HH':'mm':'ss 'CST'	RFC822 with CST Time Zone (stupid)
					//				ddd',' d MMM yyyy HH':'mm':'ss 'MST'	RFC822 with MST Time Zone (stupid)
					//				ddd',' d MMM yyyy HH':'mm':'ss 'PST'	RFC822 with PST Time Zone (stupid)
					//				ddd',' dd MMM yyyy H':'mm':'ss 'GMT'	RFC822 with GMT Time Zone (stupid)
					//				ddd',' dd MMM yyyy H':'mm':'ss 'EST'	RFC822 with EST Time Zone (stupid)
					//				ddd',' dd MMM yyyy H':'mm':'ss 'CST'	RFC822 with CST Time Zone (stupid)
					//				ddd',' dd MMM yyyy H':'mm':'ss 'MST'	RFC822 with MST Time Zone (stupid)
					//				ddd',' dd MMM yyyy H':'mm':'ss 'PST'	RFC822 with PST Time Zone (stupid)
					//				ddd',' d MMM yyyy H':'mm':'ss 'GMT'		RFC822 with few variations
					//				ddd',' d MMM yyyy H':'mm':'ss 'EST'		RFC822 with few variations
					//				ddd',' d MMM yyyy H':'mm':'ss 'CST'		RFC822 with few variations
					//				ddd',' d MMM yyyy H':'mm':'ss 'MST'		RFC822 with few variations
					//				ddd',' d MMM yyyy H':'mm':'ss 'PST'		RFC822 with few variations
					//				ddd',' d MMM yyyy HH':'mm':'ss 'GMT'	RFC822 with few variations
					//				ddd',' dd MMM yyyy HH':'mm':'ss 'EST'	RFC822 with few variations
					//				ddd',' dd MMM yyyy HH':'mm':'ss 'CST'	RFC822 with few variations
					//				ddd',' dd MMM yyyy HH':'mm':'ss 'MST'	RFC822 with few variations
					//				ddd',' dd MMM yyyy HH':'mm':'ss 'PST'	RFC822 with few variations
					//				ddd',' d MMM yyyy H':'mm':'ss tt 'GMT'	RFC822 with a/pm and GMT
					//				ddd',' d MMM yyyy H':'mm':'ss tt 'EST'	RFC822 with a/pm and EST
					//				ddd',' d MMM yyyy H':'mm':'ss tt 'CST'	RFC822 with a/pm and CST
					//				ddd',' d MMM yyyy H':'mm':'ss tt 'MST'	RFC822 with a/pm and MST
					//				ddd',' d MMM yyyy H':'mm':'ss tt 'PST'	RFC822 with a/pm and PST
					//				ddd',' d MMM yyyy H':'mm tt 'GMT'		RFC822 with a/pm, no seconds, and GMT
					//				ddd',' d MMM yyyy H':'mm tt 'EST'		RFC822 with a/pm, no seconds, and EST
					//				ddd',' d MMM yyyy H':'mm tt 'CST'		RFC822 with a/pm, no seconds, and CST
					//				ddd',' d MMM yyyy H':'mm tt 'MST'		RFC822 with a/pm, no seconds, and MST
					//				ddd',' d MMM yyyy H':'mm tt 'PST'		RFC822 with a/pm, no seconds, and PST
					//				yyyy'-'MM'-'dd'T'HH':'mm':'sszzz		Not sure what to call this one - from Blogger
					//				M/d/yyyy h':'mm tt						US date 1/3/2004 2:15am
					//				M/d/yyyy h':'mm':'ss tt					US date 1/3/2004 2:15:15am
					//				Worst case scenario we will convert it to a readable date


					// the first one always has a pubdate so we need to convert the result
					dtPubDate = RssItem.ParseDate(PubDate);
					if(dtPubDate == DateTime.MinValue)
					{
						dtPubDate = DateTime.Now;
					}
					PubDate = RssItem.ConvertDate(dtPubDate, PubDate);
					LastBuildDate = RssItem.ConvertDate(RssItem.ParseDate(LastBuildDate), LastBuildDate);
					
					if(rdfMode == true)
					{
						for(int x=0;x < RootNode.ChildNodes.Count;x++)
						{
							if(RootNode.ChildNodes[x].Name == "item")
							{
								Items.Add(this.getRssItem(RootNode.ChildNodes[x]));
							}
						}
					}
				}
				else
				{
					this.ErrorMessage = "Unable to find rss <channel> node";
					throw new Exception("Unable to find rss <channel> node");
				}
			}
			else
			{
				this.ErrorMessage = "Unable to find root <rss> node";
				throw new Exception("Unable to find root <rss> node");
			}

			dtPubDate = RssItem.ParseDate(PubDate);
			PubDate = RssItem.ConvertDate(dtPubDate, PubDate);
		}

		private RssItem getRssItem(XmlNode xmlNode)
		{
			RssItem ret = new RssItem();

			for(int x=0;x<xmlNode.ChildNodes.Count;x++)
			{
				string field = xmlNode.ChildNodes[x].Name.ToLower();
				switch ( field )
				{
					case "title":
						ret.Title = xmlNode.ChildNodes[x].InnerText;
						break;
					case "description":
						ret.Description = xmlNode.ChildNodes[x].InnerText;
						break;
					case "link":
						ret.Link = xmlNode.ChildNodes[x].InnerText;
						break;
					case "author":
						ret.Author = xmlNode.ChildNodes[x].InnerText;
						break;
					case "dc:creator":
						ret.Author = xmlNode.ChildNodes[x].InnerText;
						break;
					case "comments":
						ret.Comments = xmlNode.ChildNodes[x].InnerText;
						break;
					case "pubdate":
						ret.Pubdate = xmlNode.ChildNodes[x].InnerText;
						break;
					case "dc:date":
						ret.Pubdate = xmlNode.ChildNodes[x].InnerText;
						break;
					case "guid":
						ret.Guid = xmlNode.ChildNodes[x].InnerText;
						break;
				}
			}

			// We want to convert the pubDate to a Date instead of a string
			// This will make it easier in the future to sort by date
			// why? because some RSS feeds don't order the feeds as recent/oldest.
			ret.dtPubdate = RssItem.ParseDate(ret.Pubdate);
			if(ret.dtPubdate == DateTime.MinValue)
			{
				ret.dtPubdate = DateTime.Now;
			}
			ret.Pubdate = RssItem.ConvertDate(ret.dtPubdate, ret.Pubdate);
			if(ret.Pubdate == "")
			{
				ret.Pubdate = DateTime.Now.ToString();
			}
			


			return ret;
		}

		#endregion
		#region HTML Templates
		/// <summary>
		/// Uses the Template string to create the basic structure of the
		/// channel tag.
		/// 
		/// HTML objects added by this function include:
		/// %Title%, %Description%, %Link%, %Language%, 
		/// %Copyright%, %Webmaster%, %PubDate%, %LastBuildDate%, 
		/// %Category%, %Generator%, %Ttl%, %Rating%, %Skiphours%, 
		/// %Skipdays%, %Skipdays%		
		/// Every value is HTML-encoded as it is put in.
		/// </summary>
		/// <param name="Feed">Feed to Apply</param>
		/// <param name="Template">Channel Template</param>
		/// <param name="ItemPrefix">Template placed before each item</param>
		/// <param name="ItemSuffix">Template placed after each item</param>
		/// <param name="maxItems">Number of items to show, 0 for all</param>
		public string GetHtmlContents(RssFeed Feed, 
			string Template,
			string ItemPrefix,
			string ItemSuffix,
			int maxItems)
		{
			string ret = Template;
			
			// Channel tags
			ret = ret.Replace("%Title%",Feed.Title==null? "":WebUtility.HtmlEncode(Feed.Title));
			ret = ret.Replace("%Description%",Feed.Description==null? "":WebUtility.HtmlEncode(Feed.Description));
			ret = ret.Replace("%Link%",Feed.Link==null? "":WebUtility.HtmlEncode(Feed.Link));
			ret = ret.Replace("%Language%",Feed.Language==null? "":WebUtility.HtmlEncode(Feed.Language));
			ret = ret.Replace("%Copyright%",Feed.Copyright==null? "":WebUtility.HtmlEncode(Feed.Copyright));
			ret = ret.Replace("%Webmaster%",Feed.Webmaster==null? "":WebUtility.HtmlEncode(Feed.Webmaster));
			ret = ret.Replace("%PubDate%",Feed.PubDate==null? "":WebUtility.HtmlEncode(Feed.PubDate));
			ret = ret.Replace("%LastBuildDate%",Feed.LastBuildDate==null? "":WebUtility.HtmlEncode(Feed.LastBuildDate));
			ret = ret.Replace("%Category%",Feed.Category==null? "":WebUtility.HtmlEncode(Feed.Category));
			ret = ret.Replace("%Generator%",Feed.Generator==null? "":WebUtility.HtmlEncode(Feed.Generator));
			ret = ret.Replace("%Ttl%",Feed.Ttl==null? "":WebUtility.HtmlEncode(Feed.Ttl));
			ret = ret.Replace("%Rating%",Feed.Rating==null? "":WebUtility.HtmlEncode(Feed.Rating));
			ret = ret.Replace("%Skiphours%",Feed.Skiphours==null? "":WebUtility.HtmlEncode(Feed.Skiphours));
			ret = ret.Replace("%Skipdays%",Feed.Skipdays==null? "":WebUtility.HtmlEncode(Feed.Skipdays));
			ret = ret.Replace("%Skipdays%",Feed.Skipdays==null? "":WebUtility.HtmlEncode(Feed.Skipdays));
			
			// loop to produce rows
			string html = "";
			string row="";

			if (maxItems == 0 || maxItems > Feed.Items.Count) 
			{
				maxItems = Feed.Items.Count;
			}

			for(int x=0;x < maxItems;x++)
			{
				//Row Template
				row = ItemPrefix;
			
				row = row.Replace("%Title%", Feed.Items[x].Title==null? "":WebUtility.HtmlEncode(Feed.Items[x].Title));
				row = row.Replace("%Description%", Feed.Items[x].Description==null? "":WebUtility.HtmlEncode(Feed.Items[x].Description));
				row = row.Replace("%Link%", Feed.Items[x].Link==null? "":WebUtility.HtmlEncode(Feed.Items[x].Link));
				row = row.Replace("%Author%", Feed.Items[x].Author==null? "":WebUtility.HtmlEncode(Feed.Items[x].Author));
				row = row.Replace("%Comments%", Feed.Items[x].Comments==null? "":WebUtility.HtmlEncode(Feed.Items[x].Comments));
				row = row.Replace("%Pubdate%", Feed.Items[x].Pubdate==null? "":WebUtility.HtmlEncode(Feed.Items[x].Pubdate));
				row = row.Replace("%Guid%", Feed.Items[x].Guid==null? "":WebUtility.HtmlEncode(Feed.Items[x].Guid));
				
				html += row;

				row = ItemSuffix;
						
				row = row.Replace("%Title%", Feed.Items[x].Title==null? "":WebUtility.HtmlEncode(Feed.Items[x].Title));
				row = row.Replace("%Description%", Feed.Items[x].Description==null? "":WebUtility.HtmlEncode(Feed.Items[x].Description));
				row = row.Replace("%Link%", Feed.Items[x].Link==null? "":WebUtility.HtmlEncode(Feed.Items[x].Link));
				row = row.Replace("%Author%", Feed.Items[x].Author==null? "":WebUtility.HtmlEncode(Feed.Items[x].Author));
				row = row.Replace("%Comments%", Feed.Items[x].Comments==null? "":WebUtility.HtmlEncode(Feed.Items[x].Comments));
				row = row.Replace("%Pubdate%", Feed.Items[x].Pubdate==null? "":WebUtility.HtmlEncode(Feed.Items[x].Pubdate));
				row = row.Replace("%Guid%", Feed.Items[x].Guid==null? "":WebUtility.HtmlEncode(Feed.Items[x].Guid));
				
				html += row;
			}
			
			ret = ret.Replace("%Items%", html);

			return ret;
		}
		#endregion
	}
}
