/*
 * Connects the Chart3D pane's soft-key menu to its canvas. SetUpApplicationMenu fetches the menu
 * with a delegate list that is passed by position, then sets each button from canvas and shared
 * settings. The handlers write the user's choices back to the canvas and redraw. The sliders for
 * vertical exaggeration, camera angle and azimuth save the canvas value when they start, apply
 * values while sliding and restore the saved value on cancel. Public methods let other code
 * refresh button text and states when settings change elsewhere.
 */
using System;
using System.Collections;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.Common.UnitConversion;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Common.Interfaces;
using Torrimex.Navsuite.SharedLocalModules;
using Torrimex.Navsuite.UI;
using Torrimex.Navsuite.UICanvas;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.OfflineHandling;
using Torrimex.Toolkit.LanguageTranslation;
using Torrimex.Toolkit.SettingsPanel;

namespace Torrimex.Navsuite.Applications.Chart3D
{
	/// <summary>
	/// The Chart3D controller for Chart3D.
	/// </summary>
	public sealed class Chart3DController : ControllerBase
	{
		private Chart3DPaneForm _PaneLocal;
		private Chart3DApp _AppLocal;

		/// <summary>
		/// These hold the values saved when a slider starts, and the matching Cancel handler
		/// restores them.
		/// </summary>
		private double _CamAngle;
		private double _Azimuth;
		private double _VScaleFactor;

		// Constructor

		public Chart3DController(Chart3DPaneForm pane, Chart3DApp app)
		{
			_AppLocal = app;
			// The base-class field _pane and _PaneLocal both refer to the same pane.
			_pane = _PaneLocal = pane;
		}

		internal void CheckSyncToChartAllowed()
		{
			// Sync is allowed only when the chart handler has at least one canvas. When it is not
			// allowed, the canvas's SyncToChart is also forced off.
			bool allowed = SharedModuleManager.ChartHandler.CanvasCount > 0;

			MultiButton btn = _PaneLocal.ApplicationMenu.GetButton("MainPanel", "btnSync");
			if (btn != null)
			{
				btn.State = BtnState(allowed);
			}
			if (!allowed)
			{
				Canvas.SyncToChart = false;
			}
		}

		#region Menu

		public override void SetUpApplicationMenu(MenuController menuController)
		{
			// The menu must be assigned first, because every Init and GetButton call below reads
			// _PaneLocal.ApplicationMenu.
			_PaneLocal.ApplicationMenu = menuController.GetMenu(ApplicationMenu.Chart3D, GetApplicationMenuDelegates());

			UIMediator.DisplayTop(_PaneLocal);

			SoftKeyMenu menu = _PaneLocal.ApplicationMenu;

			menu.SetCurrentPanel("MainPanel");

			#region Init States

			// Show boat
			Init("MainPanel", "btnShowBoat", Canvas.ShowBoat);

			// Sync to chart
			Init("MainPanel", "btnSync", Canvas.SyncToChart);

			// Vertical exaggeration
			menu.GetButton("btnVerticalScale").AdditionalButtonText = VScaleText();

			// Cam. Angle
			menu.GetButton("btnAngle").AdditionalButtonText = CamAngleText();

			// Azimuth
			menu.GetButton("btnAzimuth").AdditionalButtonText = AzimuthText();

			// Photo overlay
			Init("MainPanel", "btnPhotoOverlay", Canvas.PhotoOverlay);

			// Vessel Mode
			string vesselMode = "3D:From Aft";
			// "3D:From Aft" stays when ShowBoatMode matches none of the starboard, port or forward
			// constants.
			switch (SharedModuleManager.Chart3DHandler.Settings.ShowBoatMode)
			{
				case Chart3DCanvas.FromStarboard:
					vesselMode = "3D:From Stbd";
					break;
				case Chart3DCanvas.FromPort:
					vesselMode = "3D:From Port";
					break;
				case Chart3DCanvas.FromForward:
					vesselMode = "3D:From Fwd";
					break;
			}

			// With the "-BM" feature, the vessel mode button lives on MainPanel. Otherwise it
			// lives on the Settings panel together with the bathymetry toggle.
			if (AppSettingsHelper.Feature("-BM"))
			{
				Init("MainPanel", "btnShowVesselMode", vesselMode);
			}
			else
			{
				Init("Settings", "btnShowVesselMode", vesselMode);

				// vesselMode is reused here to hold the bathymetry text. Only "3D:No Lines" shows
				// the toggle as On, so With_Lines and Smooth show Off.
				switch (SharedModuleManager.Chart3DHandler.Settings.Bathymetric)
				{
					case BathyModeEnum.With_Lines:
						vesselMode = "3D:With Lines";
						break;
					case BathyModeEnum.No_Lines:
						vesselMode = "3D:No Lines";
						break;
					case BathyModeEnum.Smooth:
						vesselMode = "3D:Smooth";
						break;
					case BathyModeEnum.Off:
					default:
						vesselMode = "3D:BathyOff";
						break;
				}

				Init("Settings", "btnBathy", (vesselMode == "3D:No Lines"));
			}

			#endregion

			_pane.ApplicationMenu.Available = _pane.Available;
		}

