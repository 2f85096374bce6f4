namespace Torrimex.Navsuite.Geo
{
	public interface IGlobeCalc
	{
		/// <summary>
		/// The point reached from <paramref name="from"/> on a bearing (degrees clockwise from north).
		/// </summary>
		GlobePoint Travel(GlobePoint from, Angle bearing, Distance dist);
	}
}
