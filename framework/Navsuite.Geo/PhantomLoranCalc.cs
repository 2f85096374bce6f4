using System;

namespace Torrimex.Navsuite.Geo
{
	/// <summary>
	/// Loran-C time differences computed from a position, over great circles on the sphere.
	/// </summary>
	public static class PhantomLoranCalc
	{
		/// <summary>Signal speed in m/µs.</summary>
		private const double SignalSpeed = 299.69;
		private static readonly int[] _Gri = { 9960 };
		private static readonly string[] _Letters = { "WXYZ" };
		/// <summary>
		/// Per chain: master lat, lon (deg), then per secondary lat, lon (deg) and emission delay (µs).
		/// </summary>
		private static readonly double[][] _Stations =
		{
			new double[] { 42.714, -76.826, 46.808, -67.928, 13797.20, 41.253, -69.977, 26969.93,
				34.063, -77.913, 42221.64, 39.852, -87.486, 57162.06 }
		};

		public static int GRI(short index)
		{
			return _Gri[index];
		}

		/// <summary>
		/// The TDs (µs) of the two secondaries named by the letters of <paramref name="tds"/>.
		/// </summary>
		public static void TDs(short index, double latRad, double lonRad, out double tda, out double tdb, string tds, bool addEmissionDelay)
		{
			tda = TD(index, latRad, lonRad, tds[0], addEmissionDelay);
			tdb = TD(index, latRad, lonRad, tds[1], addEmissionDelay);
		}

		private static double TD(short index, double lat, double lon, char letter, bool addEmissionDelay)
		{
			double[] s = _Stations[index];
			int k = 2 + 3 * _Letters[index].IndexOf(letter);
			double diff = Range(lat, lon, s[k], s[k + 1]) - Range(lat, lon, s[0], s[1]);
			return (addEmissionDelay ? s[k + 2] : 0) + diff / SignalSpeed;
		}

		private static double Range(double lat, double lon, double latDeg, double lonDeg)
		{
			double lat2 = latDeg * Math.PI / 180.0;
			double sLat = Math.Sin((lat2 - lat) / 2);
			double sLon = Math.Sin((lonDeg * Math.PI / 180.0 - lon) / 2);
			return 2 * GlobeCalc.EarthRadius * Math.Asin(Math.Sqrt(sLat * sLat + Math.Cos(lat) * Math.Cos(lat2) * sLon * sLon));
		}
	}
}
