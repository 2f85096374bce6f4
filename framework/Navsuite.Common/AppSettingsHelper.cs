using System;
using System.Configuration;
using System.Globalization;
using System.IO;

namespace Torrimex.Navsuite.Common
{
	/// <summary>
	/// The program's parameters, read from the appSettings of App.config at each call.
	/// </summary>
	public static class AppSettingsHelper
	{
		public static int MouseMoveSkip3D { get { return (int)Number("MouseMoveSkip3D"); } }
		public static double ZoomFactor { get { return Number("ZoomFactor"); } }
		public static int PanZoneSize { get { return (int)Number("PanZoneSize"); } }
		public static int PanRepeatInterval { get { return (int)Number("PanRepeatInterval"); } }
		public static double PanFactor { get { return Number("PanFactor"); } }

		/// <summary>Milliseconds between two updates of a chart canvas.</summary>
		public static int ChartRedrawParameter { get { return (int)Number("ChartRedrawParameter"); } }
		public static bool Chart3DSubmodes { get { return bool.Parse(Text("Chart3DSubmodes")); } }

		/// <summary>Folder of the vessel symbols, beside the program.</summary>
		public static string VesselSymbolLocation
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Text("VesselSymbolLocation")); }
		}

		public static double Vessel3DScaleFactor { get { return Number("Vessel3DScaleFactor"); } }
		public static uint Vessel3DSizeInDots { get { return (uint)Number("Vessel3DSizeInDots"); } }

		/// <summary>Whether the name is in the comma separated feature list.</summary>
		public static bool Feature(string name)
		{
			return Array.IndexOf(Text("Features").Split(','), name) >= 0;
		}

		public static string Text(string key)
		{
			return ConfigurationManager.AppSettings[key];
		}

		public static double Number(string key)
		{
			return double.Parse(Text(key), CultureInfo.InvariantCulture);
		}
	}
}
