/*
 * Holds the 3D chart's settings and moves them to and from a text file by reflection. Save writes
 * each public property as a Name=value line. Load starts from the constructor's defaults and sets
 * each property the file names, so a property missing from the file keeps its default. Format and
 * Parse are the matching pair for values: the centre as latitude;longitude in degrees, enums as
 * their integer, and all else in the invariant culture, so "1.5" reads back the same under any
 * locale.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.SharedLocalModules
{
	/// <summary>
	/// The 3D chart's local settings, kept in a text file of "Name=value" lines.
	/// </summary>
	public class Chart3DSettings
	{
		public bool SyncToChart { get; set; }
		public int MapScale { get; set; }
		public GlobePoint Center { get; set; }
		public int Azimuth { get; set; }
		public bool ShowBoat { get; set; }
		public int ShowBoatMode { get; set; }
		public int CamAngle { get; set; }
		public bool PhotoOverlay { get; set; }
		public double ZScale { get; set; }
		public BathyModeEnum Bathymetric { get; set; }

		/// <summary>
		/// Properties not set here keep the type defaults: false, 0, and BathyOff for Bathymetric.
		/// </summary>
		public Chart3DSettings()
		{
			MapScale = 10000;
			Center = GlobePoint.WaitemataHarbour;
			CamAngle = 45;
			ZScale = 1.0;
		}

		/// <summary>The settings saved in the file, or the defaults when there is none.</summary>
		public static Chart3DSettings Load(string file)
		{
			Chart3DSettings settings = new Chart3DSettings();
			if (File.Exists(file))
			{
				foreach (string line in File.ReadAllLines(file))
				{
					// A line without '=' gives -1 here, and Substring throws; a name that is no
					// property leaves p null, and SetValue throws.
					int i = line.IndexOf('=');
					PropertyInfo p = typeof(Chart3DSettings).GetProperty(line.Substring(0, i));
					p.SetValue(settings, Parse(p.PropertyType, line.Substring(i + 1)), null);
				}
			}
			return settings;
		}

		public void Save(string file)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			using (StreamWriter w = new StreamWriter(file))
			{
				foreach (PropertyInfo p in typeof(Chart3DSettings).GetProperties())
					w.WriteLine(p.Name + "=" + Format(p.GetValue(this, null)));
			}
		}

		private static string Format(object value)
		{
			if (value is GlobePoint)
			{
				GlobePoint g = (GlobePoint)value;
				return Format(g.LatDeg) + ";" + Format(g.LonDeg);
			}
			if (value is Enum)
				return Convert.ToInt32(value).ToString();
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		private static object Parse(Type type, string text)
		{
			if (type == typeof(GlobePoint))
			{
				string[] deg = text.Split(';');
				// The file holds degrees and GlobePoint takes radians, so "45;90" becomes (π/4,
				// π/2).
				return new GlobePoint(Degrees(deg[0]) * Math.PI / 180, Degrees(deg[1]) * Math.PI / 180);
			}
			if (type.IsEnum)
				return Enum.ToObject(type, int.Parse(text));
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		private static double Degrees(string text)
		{
			return double.Parse(text, CultureInfo.InvariantCulture);
		}
	}
}