		private void GoSub(string appViewID)
		{
			UIMediator.Push(_PaneLocal, appViewID);
		}

		private void Return(object sender, MultiChangedEventArgs e)
		{
			Return(1);
		}

		private void Return()
		{
			Return(1);
		}

		public void Return(int i)
		{
			// Pops i views off this pane's UI stack. The parameterless overloads pop one.
			UIMediator.Pop(_PaneLocal, i);
		}

		private ArrayList GetApplicationMenuDelegates()
		{
			// fRelay wraps an empty handler and fills the positions of buttons that need no action
			// here. The order of the list must stay aligned with the menu's buttons.
			MultiChangedEventHandler fRelay = (new OfflineHandlingMultiChangedEventHandler(DummyDelegate0, true)).EventHandler;

			Delegate[] list =
               {
                   fRelay,
                   (new OfflineHandlingMultiChangedEventHandler(DoShowBoat, true)).EventHandler,
                   fRelay,
                   fRelay,
                   fRelay,
                   fRelay,

                   (new OfflineHandlingMultiChangedEventHandler(DoVScaleChanged, true)).EventHandler,
                   (new OfflineHandlingMultiClickedEventHandler(DoStartVScale, true)).EventHandler,
                   (new OfflineHandlingValueChangedEventHandler(DoVScaleSlide, true)).EventHandler,
                   (new OfflineHandlingValueChangedEventHandler(DoVScaleMouseUp, true)).EventHandler,
                   (new OfflineHandlingEventHandler(DoVScaleCancel, true)).EventHandler,

                   fRelay,

                   (new OfflineHandlingMultiChangedEventHandler(DoPhotoOverlay, true)).EventHandler,

                   (new OfflineHandlingMultiChangedEventHandler(DoSyncToChart, true)).EventHandler,

                   (new OfflineHandlingMultiChangedEventHandler(DoBottomButton, true)).EventHandler,
                   (new OfflineHandlingMultiChangedEventHandler(DoShowVesselMode, true)).EventHandler,
                   fRelay,
                   (new OfflineHandlingMultiChangedEventHandler(DoReturnFromSettings, true)).EventHandler,
                   (new OfflineHandlingMultiChangedEventHandler(DoBathy, true)).EventHandler,

                   (new OfflineHandlingMultiChangedEventHandler(DoCamAngleChanged, true)).EventHandler,
                   (new OfflineHandlingMultiClickedEventHandler(DoStartCamAngle, true)).EventHandler,
                   (new OfflineHandlingValueChangedEventHandler(DoCamAngleSlide, true)).EventHandler,
                   (new OfflineHandlingValueChangedEventHandler(DoCamAngleMouseUp, true)).EventHandler,
                   (new OfflineHandlingEventHandler(DoCamAngleCancel, true)).EventHandler,

                   (new OfflineHandlingMultiChangedEventHandler(DoAzimuthChanged, true)).EventHandler,
                   (new OfflineHandlingMultiClickedEventHandler(DoStartAzimuth, true)).EventHandler,
                   (new OfflineHandlingValueChangedEventHandler(DoAzimuthSlide, true)).EventHandler,
                   (new OfflineHandlingValueChangedEventHandler(DoAzimuthMouseUp, true)).EventHandler,
                   (new OfflineHandlingEventHandler(DoAzimuthCancel, true)).EventHandler,
               };

			return new ArrayList(list);
		}

