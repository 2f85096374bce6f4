/*
 * A straight segment between two globe points. It is drawn between their device points with the
 * context's pen when the context also gives graphics settings, otherwise in black.
 */
using System.Drawing;
using Torrimex.Navsuite.UICanvas;

namespace Torrimex.Navsuite.Geo
{
	public class GlobeLine : IGeometry
	{
		public GlobeLine(GlobePoint a, GlobePoint b)
		{
			Position = a;
			Position2 = b;
		}

		public GlobePoint Position { get; set; }

		public GlobePoint Position2 { get; set; }

		public string Descriptor { get; set; }

		public void Draw(IGlobeContext g)
		{
			IGraphicsSettings s = g as IGraphicsSettings;
			g.Graphics.DrawLine(s != null ? s.Pen : Pens.Black, g.ToDev(Position), g.ToDev(Position2));
		}

		/// <summary>
		/// True only at either end point (to 6 decimals of degrees).
		/// </summary>
		public bool Contains(GlobePoint p)
		{
			// 1e-6° of latitude is about 0.1 m, so points along the segment never match.
			return p.Equals(Position, 6) || p.Equals(Position2, 6);
		}
	}
}
