/*
 * Tests the geo library: rhumb-line travel against closed-form results on a sphere of radius R,
 * angle normalisation, point comparison to a number of decimals, and nautical latitude and
 * longitude formatting. It also checks a Loran time difference against haversine ranges from
 * Range.
 */
using System;
using System.Globalization;
using Torrimex.Navsuite.Common.UnitConversion;
using Torrimex.Navsuite.Geo;
using Xunit;

namespace Torrimex.Tests
{
	public class GeoTests
	{
		/// <summary>
		/// Sphere radius in meters, used by both the expected travel values and Range.
		/// </summary>
		private const double R = 6371008.8;
		private static readonly IGlobeCalc Rhumb = GlobeCalc.Instance(Curve.RhumbLine);

		private static GlobePoint Deg(double lat, double lon)
		{
			return new GlobePoint(lat * Math.PI / 180, lon * Math.PI / 180);
		}

		[Fact]
		public void RhumbLineTravel()
		{
			GlobePoint start = GlobePoint.WaitemataHarbour;
			GlobePoint north = Rhumb.Travel(start, Angle.Deg(0), Distance.Meters(1852));
			// 1852 m on this sphere is about 0.016655 degrees, within 4 decimals of one arc
			// minute.
			Assert.Equal(1 / 60.0, north.LatDeg - start.LatDeg, 4);
			Assert.Equal(start.LonDeg, north.LonDeg, 9);

			GlobePoint east = Rhumb.Travel(start, Angle.Deg(90), Distance.Meters(10000));
			Assert.Equal(start.LatDeg, east.LatDeg, 9);
			Assert.Equal(10000 / (R * Math.Cos(start.Lat)) * 180 / Math.PI, east.LonDeg - start.LonDeg, 9);

			GlobePoint wrapped = Rhumb.Travel(Deg(0, 179.99), Angle.Deg(90), Distance.Meters(3704));
			// Going 3704 m east of 179.99° adds about 0.0333°, which passes 180, so the longitude
			// is expected to wrap to about -179.977.
			Assert.Equal(179.99 + 3704 / R * 180 / Math.PI - 360, wrapped.LonDeg, 9);

			GlobePoint there = Rhumb.Travel(start, Angle.Deg(45), Distance.Meters(100000));
			Assert.True(start.Equals(Rhumb.Travel(there, Angle.Deg(225), Distance.Meters(100000)), 9));

			// 350 + 20 gives 370 degrees, which must travel exactly like a 10 degree course.
			Angle crossing = Angle.Deg(350) + Angle.Deg(20);
			Assert.True(Rhumb.Travel(start, crossing, Distance.Meters(50000))
				.Equals(Rhumb.Travel(start, Angle.Deg(10), Distance.Meters(50000)), 9));
		}

		[Theory]
		[InlineData(-30, 330)]
		[InlineData(750, 30)]
		[InlineData(-720, 0)]
		public void To360(double deg, double expected)
		{
			Angle a = Angle.Deg(deg);
			a.To360();
			Assert.Equal(expected, a.InDeg, 9);
		}

		[Fact]
		public void EqualsToDecimals()
		{
			GlobePoint a = Deg(10.123401, 20.5);
			GlobePoint b = Deg(10.123449, 20.5);
			Assert.True(a.Equals(b, 3));
			// The latitudes 10.123401 and 10.123449 agree to 3 decimals but not to 5 (10.12340 vs
			// 10.12345), so the decimals apply to degree values.
			Assert.False(a.Equals(b, 5));
		}

		[Theory]
		[InlineData(-36.84, 174.77, "36°50.400'S 174°46.200'E")]
		[InlineData(12.5, -5.25, "12°30.000'N 005°15.000'W")]
		public void NauticalFormat(double lat, double lon, string expected)
		{
			// Minutes are the fractional degrees times 60, e.g. 0.84 × 60 = 50.400, and longitude
			// degrees are padded to three digits. A format without the ns. prefix falls back to
			// ordinary current-culture formatting.
			Assert.Equal(expected, string.Format(NauticalFormatProvider.Instance, "{0:ns.Latitude} {1:ns.Longitude}", lat, lon));
			Assert.Equal(42.5.ToString("00000.0", CultureInfo.CurrentCulture), string.Format(NauticalFormatProvider.Instance, "{0:00000.0}", 42.5));
		}

		private static double Range(double lat1, double lon1, double lat2, double lon2)
		{
			double f = Math.PI / 180;
			// Haversine formula: h is the squared half-chord, and the result is the great-circle
			// distance in meters.
			double h = Math.Pow(Math.Sin((lat2 - lat1) * f / 2), 2)
				+ Math.Cos(lat1 * f) * Math.Cos(lat2 * f) * Math.Pow(Math.Sin((lon2 - lon1) * f / 2), 2);
			return 2 * R * Math.Asin(Math.Sqrt(h));
		}

		[Fact]
		public void LoranTD()
		{
			GlobePoint p = Deg(40, -72);
			double tda, tdb;
			PhantomLoranCalc.TDs(0, p.Lat, p.Lon, out tda, out tdb, "WX", true);
			// The expected value is one constant plus the difference of two haversine ranges
			// divided by a second constant.
			double expected = 13797.20 + (Range(40, -72, 46.808, -67.928) - Range(40, -72, 42.714, -76.826)) / 299.69;
			Assert.Equal(expected, tda, 6);
		}
	}
}
