using System;
using System.Text;


namespace MS.Services.Generators.JSONClasses
{
	public class JSONUtility
	{

		/// <summary>
		/// Writes month/day/year with no zero padding, so 5 March 2009 09:07:03 becomes "3/5/2009
		/// 9:7:3" including the quotes.
		/// </summary>
		public static string GetDateString(DateTime value)
		{
			return String.Format("\"{1}/{2}/{0} {3}:{4}:{5}\"", value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second);
		}

		/// <summary>
		/// Returns JSON text for a value. Integral types use ToString and bool the JSON literals
		/// true and false. Other types, including float and decimal, are quoted via ToString.
		/// </summary>
		public static string GetValue(object data)
		{
			if(data is string)
			{
				return Enquote((string) data);
			}
			else if(data is int || data is bool || data is byte || data is short || data is long)
			{
				return (data is bool) ? ((bool) data ? "true" : "false") : data.ToString();
			}
			else if(data is DateTime)
			{
				return GetDateString((DateTime) data);
			}
			else if(data == null)
			{
				return "null";
			}
			else
			{
				try
				{
					return Enquote(data.ToString());
				}
				catch
				{
					// If ToString throws, the literal text UNKNOWN is returned without quotes.
					return "UNKNOWN";
				}
			}
		}

		/// <summary>
		/// Make a JSON text of an Object value.
		/// </summary>
		/// <param name="s">The string to be quote.</param>
		/// <returns>quoted string</returns>
		public static string Enquote(string s)
		{
			// Null and empty both give a pair of quotes, so null strings never become JSON null
			// here.
			if (s == null || s.Length == 0)
			{
				return "\"\"";
			}
			
			char         c;
			int          i;
			int          len = s.Length;
			StringBuilder sb = new StringBuilder(len + 4);
			
			sb.Append('"');
			for (i = 0; i < len; i += 1)
			{
				c = s[i];
				if ((c == '\\') || (c == '"'))
				{
					sb.Append('\\');
					sb.Append(c);
				}
				else if (c == '\b')
				{
					sb.Append("\\b");
				}
				else if (c == '\t')
				{
					sb.Append("\\t");
				}
				else if (c == '\n')
				{
					sb.Append("\\n");
				}
				else if (c == '\f')
				{
					sb.Append("\\f");
				}
				else if (c == '\r')
				{
					sb.Append("\\r");
				}
				// '>' is escaped as well, so "a>b" becomes "a\u003eb".
				else if (c < ' ' || c == '>')
				{								
					string t;			
					t = "000" + ((int) c).ToString("x");
					sb.Append("\\u" + t.Substring(t.Length - 4));
				}
				else
				{
					sb.Append(c);
				}
			}
			sb.Append('"');
			return sb.ToString();
		}
	}
}