		private void DummyDelegate0(object sender, MultiChangedEventArgs e)
		{
		}

		private void DoShowBoat(object sender, MultiChangedEventArgs e)
		{
			// The toggle is on only when the chosen child's DomainData is exactly "On".
			Canvas.ShowBoat = State(sender, e);

			// Centre the chart on the position
			Canvas.Center = SharedModuleManager.VoyageHandler.Position;

			Redraw();
		}

		public void SetShowBoatButton(bool val)
		{
			Init("MainPanel", "btnShowBoat", val);
		}

		public void SetPhotoOverlayButton(bool val)
		{
			Init("MainPanel", "btnPhotoOverlay", val);
		}

		#region Vertical Exaggeration

		private void DoStartVScale(object sender, EventArgs e)
		{
			StartSlider();

			// The water factor is saved. Cancel passes it back through SetVScale, which sets both
			// the land and the water factor.
			_VScaleFactor = Canvas.ScaleFactorWater;
			SetVScaleSliderValue();
		}

		private void DoVScaleChanged(object sender, MultiChangedEventArgs e)
		{
		}

		private void DoVScaleSlide(object sender, ValueChangedEventArgs e)
		{
			// Slide values are applied only while SliderStillActive accepts the event.
			if (SliderStillActive(e))
			{
				SetVScale(e.NewValue);

				SetVScaleSliderValue();
				Canvas.UserInteracting();
				Redraw();
			}
		}

		private void DoVScaleMouseUp(object sender, ValueChangedEventArgs e)
		{
		}

		private void DoVScaleCancel(object sender, EventArgs e)
		{
			CancelSlider();

			SetVScale(_VScaleFactor);
		}

		private void SetVScale(double v)
		{
			double vScale = Canvas.ScaleFactorLand;

			vScale = v;

			// The factor is clamped to 1 to 10 and applied to land and water alike. For example,
			// 0.5 becomes 1.0 and 12 becomes 10.0.
			if (vScale < 1.0)
			{
				vScale = 1.0;
			}
			else if (vScale > 10.0)
			{
				vScale = 10.0;
			}

			Canvas.ScaleFactorLand = Canvas.ScaleFactorWater = vScale;

			Redraw();
		}

		private string VScaleText()
		{
			// The value has one decimal, formatted with LT.NumberFmt. For example, 2.46 gives 2.5
			// with that format's decimal separator.
			return Canvas.ScaleFactorWater.ToString("0.0", LT.NumberFmt);
		}

		private void SetVScaleSliderValue()
		{
			MultiButton btn = _PaneLocal.ApplicationMenu.GetButton("MainPanel", "btnVerticalScale");
			if (btn != null)
			{
				btn.SliderValue = (float)Canvas.ScaleFactorWater;
			}
		}

		/// <summary>
		/// Called when the UOM for vertical scale changes
		/// </summary>
		public void UpdateVScaleButton()
		{
			MultiButton btn = _PaneLocal.ApplicationMenu.GetButton("MainPanel", "btnVerticalScale");
			if (btn != null)
			{
				btn.AdditionalButtonText = VScaleText();
			}

			Redraw();
		}

		#endregion

		#region Camera Angle

