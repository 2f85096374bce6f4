/*
 * A length in meters, built by Meters; the default value is zero.
 */
namespace Torrimex.Navsuite.Geo
{
	public struct Distance
	{
		private double _Meters;

		public static Distance Meters(double meters)
		{
			Distance d;
			d._Meters = meters;
			return d;
		}

		public double InMeters
		{
			get { return _Meters; }
		}
	}
}
