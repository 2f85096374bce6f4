using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.Common.Interfaces
{
	/// <summary>
	/// A 2D chart canvas, as the 2D chart hands it to the chart handler.
	/// </summary>
	public interface IMapCanvas
	{
		double MapScale { get; }
		Angle Azimuth { get; }
		GlobePoint Center { get; }
	}
}
