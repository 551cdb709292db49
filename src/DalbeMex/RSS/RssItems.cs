using System;
using System.Collections;

namespace DalbeMex.RSS
{
	public class RssItems:System.Collections.CollectionBase
	{
		
		/// <summary>
		/// Read Only
		/// </summary>
		public RssItem this[int item]
		{
			get { return this.getItem(item); }
		}

		/// <summary>
		/// Add a new RssItem to the list.  This function will check for the
		/// order the RssItem was added to the list.
		/// </summary>
		public void Add(RssItem rssItem)
		{
			// Keeps the newest items first: the new item goes before the first older one and after
			// any with an equal date. If either date is MinValue, the item goes to the end.
			int index=0;
			bool foundSpot = false;

			while(index < this.List.Count && !foundSpot)
			{
				DateTime itemDateTime = ((RssItem)this.List[index]).dtPubdate;
				DateTime newDateTime = rssItem.dtPubdate;
				if(itemDateTime == DateTime.MinValue || newDateTime == DateTime.MinValue)
				{
					index = this.List.Count;
					foundSpot = true;
				}
				else
				{
					foundSpot = newDateTime > itemDateTime;
				}

				if(!foundSpot)
				{
					index++;
				}
			}
			if(foundSpot)
			{
				this.List.Insert(index, rssItem);
			}
			else
			{
				this.List.Add(rssItem);
			}
		}

		/// <summary>
		/// Remove an item by index
		/// </summary>
		public bool Remove(int index)
		{
			// Out-of-range indexes return false instead of throwing.
			if(index > Count - 1 || index < 0)
			{
			  return false;
			}
			else
			{
			  this.List.RemoveAt(index);
			  return true;
			}
		}

		/// <summary>
		/// Get an item from the list.
		/// </summary>
		/// <param name="Index">index of the item</param>
		private RssItem getItem(int Index)
		{
			RssItem ret = (RssItem)this.List[Index];
			return ret;
		}
	}
}
