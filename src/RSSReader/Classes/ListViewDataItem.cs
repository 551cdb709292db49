using System;
using System.Windows.Forms;

namespace RSSReader.Classes
{
	/// <summary>
	/// An article's row in the list, keeping the article's index in its feed and its date.
	/// </summary>
	public class ListViewDataItem : System.Windows.Forms.ListViewItem
	{
		public int DataIndex;
		public DateTime DataDate;

		public ListViewDataItem(string text) : base(text)
		{
		}
	}
}
