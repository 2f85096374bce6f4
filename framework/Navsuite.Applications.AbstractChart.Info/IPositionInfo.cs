using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.Applications.AbstractChart.Info
{
	/// <summary>
	/// Shows a chart's positions: the vessel's and the one under the cursor.
	/// </summary>
	public interface IPositionInfo
	{
		GlobePoint VesselPosition { set; }
		GlobePoint CursorPosition { set; }
	}
}