		private void DoStartCamAngle(object sender, EventArgs e)
		{
			StartSlider();

			// The camera angle is saved in degrees so that cancel can restore it.
			_CamAngle = Canvas.SightAngle.InDeg;
			SetCamAngleSliderValue();
		}

		private void DoCamAngleChanged(object sender, MultiChangedEventArgs e)
		{
		}

		private void DoCamAngleSlide(object sender, ValueChangedEventArgs e)
		{
			if (SliderStillActive(e))
			{
				SetCanvasCamAngle(e.NewValue);

				SetCamAngleSliderValue();
				Canvas.UserInteracting();
				Redraw();
			}
		}

		private void DoCamAngleMouseUp(object sender, ValueChangedEventArgs e)
		{
		}

		private void DoCamAngleCancel(object sender, EventArgs e)
		{
			CancelSlider();

			SetCanvasCamAngle(_CamAngle);
		}

		private void SetCanvasCamAngle(double v)
		{
			double camAngle = Canvas.SightAngle.InDeg;

			camAngle = v;

			// The angle is clamped to 10 to 90 degrees. For example, 5 becomes 10 and 95 becomes
			// 90.
			if (camAngle < 10.0)
			{
				camAngle = 10.0;
			}
			else if (camAngle > 90.0)
			{
				camAngle = 90.0;
			}

			Canvas.SightAngle = new Angle(camAngle);

			Redraw();
		}

		private string CamAngleText()
		{
			// The angle is shown in whole degrees. For example, 45.6 gives "46", formatted with
			// the current culture.
			return Canvas.SightAngle.InDeg.ToString("0");
		}

		private void SetCamAngleSliderValue()
		{
			MultiButton btn = _PaneLocal.ApplicationMenu.GetButton("MainPanel", "btnAngle");
			if (btn != null)
			{
				// Convert.ToInt32 rounds half to even, so 44.5 gives 44 and 45.5 gives 46.
				btn.SliderValue = Convert.ToInt32(Canvas.SightAngle.InDeg);
			}
		}

		/// <summary>
		/// Called when the value of SightAngle is updated on the canvas, and we need to update the button text.
		/// </summary>
		public void UpdateAngleButton()
		{
			MultiButton btn = _PaneLocal.ApplicationMenu.GetButton("MainPanel", "btnAngle");
			if (btn != null)
			{
				btn.AdditionalButtonText = CamAngleText();
			}

			Redraw();
		}

		#endregion

		#region Azimuth

		private void DoStartAzimuth(object sender, EventArgs e)
		{
			StartSlider();

			_Azimuth = Canvas.Azimuth.InDeg;
			SetAzimuthSliderValue();
		}

		private void DoAzimuthChanged(object sender, MultiChangedEventArgs e)
		{
		}

		private void DoAzimuthSlide(object sender, ValueChangedEventArgs e)
		{
			if (SliderStillActive(e))
			{
				// The slider value goes straight to SetAzimuth with no clamping here.
				Canvas.SetAzimuth(e.NewValue);

				SetAzimuthSliderValue();
				Canvas.UserInteracting();
				Redraw();
			}
		}

		private void DoAzimuthMouseUp(object sender, ValueChangedEventArgs e)
		{
		}

		private void DoAzimuthCancel(object sender, EventArgs e)
		{
			CancelSlider();

			Canvas.SetAzimuth(_Azimuth);
		}

		private string AzimuthText()
		{
			return Canvas.Azimuth.InDeg.ToString("0");
		}

		private void SetAzimuthSliderValue()
		{
			MultiButton btn = _PaneLocal.ApplicationMenu.GetButton("MainPanel", "btnAzimuth");
			if (btn != null)
			{
				btn.SliderValue = Convert.ToInt32(Canvas.Azimuth.InDeg);
			}
		}

