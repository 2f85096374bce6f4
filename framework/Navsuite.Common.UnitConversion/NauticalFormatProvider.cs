/*
 * Formats a latitude or longitude in degrees as degrees and decimal minutes with a hemisphere
 * letter when handed to string.Format as the provider. GetFormat gives this instance only for
 * ICustomFormatter.
 */
using System;
using System.Globalization;

namespace Torrimex.Navsuite.Common.UnitConversion
{
	/// <summary>
	/// Formats degrees as "ns.Latitude" (36°50.400'S) or "ns.Longitude" (174°46.200'E);
	/// other formats go to the value's own formatting in the current culture.
	/// </summary>
	public class NauticalFormatProvider : IFormatProvider, ICustomFormatter
	{
		public static readonly NauticalFormatProvider Instance = new NauticalFormatProvider();

		public object GetFormat(Type formatType)
		{
			return formatType == typeof(ICustomFormatter) ? this : null;
		}

		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			if (format == "ns.Latitude")
				return Dm(Convert.ToDouble(arg), "00", "NS");
			if (format == "ns.Longitude")
				return Dm(Convert.ToDouble(arg), "000", "EW");
			IFormattable f = arg as IFormattable;
			return f != null ? f.ToString(format, CultureInfo.CurrentCulture) : Convert.ToString(arg, CultureInfo.CurrentCulture);
		}

		private static string Dm(double deg, string degFormat, string hemispheres)
		{
			// Minutes are rounded before the degrees are split off, so 36.999999° gives 2220.000'
			// and "37°00.000'", not "36°60.000'". A value of -36.84 gives 2210.4', then 36°, then
			// 50.400', then S.
			double min = Math.Round(Math.Abs(deg) * 60, 3);
			double d = Math.Floor(min / 60);
			return d.ToString(degFormat, CultureInfo.InvariantCulture) + "°"
				+ (min - d * 60).ToString("00.000", CultureInfo.InvariantCulture) + "'" + hemispheres[deg < 0 ? 1 : 0];
		}
	}
}
