namespace Torrimex.Navsuite.Geo
{
	/// <summary>
	/// Two Loran-C time differences in microseconds.
	/// </summary>
	public struct TDPair
	{
		public TDPair(double tda, double tdb)
		{
			TDa = tda;
			TDb = tdb;
		}

		public double TDa { get; }

		public double TDb { get; }
	}
}