		public void UpdateAzimuthButton()
		{
			// Unlike the vertical scale and angle updates, this update only sets the text and does
			// not redraw.
			MultiButton btn = _PaneLocal.ApplicationMenu.GetButton("MainPanel", "btnAzimuth");
			if (btn != null)
			{
				btn.AdditionalButtonText = AzimuthText();
			}
		}

		#endregion

		public void SetPhotoOverlayAllowed(bool allowed)
		{
			MultiButton btn = _PaneLocal.ApplicationMenu.GetButton("MainPanel", "btnPhotoOverlay");
			if (btn != null)
			{
				btn.State = BtnState(allowed);
			}

			// The canvas redraws only when disallowing the overlay actually turns it off.
			if (!allowed && Canvas.PhotoOverlay)
			{
				Canvas.PhotoOverlay = false;
				Redraw();
			}
		}

		private void DoPhotoOverlay(object sender, MultiChangedEventArgs e)
		{
			// The canvas setting and the button selection are both set from the same parsed value.
			bool val = Canvas.PhotoOverlay = State(sender, e);
			Init("MainPanel", "btnPhotoOverlay", val);

			Redraw();
		}

		private void DoSyncToChart(object sender, MultiChangedEventArgs e)
		{
			Canvas.SyncToChart = State(sender, e);
			// Azimuth, scale and centre are copied from the active chart canvas whether sync was
			// turned on or off. The redraw happens only when such a canvas exists.
			IMapCanvas chartCanvas = SharedModuleManager.ChartHandler.ActiveCanvas();
			if (chartCanvas != null)
			{
				Canvas.Azimuth = chartCanvas.Azimuth;
				Canvas.MapScale = chartCanvas.MapScale;
				Canvas.Center = chartCanvas.Center;
				Redraw();
			}
		}

		/// <summary>
		/// Called when the sync to chart setting is changed somewhere else
		/// </summary>
		public void SetSyncToChart(bool val)
		{
			Init("MainPanel", "btnSync", val);
			// When sync is on, the current scale (converted to an unsigned integer), centre and
			// azimuth are stored as the chart handler's last viewport. When it is off, that
			// viewport is cleared to null.
			SharedModuleManager.ChartHandler.LastViewportState = val ? new ViewportState(Convert.ToUInt32(Canvas.MapScale), Canvas.Center, Canvas.Azimuth) : null;
		}

		private void DoBottomButton(object sender, MultiChangedEventArgs e)
		{
			// The bottom button acts as the vessel mode button when the "-BM" feature is on.
			// Otherwise it opens the "V302" view.
			if (AppSettingsHelper.Feature("-BM"))
			{
				// Act as though user had hit the Vessel Mode button
				DoShowVesselMode(sender, e);
			}
			else
			{
				GoSub("V302");
			}
		}

		private void DoReturnFromSettings(object sender, MultiChangedEventArgs e)
		{
			Return();
		}

		private void DoShowVesselMode(object sender, MultiChangedEventArgs e)
		{
			// The chosen button child's DomainData selects the view side. Any text other than the
			// three listed maps to FromAft.
			string val = e.EventTemplate.DomainData;

			int p;
			switch (val)
			{
				case "3D:From Fwd":
					p = Chart3DCanvas.FromForward;
					break;
				case "3D:From Port":
					p = Chart3DCanvas.FromPort;
					break;
				case "3D:From Stbd":
					p = Chart3DCanvas.FromStarboard;
					break;
				default:
					p = Chart3DCanvas.FromAft;
                    break;
			}

			Canvas.ShowBoatModePreference = p;

			string panelName = AppSettingsHelper.Feature("-BM") ? "MainPanel" : "Settings";

			Init(panelName, "btnShowVesselMode", val);

			// While sync to chart is on, choosing a vessel mode also turns ShowBoat on.
			if (Canvas.SyncToChart)
			{
				Canvas.ShowBoat = true;
			}

			// After a mode change, the azimuth is reset from the current heading before the
			// redraw.
			Canvas.SetAzimuthFromCourse(SharedModuleManager.VoyageHandler.Heading);
			Redraw();
		}

