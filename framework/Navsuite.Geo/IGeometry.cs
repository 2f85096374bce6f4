/*
 * Shapes drawn through an IGlobeContext and hit-tested by point, plus objects with a position and
 * bearing.
 */
namespace Torrimex.Navsuite.Geo
{
	public interface IGeometry
	{
		string Descriptor { get; set; }
		void Draw(IGlobeContext g);
		bool Contains(GlobePoint p);
	}

	public interface IPosition
	{
		GlobePoint Position { get; set; }
		Angle Bearing { get; set; }
	}
}
