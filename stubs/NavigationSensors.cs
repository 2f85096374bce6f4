// Stand-in for the vessel's position and heading sensors (a GPS/compass device): the vessel moves by
// flat-earth dead reckoning from a start fix over the real time elapsed since creation.
using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;

namespace SensorStandIn
{
	public class NavigationSensors
	{
		private const double MetresPerDegree = 111319.49;
		private const double DegToRad = Math.PI / 180.0;

		private static NavigationSensors _Instance;

		private double _LatDeg;
		private double _LonDeg;
		private double _HeadingDeg;
		private double _CourseDeg;
		private double _SpeedKn;
		private Stopwatch _Clock = Stopwatch.StartNew();

		public NavigationSensors(double latDeg, double lonDeg, double headingDeg, double courseDeg, double speedKn)
		{
			_LatDeg = latDeg;
			_LonDeg = lonDeg;
			_HeadingDeg = headingDeg;
			_CourseDeg = courseDeg;
			_SpeedKn = speedKn;
		}

		// Created on first use from the Sensor* appSettings; a test may replace it.
		public static NavigationSensors Instance
		{
			get
			{
				if (_Instance == null)
					_Instance = new NavigationSensors(Setting("SensorLatitude"), Setting("SensorLongitude"), Setting("SensorHeading"), Setting("SensorCourse"), Setting("SensorSpeed"));
				return _Instance;
			}
			set
			{
				_Instance = value;
			}
		}

		public double LatitudeDeg
		{
			get { return _LatDeg + Travelled() * Math.Cos(_CourseDeg * DegToRad) / MetresPerDegree; }
		}

		public double LongitudeDeg
		{
			get { return _LonDeg + Travelled() * Math.Sin(_CourseDeg * DegToRad) / (MetresPerDegree * Math.Cos(_LatDeg * DegToRad)); }
		}

		public double HeadingDeg
		{
			get { return _HeadingDeg; }
		}

		public double CourseDeg
		{
			get { return _CourseDeg; }
		}

		// metres run since creation
		private double Travelled()
		{
			return _SpeedKn * 1852.0 / 3600.0 * _Clock.Elapsed.TotalSeconds;
		}

		private static double Setting(string key)
		{
			return double.Parse(ConfigurationManager.AppSettings[key], CultureInfo.InvariantCulture);
		}
	}
}