		private void DoBathy(object sender, MultiChangedEventArgs e)
		{
			bool on = State(sender, e);
			// The toggle can only select No_Lines or Off. With_Lines and Smooth cannot be reached
			// from here.
			Canvas.BathyMode = on ? BathyModeEnum.No_Lines : BathyModeEnum.Off;
			Init("Settings", "btnBathy", on);

			Redraw();
		}

		private void DoReturnFromVesselDefaults(object sender, MultiChangedEventArgs e)
		{
			Return();
		}

		private void Redraw()
		{
			Canvas.Redraw();
		}

		private ButtonState BtnState(bool b)
		{
			// A false value maps to Selected and a true value maps to Unselected.
			if (b == false)
			{
				return ButtonState.Selected;
			}
			return ButtonState.Unselected;
		}

		private string YesNo(bool val)
		{
			return LT.Get(val ? "Yes" : "No");
		}

		private bool State(object sender, MultiChangedEventArgs e)
		{
			return e.EventTemplate.DomainData == "On";
		}

		private Enum State(object sender, MultiChangedEventArgs e, Type enumType)
		{
			// Enum.Parse throws ArgumentException when DomainData is not a name of enumType.
			return (Enum)Enum.Parse(enumType, e.EventTemplate.DomainData);
		}

		private void Init(string panelName, string buttonName, Enum setting)
		{
			Init(panelName, buttonName, setting.ToString());
		}

		private void Init(string panelName, string buttonName, bool setting)
		{
			MultiButton btn = _PaneLocal.ApplicationMenu.GetButton(panelName, buttonName);
			if (btn != null)
			{
				btn.AdditionalButtonText = LT.Get(setting ? "On" : "Off");
				// Child 0 stands for On and child 1 for Off.
				btn.CurrentSelectedChildIndex = setting ? 0 : 1;
			}
		}

		private void Init(string panelName, string buttonName, string setting)
		{
			MultiButton btn = _PaneLocal.ApplicationMenu.GetButton(panelName, buttonName);
			if (btn != null)
			{
				Init(btn, setting);
			}
		}

		private void Init(MultiButton btn, string setting)
		{
			int count = btn.GetChildren().Count;
			// Selects the first child whose DomainData equals the setting. When none matches, the
			// current selection is left unchanged.
			for (int i = 0; i < count; i++)
			{
				if (btn.GetChildAtIndex(i).DomainData == setting)
				{
                    btn.CurrentSelectedChildIndex = i;
					return;
				}
			}
		}

		private void NotImplemented(string buttonName)
		{
			MultiButton btn = _PaneLocal.ApplicationMenu.GetButton(buttonName);
			if (btn != null) btn.NotImplemented = true;
		}

		private void NotImplemented(string panelName, string buttonName)
		{
			MultiButton btn = _PaneLocal.ApplicationMenu.GetButton(panelName, buttonName);
			if (btn != null) btn.NotImplemented = true;
		}

		#endregion

		#region Private Properties

		private Chart3DCanvas Canvas
		{
			get
			{
				// The canvas is read from the pane on each access, so it follows whatever canvas
				// the pane currently holds.
				return _PaneLocal.Canvas;
			}
		}

		private Chart3DUIMediator UIMediator
		{
			get
			{
				return _AppLocal.UIMediator;
			}
		}

		private Chart3DViewHandler ViewHandler
		{
			get
			{
				// The cast throws InvalidCastException if the canvas's view handler is not a
				// Chart3DViewHandler.
				return (Chart3DViewHandler)Canvas.ViewHandler;
			}
		}

		private InteractionHandler InteractionHandler
		{
			get
			{
				return ViewHandler.CurrentInteractionHandler;
			}
		}

		private Layer TopLayer
		{
			get
			{
				return Canvas.TopLayer;
			}
		}

		#endregion
	}
}
