using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.Themes;

namespace Torrimex.Navsuite.UICanvas
{
	/// <summary>
	/// A chart view: its layers of shapes, its view handler (which takes its mouse events), its
	/// pens and brushes from the theme's palette, and a timer that updates it.
	/// </summary>
	public abstract class Canvas : UserControl
	{
		private readonly List<Layer> _Layers = new List<Layer>();
		private readonly Timer _UpdateTimer = new Timer();
		private IViewHandler _ViewHandler;

		protected PenSet _PenSet;
		protected BrushSet _BrushSet;

		protected Canvas()
		{
			_UpdateTimer.Tick += delegate { UpdateCanvas(); };
			InitToolSets();
		}

		public double ZoomFactor { get; set; }
		public int PanZoneSize { get; set; }
		public int PanRepeatInterval { get; set; }
		public double PanFactor { get; set; }
		public PaneBaseControl PaneBaseForm { get; set; }
		public CanvasControl ControlShape { get; set; }

		/// <summary>Milliseconds between two calls of UpdateCanvas; 0 stops them.</summary>
		public int UpdateInterval
		{
			get { return _UpdateTimer.Enabled ? _UpdateTimer.Interval : 0; }
			set
			{
				if (value > 0)
					_UpdateTimer.Interval = value;
				_UpdateTimer.Enabled = value > 0;
			}
		}

		public abstract double MapScale { get; set; }
		public abstract Angle Azimuth { get; set; }
		public abstract GlobePoint Center { get; set; }
		public abstract void Zoom(double factor, Point zoomCenter);
		public abstract void Pan(CanvasArea area);
		public abstract void Rotate(Angle deg);
		public abstract void Redraw();
		public abstract IGlobeContext GetContext();
		protected abstract void InitToolSets();
		protected abstract void UpdateCanvas();

		public IViewHandler ViewHandler
		{
			get { return _ViewHandler; }
		}

		public void SetViewHandler(IViewHandler viewHandler)
		{
			_ViewHandler = viewHandler;
		}

		public void Add(Layer layer)
		{
			_Layers.Add(layer);
		}

		public Layer GetLayer(string name)
		{
			return _Layers.Find(delegate(Layer l) { return l.Name == name; });
		}

		public Layer TopLayer
		{
			get { return _Layers[_Layers.Count - 1]; }
		}

		/// <summary>Draws the layers, bottom first, then the canvas control.</summary>
		protected void DrawLayers(IGlobeContext g)
		{
			foreach (Layer layer in _Layers)
				layer.Draw(g);
			if (ControlShape != null)
				ControlShape.Draw(g);
		}

		/// <summary>Gives the pens and brushes the colours of the current theme.</summary>
		protected void SetPalette()
		{
			_PenSet.SetPalette();
			_BrushSet.SetPalette();
		}

		[EventHandler(typeof(ThemeChangedEventArgs))]
		private void OnThemeChanged()
		{
			SetPalette();
		}

		public Point GetCanvasCenter()
		{
			return new Point(ClientSize.Width / 2, ClientSize.Height / 2);
		}

		public void SetCursor(Cursor cursor)
		{
			Cursor = cursor;
		}
	}

	/// <summary>Where a pan goes; the long names equal the short ones.</summary>
	public enum CanvasArea
	{
		N, S, W, E, NW, NE, SW, SE,
		North = N,
		South = S,
		West = W,
		East = E
	}
}
