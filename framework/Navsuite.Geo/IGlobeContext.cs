using System.Drawing;

namespace Torrimex.Navsuite.Geo
{
	/// <summary>
	/// Maps globe points to device points and holds the Graphics to draw on.
	/// </summary>
	public interface IGlobeContext
	{
		Point ToDev(GlobePoint pos);
		GlobePoint ToGlobe(Point pt);
		int LatPixels(GlobePoint pos, Distance d);
		int LonPixels(GlobePoint pos, Distance d);
		Graphics Graphics { get; set; }
	}
}
