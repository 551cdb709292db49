using System;
using System.Globalization;

namespace DalbeMex.RSS
{
	public class RssItem
	{
		public string Title;
		public string Description;
		public string Link;
		public string Author;
		public string Comments;
		public string Pubdate;
		/// <summary>
		/// Parsed form of Pubdate. DateTime.MinValue means it could not be parsed, and RssItems
		/// orders items by this field.
		/// </summary>
		public DateTime dtPubdate;
		public string Guid;

		#region static methods for parsing the pubdate string
		/// <summary>
		/// This method returns the date as a string, or the original
		/// string if the date could not be parsed.
		/// </summary>
		public static string ConvertDate(DateTime dateTime, string DateString)
		{
			// MinValue is what ParseDate returns on failure, so the raw string is shown in its
			// place.
			return(dateTime==DateTime.MinValue?DateString:dateTime.ToString());
		}

		/// <summary>
		/// Tries every format below with en-US rules and returns DateTime.MinValue when none
		/// matches or the string is null.
		/// </summary>
		public static DateTime ParseDate(string DateString)
		{
			// this is the most annoying part of the RSS read
			// there are several differing formats that we have to test
			// to convert the string to a date
			IFormatProvider culture = new CultureInfo("en-US", false);
			
			// put some common date formats into an array
			string[] formats = 
				{
				"ddd',' d MMM yyyy HH':'mm':'ss zz'00'",			//	ECT - a simple change of the GMT
				"ddd',' d MMM yyyy HH':'mm':'ss 'GMT'",			//	RFC822 with GMT Time Zone (stupid)
				"ddd',' d MMM yyyy HH':'mm':'ss 'EST'",			//	RFC822 with EST Time Zone (stupid)
				"ddd',' d MMM yyyy HH':'mm':'ss 'CST'",			//	RFC822 with CST Time Zone (stupid)
				"ddd',' d MMM yyyy HH':'mm':'ss 'MST'",			//	RFC822 with MST Time Zone (stupid)
				"ddd',' d MMM yyyy HH':'mm':'ss 'PST'",			//	RFC822 with PST Time Zone (stupid)

				"ddd',' dd MMM yyyy H':'mm':'ss 'GMT'",			//	RFC822 with GMT Time Zone (stupid)
				"ddd',' dd MMM yyyy H':'mm':'ss 'EST'",			//	RFC822 with EST Time Zone (stupid)
				"ddd',' dd MMM yyyy H':'mm':'ss 'CST'",			//	RFC822 with CST Time Zone (stupid)
				"ddd',' dd MMM yyyy H':'mm':'ss 'MST'",			//	RFC822 with MST Time Zone (stupid)
				"ddd',' dd MMM yyyy H':'mm':'ss 'PST'",			//	RFC822 with PST Time Zone (stupid)

				"ddd',' d MMM yyyy H':'mm':'ss 'GMT'",			//	RFC822 with GMT Time Zone (stupid)
				"ddd',' d MMM yyyy H':'mm':'ss 'EST'",			//	RFC822 with EST Time Zone (stupid)
				"ddd',' d MMM yyyy H':'mm':'ss 'CST'",			//	RFC822 with CST Time Zone (stupid)
				"ddd',' d MMM yyyy H':'mm':'ss 'MST'",			//	RFC822 with MST Time Zone (stupid)
				"ddd',' d MMM yyyy H':'mm':'ss 'PST'",			//	RFC822 with PST Time Zone (stupid)

				"ddd',' d MMM yyyy HH':'mm':'ss 'GMT'",			//	RFC822 with few variations
				"ddd',' dd MMM yyyy HH':'mm':'ss 'EST'",			//	RFC822 with few variations
				"ddd',' dd MMM yyyy HH':'mm':'ss 'CST'",			//	RFC822 with few variations
				"ddd',' dd MMM yyyy HH':'mm':'ss 'MST'",			//	RFC822 with few variations
				"ddd',' dd MMM yyyy HH':'mm':'ss 'PST'",			//	RFC822 with few variations

				"ddd',' d MMM yyyy H':'mm':'ss tt 'GMT'",		//	RFC822 with a/pm and GMT
				"ddd',' d MMM yyyy H':'mm':'ss tt 'EST'",		//	RFC822 with a/pm and EST
				"ddd',' d MMM yyyy H':'mm':'ss tt 'CST'",		//	RFC822 with a/pm and CST
				"ddd',' d MMM yyyy H':'mm':'ss tt 'MST'",		//	RFC822 with a/pm and MST
				"ddd',' d MMM yyyy H':'mm':'ss tt 'PST'",		//	RFC822 with a/pm and PST

				"ddd',' d MMM yyyy H':'mm tt 'GMT'",				//	RFC822 with a/pm and no seconds and GMT
				"ddd',' d MMM yyyy H':'mm tt 'EST'",				//	RFC822 with a/pm and no seconds and EST
				"ddd',' d MMM yyyy H':'mm tt 'CST'",				//	RFC822 with a/pm and no seconds and CST
				"ddd',' d MMM yyyy H':'mm tt 'MST'",				//	RFC822 with a/pm and no seconds and MST
				"ddd',' d MMM yyyy H':'mm tt 'PST'",				//	RFC822 with a/pm and no seconds and PST

				"yyyy'-'MM'-'dd'T'HH':'mm':'sszzz",				//	Not sure what to call this one
				"M'/'d'/'yyyy h':'mm tt",						//	US date 1/3/2004 2:15am
				"M'/'d'/'yyyy h':'mm':'ss tt"					//	US date 1/3/2004 2:15:15am
								
			};
			int hourOffset = 0;
			DateTime ret = DateTime.MinValue;
						
			// loop through the string and try to parse it
			try 
			{
				// ParseExact accepts the string if any one format matches; AllowWhiteSpaces
				// tolerates extra spaces.
				ret = DateTime.ParseExact(DateString, formats, culture, 
					DateTimeStyles.AllowWhiteSpaces);
				
				// The zone names are checked in this order, so when a string holds several, the
				// last match wins. Each offset is that zone's hours behind GMT.
				if (DateString.IndexOf("EST")>-1) 
				{
					hourOffset = 5;
				} 
				if (DateString.IndexOf("CST")>-1) 
				{
					hourOffset = 6;
				} 
				if (DateString.IndexOf("MST")>-1) 
				{
					hourOffset = 7;
				} 
				if (DateString.IndexOf("PST")>-1) 
				{
					hourOffset = 8;
				}
				// Example: "Mon, 5 Jan 2004 10:00:00 EST" parses as 10:00, becomes 15:00 GMT, then
				// is converted to local time. GMT strings keep the parsed value.
				if(hourOffset > 0) 
				{
					
					ret = ret.AddHours(hourOffset);
					ret = ret.ToLocalTime();
				}

			} 
				// here i have to catch this stupid exception.  i hate using 
				//exceptions for logic - it slows things down
				// but there aren't any generic parse methods that return
				// a boolean and set a variable by reference
			catch (System.Exception) 
			{
				// Any failure, including a null string, yields MinValue instead of an exception.
				ret = DateTime.MinValue;
			}
						
			return ret;
		}
		#endregion
	}
}
