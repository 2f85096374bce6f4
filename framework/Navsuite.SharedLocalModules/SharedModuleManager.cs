using System;
using System.Collections.Generic;
using System.IO;
using CMapSDKInterop.CMGeo3DView;
using SensorStandIn;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.Interfaces;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.SharedLocalModules
{
	/// <summary>
	/// The modules the applications of the suite share.
	/// </summary>
	public static class SharedModuleManager
	{
		private static readonly ChartHandler _Chart = new ChartHandler();
		private static readonly SharedModule _Tides = new SharedModule();
		private static readonly Chart3DHandler _Chart3D = new Chart3DHandler();
		private static readonly VoyageHandler _Voyage = new VoyageHandler();
		private static readonly VesselSpecHandler _VesselSpec = new VesselSpecHandler();
		private static readonly UIModeHandler _UIMode = new UIModeHandler();

		public static ChartHandler ChartHandler { get { return _Chart; } }
		public static SharedModule TidesHandler { get { return _Tides; } }
		public static Chart3DHandler Chart3DHandler { get { return _Chart3D; } }
		public static VoyageHandler VoyageHandler { get { return _Voyage; } }
		public static VesselSpecHandler VesselSpecHandler { get { return _VesselSpec; } }
		public static UIModeHandler UIModeHandler { get { return _UIMode; } }
	}

	/// <summary>
	/// A module that is unavailable until it is resumed.
	/// </summary>
	public class SharedModule
	{
		public bool Available { get; private set; }

		public virtual void Resume()
		{
			Available = true;
		}
	}

	/// <summary>
	/// Keeps the 2D chart's canvases, as the 2D chart adds them, and the last 2D viewport.
	/// </summary>
	public class ChartHandler : SharedModule
	{
		private readonly List<IMapCanvas> _Canvases = new List<IMapCanvas>();

		public ViewportState LastViewportState { get; set; }

		public int CanvasCount
		{
			get { return _Canvases.Count; }
		}

		public void AddCanvas(IMapCanvas canvas)
		{
			_Canvases.Add(canvas);
		}

		/// <summary>The canvas added last, or null when there is none.</summary>
		public IMapCanvas ActiveCanvas()
		{
			return _Canvases.Count == 0 ? null : _Canvases[_Canvases.Count - 1];
		}
	}

	/// <summary>
	/// The 3D chart: its views and its local settings, kept in the user's local application data.
	/// </summary>
	public class Chart3DHandler : SharedModule
	{
		private Chart3DSettings _Settings;
		private string _SettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Chart3D", "Chart3DSettings.txt");

		/// <summary>The file of the settings; they are read from it at their next use.</summary>
		public string SettingsFile
		{
			get { return _SettingsFile; }
			set
			{
				_SettingsFile = value;
				_Settings = null;
			}
		}

		public Chart3DSettings Settings
		{
			get { return _Settings ?? (_Settings = Chart3DSettings.Load(SettingsFile)); }
		}

		public void SaveLocalSettings()
		{
			Settings.Save(SettingsFile);
		}

		/// <summary>A 3D view bound to the window.</summary>
		public ICMGeo3DView Get3DView(IntPtr hwnd)
		{
			return new CMGeo3DViewControl(hwnd);
		}
	}

	/// <summary>
	/// The vessel's position, heading and course, as the sensors give them.
	/// </summary>
	public class VoyageHandler
	{
		public GlobePoint Position
		{
			get { return new GlobePoint(NavigationSensors.Instance.LatitudeDeg * Math.PI / 180, NavigationSensors.Instance.LongitudeDeg * Math.PI / 180); }
		}

		public Angle Heading
		{
			get { return Angle.Deg(NavigationSensors.Instance.HeadingDeg); }
		}

		public WaterReference Water
		{
			get { return new WaterReference(Angle.Deg(NavigationSensors.Instance.CourseDeg)); }
		}
	}

	public class WaterReference
	{
		public readonly Angle Course;

		public WaterReference(Angle course)
		{
			Course = course;
		}
	}

	public class VesselSpecHandler
	{
		/// <summary>Metres.</summary>
		public double Length
		{
			get { return AppSettingsHelper.Number("VesselLength"); }
		}
	}

	/// <summary>
	/// The suite's UI mode; a change is published as a UIModeChangedEventArgs.
	/// </summary>
	public class UIModeHandler
	{
		private UIMode _Mode;

		public UIMode Mode
		{
			get { return _Mode; }
			set
			{
				_Mode = value;
				EventMediatorFacade.Publish(new UIModeChangedEventArgs(value));
			}
		}
	}

	public class UIModeChangedEventArgs : EventArgs
	{
		public UIMode Mode { get; private set; }

		public UIModeChangedEventArgs(UIMode mode)
		{
			Mode = mode;
		}
	}
}
