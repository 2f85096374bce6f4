using System;
using System.Drawing;
using System.Windows.Forms;
using Torrimex.Navsuite.Themes;

namespace Torrimex.Navsuite.UICanvas
{
	/// <summary>
	/// The colours of the current theme by palette id.
	/// </summary>
	public static class Palette
	{
		public static Color GetColor(int id)
		{
			return ThemeManager.Current.GetColor(id);
		}
	}

	/// <summary>
	/// Drawing tools of palette colours, by position in the id list; SetPalette gives them the
	/// colours of the current theme in place.
	/// </summary>
	public class ToolSet<T>
	{
		private readonly int[] _Ids;
		private readonly T[] _Tools;
		private readonly Action<T, Color> _Recolor;

		protected ToolSet(int[] ids, Converter<Color, T> create, Action<T, Color> recolor)
		{
			_Ids = ids;
			_Tools = Array.ConvertAll(ids, delegate(int id) { return create(Palette.GetColor(id)); });
			_Recolor = recolor;
		}

		public T this[int i]
		{
			get { return _Tools[i]; }
		}

		public void SetPalette()
		{
			for (int i = 0; i < _Ids.Length; i++)
				_Recolor(_Tools[i], Palette.GetColor(_Ids[i]));
		}
	}

	public class PenSet : ToolSet<Pen>
	{
		public PenSet(int[] ids) : base(ids, delegate(Color c) { return new Pen(c); }, delegate(Pen p, Color c) { p.Color = c; })
		{
		}
	}

	public class BrushSet : ToolSet<SolidBrush>
	{
		public BrushSet(int[] ids) : base(ids, delegate(Color c) { return new SolidBrush(c); }, delegate(SolidBrush b, Color c) { b.Color = c; })
		{
		}
	}

	public enum CursorFeature
	{
		Width
	}

	/// <summary>
	/// The cursors of the chart views. These are the system's built-in cursors; they have none
	/// of the features of drawn cursor art.
	/// </summary>
	public class CursorManager
	{
		public static readonly CursorManager Instance = new CursorManager();

		private bool _Showing = true;

		public bool MissingFeature(CursorFeature feature)
		{
			return true;
		}

		public void CursorShowing(bool show)
		{
			if (show == _Showing)
				return;
			_Showing = show;
			if (show)
				Cursor.Show();
			else
				Cursor.Hide();
		}

		public Cursor VScaleCursor { get { return Cursors.HSplit; } }
		public Cursor ScaleCursor { get { return Cursors.SizeNS; } }
		public Cursor CamAngleCursor { get { return Cursors.UpArrow; } }
		public Cursor RotateCursor { get { return Cursors.SizeWE; } }
		public Cursor RotateCursor2 { get { return Cursors.VSplit; } }
		public Cursor PitchAndRotateCursor { get { return Cursors.SizeAll; } }
		public Cursor PitchAndRotateCursor2 { get { return Cursors.Cross; } }
		public Cursor ViewCursor { get { return Cursors.Hand; } }
	}
}
