/*
 * Coordinate systems a position can be given in; WGS84 is the only one.
 */
namespace Torrimex.Navsuite.Geo
{
	public enum CoordinateSystemEnum
	{
		WGS84
	}
}
