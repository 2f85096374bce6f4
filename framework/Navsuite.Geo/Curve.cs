/*
 * Picks GlobeCalc travel: RhumbLine on a constant bearing, NoCurve as a flat step.
 */
namespace Torrimex.Navsuite.Geo
{
	public enum Curve
	{
		RhumbLine,
		NoCurve
	}
}
