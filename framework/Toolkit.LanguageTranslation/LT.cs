using System;
using System.Globalization;

namespace Torrimex.Toolkit.LanguageTranslation
{
	/// <summary>
	/// Display texts. A key may carry its context before a '|' ("Coord|Boat"); the text shown is
	/// the part after it.
	/// </summary>
	public static class LT
	{
		public static IFormatProvider NumberFmt
		{
			get { return CultureInfo.CurrentCulture.NumberFormat; }
		}

		public static string Get(string key)
		{
			return key.Substring(key.LastIndexOf('|') + 1);
		}

		public static string Get(Enum value)
		{
			return value.ToString();
		}
	}
}
