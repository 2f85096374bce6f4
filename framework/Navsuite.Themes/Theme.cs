using System;
using System.Collections.Generic;
using System.Drawing;
using Torrimex.Navsuite.EventMediator;

namespace Torrimex.Navsuite.Themes
{
	/// <summary>
	/// A colour theme: palette colours by id and named colours and fonts.
	/// </summary>
	public class Theme
	{
		public readonly string Name;
		private readonly Color[] _Palette;
		private readonly Dictionary<string, Color> _Colors = new Dictionary<string, Color>();
		private readonly Font _Font;

		public const int FirstPaletteId = 200;

		public Theme(string name, int[] palette, Color statusBarFore, Color statusBarBack, Font statusBarFont)
		{
			Name = name;
			_Palette = Array.ConvertAll(palette, Color.FromArgb);
			_Colors["StatusBarForeColor"] = statusBarFore;
			_Colors["StatusBarBackColor"] = statusBarBack;
			_Font = statusBarFont;
		}

		public Color GetColor(int id)
		{
			return _Palette[id - FirstPaletteId];
		}

		public Color GetColor(string name)
		{
			return _Colors[name];
		}

		/// <summary>The theme has one font, the status bar's.</summary>
		public Font GetFont(string name)
		{
			return _Font;
		}
	}

	/// <summary>
	/// The themes Day, Night and Dim, and the current one; a change is published as a
	/// ThemeChangedEventArgs.
	/// </summary>
	public static class ThemeManager
	{
		// Palette ids 200..206: pan zone fill, predictor line, predictor 5 min mark, heading
		// arrow, depth line, scene background, foreground light.
		private static readonly Theme[] _Themes =
		{
			new Theme("Day", new int[] { 0x40FFFFFF, unchecked((int)0xFF000000), unchecked((int)0xFF000000), unchecked((int)0xFF00008B), unchecked((int)0xFF0000FF), unchecked((int)0xFF87CEEB), unchecked((int)0xFFFFFFFF) },
				Color.Black, Color.WhiteSmoke, new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold)),
			new Theme("Night", new int[] { 0x40400000, unchecked((int)0xFF800000), unchecked((int)0xFF800000), unchecked((int)0xFF600000), unchecked((int)0xFF500000), unchecked((int)0xFF0A0A14), unchecked((int)0xFF5A3C3C) },
				Color.FromArgb(160, 0, 0), Color.Black, new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Regular)),
			new Theme("Dim", new int[] { 0x40808080, unchecked((int)0xFFC0C0C0), unchecked((int)0xFFC0C0C0), unchecked((int)0xFF8080C0), unchecked((int)0xFF6080A0), unchecked((int)0xFF282838), unchecked((int)0xFF9696A0) },
				Color.LightGray, Color.FromArgb(40, 40, 48), new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold)),
		};

		private static int _Current;

		public static Theme Current
		{
			get { return _Themes[_Current]; }
		}

		public static void Next()
		{
			_Current = (_Current + 1) % _Themes.Length;
			EventMediatorFacade.Publish(new ThemeChangedEventArgs(Current));
		}
	}

	public class ThemeChangedEventArgs : EventArgs
	{
		public Theme Theme { get; private set; }

		public ThemeChangedEventArgs(Theme theme)
		{
			Theme = theme;
		}
	}
}
