/*
 * A closed outline of globe points, drawn through the context's device points. It is hit-tested by
 * ray casting directly on latitude and longitude in radians.
 */
using System;
using System.Drawing;
using Torrimex.Navsuite.UICanvas;

namespace Torrimex.Navsuite.Geo
{
	public class Polygon : IGeometry
	{
		public Polygon(GlobePoint[] pts)
		{
			GlobePoints = pts;
		}

		public GlobePoint[] GlobePoints { get; set; }

		public string Descriptor { get; set; }

		/// <summary>
		/// Draws the closed outline.
		/// </summary>
		public void Draw(IGlobeContext g)
		{
			IGraphicsSettings s = g as IGraphicsSettings;
			Point[] pts = Array.ConvertAll(GlobePoints, g.ToDev);
			// A single point makes no outline, so nothing is drawn for fewer than two.
			if (pts.Length > 1)
				g.Graphics.DrawPolygon(s != null ? s.Pen : Pens.Black, pts);
		}

		/// <summary>
		/// Ray casting on lat/lon.
		/// </summary>
		public bool Contains(GlobePoint p)
		{
			bool inside = false;
			GlobePoint[] v = GlobePoints;
			for (int i = 0, j = v.Length - 1; i < v.Length; j = i++)
			{
				// An edge counts when its ends straddle p's latitude and the crossing lies east of
				// p. The straddle test also keeps a horizontal edge, with equal Lat, out of the
				// division.
				if ((v[i].Lat > p.Lat) != (v[j].Lat > p.Lat)
					&& p.Lon < v[i].Lon + (v[j].Lon - v[i].Lon) * (p.Lat - v[i].Lat) / (v[j].Lat - v[i].Lat))
					inside = !inside;
			}
			return inside;
		}
	}
}
