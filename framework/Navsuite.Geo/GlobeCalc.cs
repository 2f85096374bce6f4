using System;

namespace Torrimex.Navsuite.Geo
{
	/// <summary>
	/// Travel on a sphere of the mean earth radius, along a rhumb line or flat (equirectangular).
	/// </summary>
	public class GlobeCalc : IGlobeCalc
	{
		internal const double EarthRadius = 6371008.8;
		private static readonly GlobeCalc _Rhumb = new GlobeCalc(Curve.RhumbLine);
		private static readonly GlobeCalc _Flat = new GlobeCalc(Curve.NoCurve);
		private readonly Curve _Curve;

		private GlobeCalc(Curve curve)
		{
			_Curve = curve;
		}

		public static IGlobeCalc Instance(Curve curve)
		{
			return curve == Curve.RhumbLine ? _Rhumb : _Flat;
		}

		public GlobePoint Travel(GlobePoint from, Angle bearing, Distance dist)
		{
			double d = dist.InMeters / EarthRadius;
			double brg = bearing.InDeg * Math.PI / 180.0;
			double dLat = d * Math.Cos(brg);
			double lat = from.Lat + dLat;
			double q = Math.Cos(from.Lat);
			if (_Curve == Curve.RhumbLine)
			{
				// Stretch of the isometric (Mercator) latitude; east-west courses keep cos(lat).
				double dPsi = Math.Log(Math.Tan(Math.PI / 4 + lat / 2) / Math.Tan(Math.PI / 4 + from.Lat / 2));
				if (Math.Abs(dPsi) > 1e-12)
					q = dLat / dPsi;
			}
			double lon = from.Lon + d * Math.Sin(brg) / q;
			lon -= 2 * Math.PI * Math.Ceiling((lon - Math.PI) / (2 * Math.PI));
			return new GlobePoint(lat, lon);
		}
	}
}
