using System.Drawing;
using System.Windows.Forms;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.UICanvas.InteractionHandlers
{
	/// <summary>
	/// A right-button drag pans: the centre moves so that the chart point under the cursor
	/// follows the cursor. Left-button events are left to the next handler.
	/// </summary>
	public class PanIH : InteractionHandler
	{
		private bool _Panning;
		private Point _Last;

		public override bool MouseDown(object sender, MouseEventArgs ev, ref bool sticky)
		{
			_Panning = ev.Button == MouseButtons.Right;
			_Last = ev.Location;
			return _Panning;
		}

		public override bool MouseMove(object sender, MouseEventArgs ev)
		{
			if (!_Panning)
				return false;

			IGlobeContext g = Canvas.GetContext();
			GlobePoint from = g.ToGlobe(_Last);
			GlobePoint to = g.ToGlobe(ev.Location);
			GlobePoint c = Canvas.Center;
			Canvas.Center = new GlobePoint(c.Lat + from.Lat - to.Lat, c.Lon + from.Lon - to.Lon);
			_Last = ev.Location;
			Canvas.Redraw();
			return true;
		}

		public override bool MouseUp(object sender, MouseEventArgs ev)
		{
			bool panned = _Panning;
			_Panning = false;
			return panned;
		}
	}
}
