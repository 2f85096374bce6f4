/*
 * Drives the 3D chart through MainWindow and a Host helper: each test builds a host, sends key
 * presses, mouse events and soft-key clicks, then checks the canvas, the pane's text panels and
 * the state CMGeo3DViewControl records (camera, properties, user objects and lines). Some tests
 * change process-wide state such as NodeStatusRegister.Instance.Online,
 * NavigationSensors.Instance, the theme and the UI mode. Cases that need a different app setting
 * run a static method through Host.WithSetting, and that method passes its result to Host.Result,
 * which WithSetting then returns.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CMapSDKInterop.CMGeo3DView;
using CMapSDKInterop.GeoTypes;
using SensorStandIn;
using Torrimex.Navsuite.Applications.Chart3D;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.ServerStatusTracking;
using Torrimex.Navsuite.SharedLocalModules;
using Torrimex.Navsuite.Themes;
using Torrimex.Navsuite.UI;
using Torrimex.Navsuite.UICanvas;
using Xunit;
using ButtonState = Torrimex.Navsuite.UI.ButtonState;

namespace Torrimex.Tests
{
	/// <summary>
	/// The jobs of the 3D chart view, through the program's main window.
	/// </summary>
	public class Chart3DTests
	{
		/// <summary>
		/// Converts degrees to the radians that GlobePoint takes; Deg(-36, 174) is about (-0.628,
		/// 3.037).
		/// </summary>
		private static GlobePoint Deg(double lat, double lon)
		{
			return new GlobePoint(lat * Math.PI / 180, lon * Math.PI / 180);
		}

		[Fact]
		public void OfflineTheViewIsRefusedAndSaysWhy()
		{
			// The flag is shared by the whole process, so finally sets it back for the other
			// tests.
			NodeStatusRegister.Instance.Online = false;
			try
			{
				using (MainWindow w = new MainWindow())
				{
					Assert.Null(w.Pane);
					// With no pane, the refusal label is the window's only control, and its text
					// ends with the reason, which must name OfflineMode.
					Assert.Contains("OfflineMode", w.Controls[0].Text);
				}
			}
			finally
			{
				NodeStatusRegister.Instance.Online = true;
			}
		}

		[Fact]
		public void OpeningShowsTheBoatTheSoftKeysAndTheSavedView()
		{
			string file = Path.GetTempFileName();
			// The saved view is written as key=value lines, and Center is latitude;longitude in
			// degrees, as the camera check below shows.
			File.WriteAllLines(file, new[] { "MapScale=20000", "Center=-36.5;175", "Azimuth=30", "CamAngle=60" });
			using (Host h = new Host(file))
			{
				h.Update();
				Assert.True(SharedModuleManager.ChartHandler.Available && SharedModuleManager.TidesHandler.Available && SharedModuleManager.Chart3DHandler.Available);
				// Degrees and decimal minutes: -36.84 is 36° and 0.84 × 60 = 50.400' south; 174.77
				// is 174° and 0.77 × 60 = 46.200' east.
				Assert.Equal("Boat: 36°50.400'S 174°46.200'E", h.Pane.pnlPosition.Text);
				Assert.NotNull(h.Key("btnShowBoat"));
				// Only the longitude is rounded to nine places, so a floating-point difference in
				// the last digits does not fail the check.
				Assert.Equal(new double[] { 20000, -36.5, 175, 30, 60 }, new double[] { h.View.CameraScale, h.View.CameraLatDeg, Math.Round(h.View.CameraLonDeg, 9), h.View.CameraAzimuthDeg, h.View.CameraAngleDeg });
			}
		}

		[Fact]
		public void KeysZoomWithinTheLimitsPanTurnedByTheAzimuthAndSetTheCameraAngle()
		{
			using (Host h = new Host())
			{
				h.Press(Keys.Add);
				Assert.Equal(5000, h.Canvas.MapScale);
				h.Press(Keys.Add);
				Assert.Equal(3000, h.Canvas.MapScale);
				// Following the test's name about zoom limits, two single Adds give 5000 and then
				// 3000, and the Add and Subtract pair must land on 6000, not back on 3000.
				h.Press(Keys.Add, Keys.Subtract);
				Assert.Equal(6000, h.Canvas.MapScale);

				IGlobeCalc rhumb = GlobeCalc.Instance(Curve.RhumbLine);
				GlobePoint c = h.Canvas.Center;
				// Left moves the centre 120 m along a rhumb line: at bearing 0 while the azimuth
				// is 0, and at bearing 90 once the azimuth is 90, so panning turns with the view.
				h.Press(Keys.Left);
				Assert.True(rhumb.Travel(c, Angle.Deg(0), Distance.Meters(120)).Equals(h.Canvas.Center, 9));
				h.Canvas.Azimuth = Angle.Deg(90);
				c = h.Canvas.Center;
				h.Press(Keys.Left);
				Assert.True(rhumb.Travel(c, Angle.Deg(90), Distance.Meters(120)).Equals(h.Canvas.Center, 9));

				double[] angles = new double[5];
				// Traced against the expected angles: Home gives 90, Prior keeps 90 at the top,
				// Next drops 5 to 85, End gives 10, and a Next at 10 leaves 10.
				Keys[] keys = { Keys.Home, Keys.Prior, Keys.Next, Keys.End, Keys.Next };
				for (int i = 0; i < keys.Length; i++)
				{
					h.Press(keys[i]);
					angles[i] = h.View.CameraAngleDeg;
				}
				Assert.Equal(new double[] { 90, 90, 85, 10, 10 }, angles);
			}
		}

		[Fact]
		public void EachZoneShowsItsCursor()
		{
			using (Host h = new Host())
			{
				int w = h.Canvas.Width, ht = h.Canvas.Height;
				CursorManager cm = CursorManager.Instance;
				// Seven points, each 5 px in from an edge where it sits at one: mid-left,
				// mid-right, centre, top-left, bottom-right, top-middle and bottom-middle;
				// expected[i] is the cursor for at[i].
				int[,] at = { { 5, ht / 2 }, { w - 5, ht / 2 }, { w / 2, ht / 2 }, { 5, 5 }, { w - 5, ht - 5 }, { w / 2, 5 }, { w / 2, ht - 5 } };
				Cursor[] expected = { cm.VScaleCursor, cm.ScaleCursor, cm.CamAngleCursor, cm.RotateCursor2, cm.RotateCursor, cm.PitchAndRotateCursor2, cm.PitchAndRotateCursor };
				for (int i = 0; i < expected.Length; i++)
				{
					h.Mouse("MouseMove", MouseButtons.None, at[i, 0], at[i, 1]);
					Assert.Equal(expected[i], h.Canvas.Cursor);
				}
			}
		}

		[Fact]
		public void LeftDragsTiltRotateExaggerateAndZoomByZoneAndARightDragPans()
		{
			using (Host h = new Host())
			{
				Chart3DCanvas c = h.Canvas;
				int w = c.Width, ht = c.Height;
				GlobePoint center = c.Center;
				// An upward drag of a tenth of the height from the centre tilts the view from 45
				// to about 51 degrees and must leave the centre where it was.
				h.Drag(MouseButtons.Left, w / 2, ht / 2, w / 2, ht / 2 - ht / 10);
				Assert.InRange(c.SightAngle.InDeg, 50, 52);
				Assert.True(center.Equals(c.Center, 9));

				// A rightward drag of a tenth of the width along the bottom edge turns the azimuth
				// to about 12 degrees, and the same drag along the top edge turns it back to near
				// 0.
				h.Drag(MouseButtons.Left, w / 2, ht - 5, w / 2 + w / 10, ht - 5);
				Assert.InRange(c.Azimuth.InDeg, 11, 13);
				h.Drag(MouseButtons.Left, 5, 5, 5 + w / 10, 5);
				Assert.InRange(c.Azimuth.InDeg, 0, 1);

				// Dragging from mid-left up to the top raises the land scale factor to between 9
				// and 10, and the water factor must equal it.
				h.Drag(MouseButtons.Left, 5, ht / 2, 5, 0);
				Assert.InRange(c.ScaleFactorLand, 9, 10);
				Assert.Equal(c.ScaleFactorLand, h.Property(eCM93Geo3DViewProperties.eWaterScaleFactor));

				// An upward drag of a quarter of the height at the right edge must take the scale
				// past 10000.
				h.Drag(MouseButtons.Left, w - 5, ht / 2, w - 5, ht / 4);
				Assert.True(c.MapScale > 10000);

				double angle = c.SightAngle.InDeg;
				// A right-button drag down and to the right must move the centre west and north
				// and leave the tilt as it was.
				h.Drag(MouseButtons.Right, w / 2, ht / 2, w / 2 + 100, ht / 2 + 100);
				Assert.True(c.Center.LonDeg < center.LonDeg && c.Center.LatDeg > center.LatDeg);
				Assert.Equal(angle, c.SightAngle.InDeg);
			}
		}

		[Fact]
		public void OnlyEveryMouseMoveActionthMoveIsApplied()
		{
			using (Host h = new Host())
			{
				// With MouseMoveAction 3, the first two moves leave the angle at 45 and the third
				// is applied; the fourth move is not a third one, yet it must still take effect by
				// the MouseUp.
				h.Canvas.MouseMoveAction = 3;
				int x = h.Canvas.Width / 2, y = h.Canvas.Height / 2;
				h.Mouse("MouseDown", MouseButtons.Left, x, y);
				h.Mouse("MouseMove", MouseButtons.Left, x, y - 40);
				h.Mouse("MouseMove", MouseButtons.Left, x, y - 80);
				Assert.Equal(45, h.Canvas.SightAngle.InDeg);
				h.Mouse("MouseMove", MouseButtons.Left, x, y - 120);
				double applied = h.Canvas.SightAngle.InDeg;
				Assert.True(applied > 45);
				h.Mouse("MouseMove", MouseButtons.Left, x, y - 160);
				h.Mouse("MouseUp", MouseButtons.Left, x, y - 160);
				Assert.True(h.Canvas.SightAngle.InDeg > applied);
			}
		}

		[Fact]
		public void ShowBoatAndPhotoOverlayKeys()
		{
			using (Host h = new Host())
			{
				// The centre is moved away first, so the boat key's jump to the vessel at (-36.84,
				// 174.77) can be seen.
				h.Canvas.Center = Deg(-36, 174);
				h.Key("btnShowBoat").PerformClick();
				Assert.True(h.Canvas.ShowBoat);
				Assert.True(h.Canvas.Center.Equals(Deg(-36.84, 174.77), 6));

				h.Key("btnPhotoOverlay").PerformClick();
				Assert.True(h.Canvas.PhotoOverlay);
				// The property holds a boxed bool, so the assertion compares true with an object.
				Assert.Equal(true, h.Property(eCM93Geo3DViewProperties.eImageOverlayOn));
			}
		}

		[Fact]
		public void SyncTakesThe2DChartsViewAndFollowsItOntoTheVesselUntilAZoom()
		{
			using (Host h = new Host())
			{
				h.Key("btnSync").PerformClick();
				Assert.True(h.Canvas.SyncToChart);
				// Sync takes the viewport that MainWindow handed in from the 2D chart: scale
				// 25000, azimuth 30 and centre (-36.85, 174.78).
				Assert.Equal(new double[] { 25000, 30 }, new double[] { h.Canvas.MapScale, h.Canvas.Azimuth.InDeg });
				Assert.True(h.Canvas.Center.Equals(Deg(-36.85, 174.78), 9));

				// F7 moves the 2D chart onto the vessel, and the synced view follows at the same
				// scale, with the vessel's heading of 45 as its azimuth.
				h.Press(Keys.F7);
				Assert.Equal(new double[] { 25000, 45 }, new double[] { h.Canvas.MapScale, h.Canvas.Azimuth.InDeg });
				Assert.True(h.Canvas.Center.Equals(Deg(-36.84, 174.77), 9));

				// A published scale of 500 arrives as 3000, the scale where the repeated Add keys
				// stopped.
				EventMediatorFacade.Publish(new LocalSyncChartEventArgs(Deg(-37, 175), Angle.Deg(40), 500));
				Assert.Equal(3000, h.Canvas.MapScale);

				// A zoom key ends the sync.
				h.Press(Keys.Subtract);
				Assert.False(h.Canvas.SyncToChart);
			}
		}

		[Fact]
		public void SlidersSetTheViewAndCancelRestoresIt()
		{
			using (Host h = new Host())
			{
				Chart3DCanvas c = h.Canvas;
				string[] names = { "btnVerticalScale", "btnAngle", "btnAzimuth" };
				Func<double>[] values = { () => c.ScaleFactorWater, () => c.SightAngle.InDeg, () => c.Azimuth.InDeg };
				// Values before sliding: water scale 1, sight angle 45 and azimuth 0; Escape must
				// bring each one back.
				double[] before = { 1, 45, 0 };
				double[] slid = { 5, 70, 200 };
				for (int i = 0; i < names.Length; i++)
				{
					MultiButton b = h.Key(names[i]);
					b.PerformClick();
					b.Slide(slid[i]);
					Assert.Equal(slid[i], values[i]());
					h.Press(Keys.Escape);
					Assert.Equal(before[i], values[i]());
				}
			}
		}

		[Fact]
		public void AMouseUpOnTheSliderAfterEscapeEndsNoSlide()
		{
			using (Host h = new Host())
			{
				MultiButton angle = h.Key("btnAngle");
				angle.PerformClick();
				angle.Slide(70);
				h.Press(Keys.Escape);
				// Host.Field reads the menu's private _Slider by name; a MouseUp on it after
				// Escape must leave the angle at 45, not 70.
				h.Mouse((Control)Host.Field(h.Pane.ApplicationMenu, "_Slider"), "MouseUp", MouseButtons.Left, 0, 0);
				Assert.Equal(45, h.Canvas.SightAngle.InDeg);
			}
		}

		[Fact]
		public void SettingsPanelSetsVesselModeAndBathymetryAndReturns()
		{
			using (Host h = new Host())
			{
				h.Key("btnSettings").PerformClick();
				// The settings key pushes a second view, so Depth stays 2 until Return pops it.
				Assert.Equal(2, h.Canvas.ViewHandler.Depth);

				h.Key("btnShowVesselMode").PerformClick();
				// With the vessel heading at 45, vessel mode 180 must give an azimuth of 45 + 180
				// = 225.
				Assert.Equal(180, h.Canvas.ShowBoatModePreference);
				Assert.Equal(225, h.Canvas.Azimuth.InDeg);

				h.Key("btnBathy").PerformClick();
				Assert.Equal(BathyModeEnum.No_Lines, h.Canvas.BathyMode);
				// The forced sea-bed palette is set as a string of a name and a file name joined
				// by ';'.
				Assert.Equal("SeaBedPaletteTexName;water_palette_normal.bmp", h.Property(eCM93Geo3DViewProperties.eSeaBedPaletteForce));

				h.Key("btnReturn").PerformClick();
				Assert.Equal(1, h.Canvas.ViewHandler.Depth);
				Assert.NotNull(h.Key("btnShowBoat"));
			}
		}

		[Fact]
		public void WithFeatureBMTheVesselModeIsOnTheMainPanel()
		{
			// The feature setting applies only while the callback runs; the result joins the mode
			// preference and whether btnSettings is absent from the main panel.
			Assert.Equal("180 True", Host.WithSetting("Features", "-XY,-BM", VesselModeOnMainPanel));
		}

		private static void VesselModeOnMainPanel()
		{
			using (Host h = new Host())
			{
				h.Key("btnShowVesselMode").PerformClick();
				Host.Result(h.Canvas.ShowBoatModePreference + " " + (h.Key("btnSettings") == null));
			}
		}

		[Fact]
		public void TheBoatSymbolAndWithShowBoatTheViewFollowTheVessel()
		{
			using (Host h = new Host())
			{
				h.Update();
				User3DObject boat = h.View.Objects["boat0"];
				Assert.Equal(eCMGeo3DViewUserObjectType.CMGeo3DView_UserObjectType_CM3DO_SHIP, boat.Type);
				// Before any sensor change the boat symbol must sit at -36.84, 174.77 with
				// rotation 45.
				Assert.Equal(new double[] { -36.84, 174.77, 45 }, new double[] { Math.Round(boat.Position.dLat, 9), Math.Round(boat.Position.dLon, 9), boat.Rotation.dRotateZ });

				h.Press(Keys.F2);
				// Speed 0 keeps this sensor's position fixed at (-36.9, 174.8) however long the
				// test takes; heading 90 must set the boat's rotation and course 120 the followed
				// view's azimuth.
				NavigationSensors.Instance = new NavigationSensors(-36.9, 174.8, 90, 120, 0);
				h.Update();
				boat = h.View.Objects["boat0"];
				Assert.Equal(new double[] { -36.9, 90 }, new double[] { Math.Round(boat.Position.dLat, 9), boat.Rotation.dRotateZ });
				// 0.9 × 60 gives 54.000' and 0.8 × 60 gives 48.000'.
				Assert.Equal("Boat: 36°54.000'S 174°48.000'E", h.Pane.pnlPosition.Text);
				Assert.True(h.Canvas.Center.Equals(Deg(-36.9, 174.8), 6));
				Assert.Equal(120, h.Canvas.Azimuth.InDeg);
			}
		}

		[Fact]
		public void PhotoOverlayHidesWhileInteractingAndReturnsTwoSecondsAfter()
		{
			using (Host h = new Host())
			{
				h.Key("btnPhotoOverlay").PerformClick();
				// Each interaction hides the overlay. The second Up restarts the wait, so the
				// overlay is still off 1500 ms after that key and back on 2500 ms after it.
				h.Press(Keys.Up);
				Assert.Equal(false, h.Property(eCM93Geo3DViewProperties.eImageOverlayOn));
				Host.Pump(1500);
				h.Press(Keys.Up);
				Host.Pump(1500);
				Assert.Equal(false, h.Property(eCM93Geo3DViewProperties.eImageOverlayOn));
				Host.Pump(1000);
				Assert.Equal(true, h.Property(eCM93Geo3DViewProperties.eImageOverlayOn));
			}
		}

		[Fact]
		public void NextThemeRecoloursTheSceneAndTheStatusBarAndDimForbidsPhotoOverlay()
		{
			using (Host h = new Host())
			{
				object day = h.Property(eCM93Geo3DViewProperties.eSceneColor);
				Control bar = (Control)Host.Field(h.Pane, "_InfoBar");
				h.Key("btnPhotoOverlay").PerformClick();
				h.Press(Keys.F5);
				Assert.NotEqual(day, h.Property(eCM93Geo3DViewProperties.eSceneColor));
				// The scene and light colours are stored as ARGB ints, so the palette colours are
				// compared through ToArgb.
				Assert.Equal(Palette.GetColor(205).ToArgb(), h.Property(eCM93Geo3DViewProperties.eSceneColor));
				Assert.Equal(Palette.GetColor(206).ToArgb(), h.Property(eCM93Geo3DViewProperties.eLightColor));
				Assert.Equal(ThemeManager.Current.GetColor("StatusBarBackColor"), bar.BackColor);
				Assert.True(h.Canvas.PhotoOverlay);

				h.Press(Keys.F5);
				// The second F5 reaches the Dim theme, which turns the overlay off while its key
				// stays Selected; the third press leaves Dim and the key shows Unselected.
				Assert.Equal("Dim", ThemeManager.Current.Name);
				Assert.False(h.Canvas.PhotoOverlay);
				Assert.Equal(ButtonState.Selected, h.Key("btnPhotoOverlay").State);
				h.Press(Keys.F5);
				Assert.Equal(ButtonState.Unselected, h.Key("btnPhotoOverlay").State);
			}
		}

		[Fact]
		public void InChartEditTheArrowsMoveTheCameraBySubmodeAndEnterSwitchesIt()
		{
			using (Host h = new Host())
			{
				// F6 switches to ChartEdit, where the info panel names the submode.
				h.Press(Keys.F6);
				Assert.Equal("ShiftCamera", h.Pane.pnlInfo.Text);
				GlobePoint c = h.Canvas.Center;
				h.Press(Keys.Up);
				Assert.False(c.Equals(h.Canvas.Center, 9));

				h.Press(Keys.Enter);
				Assert.Equal("RotateCamera", h.Pane.pnlInfo.Text);
				h.Press(Keys.Up, Keys.Right);
				// In RotateCamera, Up tilts from 45 to 47 and Right turns from 0 to 2, two degrees
				// a press.
				Assert.Equal(new double[] { 47, 2 }, new double[] { h.Canvas.SightAngle.InDeg, h.Canvas.Azimuth.InDeg });

				// Back in NavSuite the info text is empty, and Up no longer changes the tilt.
				h.Press(Keys.F6, Keys.Up);
				Assert.Equal("", h.Pane.pnlInfo.Text);
				Assert.Equal(47, h.Canvas.SightAngle.InDeg);
			}
		}

		[Fact]
		public void WithPhantomLoranThePositionShowsTheGriAndTwoTds()
		{
			string text = (string)Host.WithSetting("NavigationPhantomLoran", "true", LoranPosition);
			double tda, tdb;
			// The expected TDs come from the same call, so the test checks the layout: the
			// position line, then GRI 9960, two TDs each with five whole digits and one decimal,
			// then TD.
			PhantomLoranCalc.TDs(0, -36.84 * Math.PI / 180, 174.77 * Math.PI / 180, out tda, out tdb, "WX", true);
			Assert.Equal(string.Format("Boat: 36°50.400'S 174°46.200'E\r\n9960  {0:00000.0}  {1:00000.0}  TD", tda, tdb), text);
		}

		private static void LoranPosition()
		{
			using (Host h = new Host())
			{
				h.Update();
				Host.Result(h.Pane.pnlPosition.Text);
			}
		}

		[Fact]
		public void TheChangedViewComesBackAndAWaiting2DViewportWinsOnce()
		{
			// A fresh path that does not exist yet, so the first host starts from defaults, and
			// the second host must read the view that the first one left there.
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
			using (Host h = new Host(file))
			{
				h.Press(Keys.Add, Keys.Home);
			}
			using (Host h = new Host(file))
			{
				Assert.Equal(new double[] { 5000, 90 }, new double[] { h.View.CameraScale, h.View.CameraAngleDeg });
			}

			// With SyncToChart saved, the waiting 2D viewport wins over the saved view once and is
			// then cleared to null.
			File.AppendAllText(file, "SyncToChart=True\n");
			using (Host h = new Host(file))
			{
				Assert.Equal(new double[] { 25000, 30, -36.85 }, new double[] { h.View.CameraScale, h.View.CameraAzimuthDeg, Math.Round(h.View.CameraLatDeg, 9) });
				Assert.Null(SharedModuleManager.ChartHandler.LastViewportState);
			}
		}

		[Fact]
		public void SettingsPanelAndTestValuesShowTheCanvas()
		{
			using (Host h = new Host())
			{
				h.Press(Keys.F3);
				// F3's form is the newest entry of Application.OpenForms, and its first control is
				// the grid.
				PropertyGrid values = Grid(Application.OpenForms[Application.OpenForms.Count - 1]);
				Assert.Same(h.Canvas, values.SelectedObject);

				h.Press(Keys.F4);
				Form panel = Application.OpenForms[Application.OpenForms.Count - 1];
				TabControl tabs = (TabControl)panel.Controls[0];
				TabPage page = tabs.TabPages[tabs.TabPages.Count - 1];
				PropertyGrid settings = (PropertyGrid)page.Controls[0];
				Assert.Same(h.Canvas, settings.SelectedObject);
				// Counts the properties across all categories from the grid's root item; the panel
				// must show twelve.
				Assert.Equal(12, ShownProperties(settings));
				panel.Close();
				values.FindForm().Close();
			}
		}

		private static PropertyGrid Grid(Form f)
		{
			return (PropertyGrid)f.Controls[0];
		}

		private static int ShownProperties(PropertyGrid grid)
		{
			// Climbs from the selected item to the root, whose children are the categories.
			GridItem root = grid.SelectedGridItem;
			while (root.Parent != null)
				root = root.Parent;
			int n = 0;
			foreach (GridItem category in root.GridItems)
				n += category.GridItems.Count;
			return n;
		}

		[Fact]
		public void LosingFocusReturnsToTheBaseViewAndSavesAndClosingShutsDown()
		{
			// No using block: the host stays alive for the checks and is disposed near the end.
			Host h = new Host();
			h.Key("btnSettings").PerformClick();
			// Deactivating from the settings view must pop back to depth 1 and write the settings
			// file.
			h.Pane.DeactivatePane();
			Assert.Equal(1, h.Canvas.ViewHandler.Depth);
			Assert.NotNull(h.Key("btnShowBoat"));
			Assert.True(File.Exists(h.SettingsFile));

			MultiButton sync = h.Key("btnSync");
			sync.State = ButtonState.Selected;
			// Activating must reset the sync key to Unselected.
			h.Pane.ActivatePane();
			Assert.Equal(ButtonState.Unselected, sync.State);

			CMGeo3DViewControl view = h.View;
			h.Dispose();
			// After disposal the canvas's UpdateInterval is 0 and the 3D view is no longer
			// initialized.
			Assert.Equal(0, h.Canvas.UpdateInterval);
			Assert.False(view.IsInitialized);
		}

		[Fact]
		public void InstalledCamAngleAndPitchAndFullRotateHandlersTiltAndTurn()
		{
			using (Host h = new Host())
			{
				Chart3DCanvas c = h.Canvas;
				int w = c.Width, ht = c.Height;
				// A pushed handler takes the mouse ahead of the ones below it; one diagonal drag
				// must both tilt and turn.
				c.ViewHandler.Push("CamAngle", new CamAngleIH(c));
				h.Drag(MouseButtons.Left, w / 2, ht / 2, w / 2 + w / 10, ht / 2 + ht / 10);
				Assert.InRange(c.SightAngle.InDeg, 50, 52);
				Assert.InRange(c.Azimuth.InDeg, 11, 13);

				c.ViewHandler.Push("PitchAndRotate", new PitchAndFullRotateIH(c));
				h.Drag(MouseButtons.Left, w / 2, ht / 2, w / 2, ht / 2 - ht / 10);
				Assert.InRange(c.SightAngle.InDeg, 56, 58);
				// A vertical drag 200 px right of the centre must turn the view, not tilt it.
				h.Drag(MouseButtons.Left, w / 2 + 200, ht / 2, w / 2 + 200, ht / 2 + 20);
				Assert.InRange(c.Azimuth.InDeg, 6, 12);
				// Across the line straight below the focus point the turn stays small and keeps its way.
				System.Drawing.Point f = c.GetCanvasFocusPoint();
				double before = c.Azimuth.InDeg;
				h.Drag(MouseButtons.Left, f.X + 40, ht - 5, f.X - 40, ht - 5);
				// Adding 360 and taking % 360 puts the change in 0 to 360, so a turn across north
				// still counts as its size: before 10 and after 357 gives (10 - 357 + 360) % 360 =
				// 13.
				Assert.InRange((before - c.Azimuth.InDeg + 360) % 360, 12, 14);
			}
		}

		[Fact]
		public void LinesAndPolygonsGoToThe3DViewAsUserLines()
		{
			using (Host h = new Host())
			{
				CMap3DShapeMediator m = new CMap3DShapeMediator();
				m.Initialize(h.View);
				GlobePoint[] p = { Deg(-36, 174), Deg(-37, 174), Deg(-37, 175) };
				// In the view each shape's id has a 0 appended, so "line" becomes line0.
				m.Update("line", new GlobeLine(p[0], p[1]), h.Canvas.GetContext());
				m.Update("area", new Polygon(p), h.Canvas.GetContext());

				Assert.Equal(new double[] { -36, -37 }, Array.ConvertAll(h.View.Lines["line0"].Points, q => Math.Round(q.tCoords.dLat, 9)));
				CMColourPoint3D[] area = h.View.Lines["area0"].Points;
				// The three-corner polygon becomes six points, the two ends of each edge in turn:
				// (-36,174)-(-37,174), (-37,174)-(-37,175), (-37,175)-(-36,174).
				Assert.Equal(new double[] { 174, 174, 174, 175, 175, 174 }, Array.ConvertAll(area, q => Math.Round(q.tCoords.dLon, 9)));
				Assert.Equal(new double[] { -36, -37, -37, -37, -37, -36 }, Array.ConvertAll(area, q => Math.Round(q.tCoords.dLat, 9)));
				// The line colour is Black's ARGB value taken as a uint.
				Assert.Equal((uint)System.Drawing.Color.Black.ToArgb(), area[0].dwColour);
			}
		}

		[Fact]
		public void SetAzimuthWrapsOneTurnFromWholeDegrees()
		{
			using (Host h = new Host())
			{
				// From azimuth 0 the fraction is dropped after wrapping: -10.5 wraps to 349.5 and
				// gives 349, and 349 + 20.7 = 369.7 wraps to 9.7 and gives 9.
				h.Canvas.Rotate(Angle.Deg(-10.5));
				Assert.Equal(349, h.Canvas.Azimuth.InDeg);
				h.Canvas.Rotate(Angle.Deg(20.7));
				Assert.Equal(9, h.Canvas.Azimuth.InDeg);
			}
		}
	}
}
