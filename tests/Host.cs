using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CMapSDKInterop.CMGeo3DView;
using SensorStandIn;
using Torrimex.Navsuite.Applications.Chart3D;
using Torrimex.Navsuite.SharedLocalModules;
using Torrimex.Navsuite.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torrimex.Tests
{
	/// <summary>
	/// The program's main window, shown, on a settings file of its own, with the vessel at rest
	/// at 36°50.4'S 174°46.2'E, heading 45, course 50.
	/// </summary>
	public class Host : IDisposable
	{
		public readonly MainWindow Window;
		public readonly string SettingsFile;

		public Host() : this(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt"))
		{
		}

		public Host(string settingsFile)
		{
			SettingsFile = settingsFile;
			SharedModuleManager.Chart3DHandler.SettingsFile = settingsFile;
			NavigationSensors.Instance = new NavigationSensors(-36.84, 174.77, 45, 50, 0);
			Window = new MainWindow();
			Window.Show();
			Pump(50);
		}

		public Chart3DPaneForm Pane { get { return (Chart3DPaneForm)Window.Pane; } }
		public Chart3DCanvas Canvas { get { return Pane.Canvas; } }
		public CMGeo3DViewControl View { get { return (CMGeo3DViewControl)Field(Canvas, "_Geo3DView"); } }

		public object Property(eCM93Geo3DViewProperties p)
		{
			return View.GetProperty(p);
		}

		/// <summary>A soft key of the panel shown.</summary>
		public MultiButton Key(string name)
		{
			return Pane.ApplicationMenu.GetButton(name);
		}

		public void Press(params Keys[] keys)
		{
			foreach (Keys k in keys)
				Window.HandleKey(k);
		}

		/// <summary>Lets the canvas update itself from the vessel a few times.</summary>
		public void Update()
		{
			Canvas.UpdateInterval = 20;
			Pump(120);
		}

		public void Mouse(string e, MouseButtons b, int x, int y)
		{
			Mouse(Canvas, e, b, x, y);
		}

		public void Mouse(Control c, string e, MouseButtons b, int x, int y)
		{
			typeof(Control).GetMethod("On" + e, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { new MouseEventArgs(b, 1, x, y, 0) });
		}

		/// <summary>Presses at the first point, moves to the second in four steps and lets go.</summary>
		public void Drag(MouseButtons b, int x0, int y0, int x1, int y1)
		{
			Mouse("MouseDown", b, x0, y0);
			for (int i = 1; i <= 4; i++)
				Mouse("MouseMove", b, x0 + (x1 - x0) * i / 4, y0 + (y1 - y0) * i / 4);
			Mouse("MouseUp", b, x1, y1);
		}

		public static object Field(object o, string name)
		{
			return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		public static void Pump(int ms)
		{
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			do
				Application.DoEvents();
			while (DateTime.Now < end);
		}

		/// <summary>
		/// Runs a check in a new domain whose App.config has one value changed (Mono reads the
		/// configuration once a domain); the check leaves its result as the domain's "Result".
		/// </summary>
		public static object WithSetting(string key, string value, CrossAppDomainDelegate check)
		{
			string config = Path.GetTempFileName();
			string text = File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
			File.WriteAllText(config, Regex.Replace(text, "key=\"" + key + "\" value=\"[^\"]*\"", "key=\"" + key + "\" value=\"" + value + "\""));
			AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
			setup.ConfigurationFile = config;
			AppDomain domain = AppDomain.CreateDomain(key, null, setup);
			try
			{
				domain.DoCallBack(check);
				return domain.GetData("Result");
			}
			finally
			{
				AppDomain.Unload(domain);
			}
		}

		public static void Result(object value)
		{
			AppDomain.CurrentDomain.SetData("Result", value);
		}

		public void Dispose()
		{
			Window.Close();
			Pump(20);
		}
	}
}
