using System.Drawing;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.UICanvas
{
	/// <summary>
	/// A context that draws with GDI on a canvas; the projection is the derived class's.
	/// </summary>
	public abstract class GdiContext : IGlobeContext, IGraphicsSettings
	{
		protected Canvas _Canvas;
		protected GraphicsSettings _Settings;

		protected GdiContext(Graphics graphics)
		{
			Graphics = graphics;
		}

		public Graphics Graphics { get; set; }

		public Pen Pen
		{
			get { return _Settings.Pen; }
		}

		public abstract Point ToDev(GlobePoint pos);
		public abstract GlobePoint ToGlobe(Point pt);
		public abstract int LatPixels(GlobePoint pos, Distance dist);
		public abstract int LonPixels(GlobePoint pos, Distance dist);
	}

	/// <summary>
	/// The tools a context draws with; of these the geometries read only the pen.
	/// </summary>
	public class GraphicsSettings : IGraphicsSettings
	{
		public GraphicsSettings(Curve curve, Font font, Pen pen, Brush brush, Image symbol)
		{
			Pen = pen;
		}

		public Pen Pen { get; private set; }
	}

	/// <summary>
	/// The canvas as a focusable control of its pane: in the key driven mode the pane hands it
	/// the arrow keys and the tick key.
	/// </summary>
	public abstract class CanvasControl : IFocusable
	{
		protected Canvas _Canvas;

		protected CanvasControl(Canvas canvas)
		{
			_Canvas = canvas;
		}

		public virtual bool HandleTickKey()
		{
			return false;
		}

		public virtual bool HandleFocusRequest(FocusRequest req)
		{
			return false;
		}

		public abstract void Draw(IGlobeContext g);
	}
}
