using System;
using System.Globalization;

namespace Torrimex.Navsuite.Geo
{
	/// <summary>
	/// A point on the globe; Lat and Lon are in radians.
	/// </summary>
	public struct GlobePoint
	{
		private const double DegPerRad = 180.0 / Math.PI;
		private double _Lat;
		private double _Lon;

		public GlobePoint(double latRad, double lonRad)
		{
			_Lat = latRad;
			_Lon = lonRad;
		}

		public static GlobePoint WaitemataHarbour
		{
			get { return new GlobePoint(-36.84 / DegPerRad, 174.77 / DegPerRad); }
		}

		public double Lat
		{
			get { return _Lat; }
		}

		public double Lon
		{
			get { return _Lon; }
		}

		public double LatDeg
		{
			get { return _Lat * DegPerRad; }
		}

		public double LonDeg
		{
			get { return _Lon * DegPerRad; }
		}

		public Angle LatAngle
		{
			get { return Angle.Deg(LatDeg); }
		}

		public Angle LonAngle
		{
			get { return Angle.Deg(LonDeg); }
		}

		/// <summary>
		/// True when lat and lon in degrees are equal once rounded to <paramref name="decimals"/> decimals.
		/// </summary>
		public bool Equals(GlobePoint other, int decimals)
		{
			return Math.Round(LatDeg, decimals) == Math.Round(other.LatDeg, decimals)
				&& Math.Round(LonDeg, decimals) == Math.Round(other.LonDeg, decimals);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "lat {0:0.######}°, lon {1:0.######}°", LatDeg, LonDeg);
		}
	}
}
