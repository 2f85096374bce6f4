using System;
using System.Drawing;
using System.Windows.Forms;
using Chart2DStandIn;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.ServerStatusTracking;
using Torrimex.Navsuite.SharedLocalModules;
using Torrimex.Navsuite.Themes;
using Torrimex.Navsuite.UI;
using Torrimex.Toolkit.SettingsPanel;

namespace Torrimex.Navsuite.Applications.Chart3D
{
	/// <summary>
	/// The start: one main window with the 3D chart. "--offline" starts the node offline.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			NodeStatusRegister.Instance.Online = Array.IndexOf(args, "--offline") < 0;
			Application.Run(new MainWindow());
		}
	}

	/// <summary>
	/// The host of the 3D chart pane: it docks the pane, sets up its menu, activates it while the
	/// window has the focus and hands it the keys, and shuts the application down on close. Its
	/// own keys do what only a host can: F2 show boat, F3 test values, F4 settings panel, F5 next
	/// theme, F6 UI mode NavSuite/ChartEdit, F7 moves the 2D chart onto the vessel.
	/// </summary>
	public class MainWindow : Form
	{
		public readonly Chart3DApp App = new Chart3DApp();
		public readonly Chart2D Chart2D = new Chart2D();
		public readonly PaneBaseControl Pane;

		public MainWindow()
		{
			Text = "3D Chart";
			Size = new Size(1024, 768);
			App.Initialise();
			// The 2D chart hands in its canvas and, as when the user comes from it, its viewport.
			SharedModuleManager.ChartHandler.AddCanvas(Chart2D);
			SharedModuleManager.ChartHandler.LastViewportState = new ViewportState((uint)Chart2D.MapScale, Chart2D.Center, Chart2D.Azimuth);

			AppUnavailableReason reason;
			Pane = App.GetPane(new ChangePaneContentsEventArgs(), out reason);
			if (Pane == null)
			{
				Label refused = new Label();
				refused.Text = "The 3D chart is unavailable: " + reason;
				refused.Dock = DockStyle.Fill;
				refused.TextAlign = ContentAlignment.MiddleCenter;
				Controls.Add(refused);
				return;
			}

			Pane.Dock = DockStyle.Fill;
			Controls.Add(Pane);
			Pane.Controller.SetUpApplicationMenu(new MenuController());
			Activated += delegate { Pane.ActivatePane(); };
			Deactivate += delegate { Pane.DeactivatePane(); };
		}

		/// <summary>The pane is active from the start, and again whenever the window takes the focus.</summary>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (Pane != null)
				Pane.ActivatePane();
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			return (Pane != null && HandleKey(keyData)) || base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>A key of the host's own, else the pane's.</summary>
		public bool HandleKey(Keys key)
		{
			switch (key)
			{
				case Keys.F2:
					Pane.ShowBoat();
					return true;
				case Keys.F3:
					Pane.ShowTestValuesInputform();
					return true;
				case Keys.F4:
					SettingsManager.Instance.CreatePanel().Show();
					return true;
				case Keys.F5:
					ThemeManager.Next();
					return true;
				case Keys.F6:
					UIModeHandler ui = SharedModuleManager.UIModeHandler;
					ui.Mode = ui.Mode == UIMode.NavSuite ? UIMode.ChartEdit : UIMode.NavSuite;
					return true;
				case Keys.F7:
					Chart2D.MoveOntoVessel();
					return true;
				default:
					return Pane.ProcessKey(key);
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (Pane != null)
			{
				Pane.DeactivatePane();
				try
				{
					Pane.Dispose();
				}
				catch (ArgumentException)
				{
					// the 3D view stand-in is no COM object, so the canvas cannot release it as one
				}
			}
			App.ShutDown();
			base.OnFormClosed(e);
		}
	}
}
