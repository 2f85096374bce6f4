/*
 * Hosts the 3D chart canvas in a pane, with a status bar above it that shows the vessel position
 * and a mode hint. Once the base pane declines a key, keyboard input becomes zoom, pan and tilt
 * calls on the canvas. Activation, focus and theme changes are passed on to the canvas and the
 * application menu. Most members use the canvas, so the Canvas setter must run before resize,
 * focus, theme or key handling.
 */
using System;
using Torrimex.Navsuite.Applications.AbstractChart.Info;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.Common.UnitConversion;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.UICanvas;
using Torrimex.Navsuite.SetupProperties;
using Torrimex.Toolkit.LanguageTranslation;
using Torrimex.Toolkit.SettingsPanel;
using Torrimex.Navsuite.EventMediator;

using System.Drawing;
using System.Windows.Forms;

using Torrimex.Navsuite.SharedLocalModules;

namespace Torrimex.Navsuite.Applications.Chart3D
{
	public sealed class Chart3DPaneForm : PaneBaseControl, IPositionInfo
	{
		Chart3DApp  	_Chart3DApp;
		Chart3DCanvas	_3DCanvas;
	
		String BoatLabel = "Boat";
	
		// Initialisation etc...
		InfoStatusBar			_InfoBar;
		public StatusBarPanel	pnlPosition;
		public StatusBarPanel	pnlInfo;
		PropertiesForm			_PropertiesForm;
		
		
		private void InitializeComponent()
		{
			this._InfoBar = new Torrimex.Navsuite.Common.UI.InfoStatusBar();
			this.pnlPosition = new StatusBarPanel();
			this.pnlInfo = new StatusBarPanel();
			this.pnlPane.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pnlPosition)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlInfo)).BeginInit();
			this.SuspendLayout();
			// 
			// pnlPane
			// 
			this.pnlPane.Controls.Add(this._InfoBar);
			this.pnlPane.Size = new System.Drawing.Size(592, 624);
			this.pnlPane.Controls.SetChildIndex(this.pnlMenus, 0);
			this.pnlPane.Controls.SetChildIndex(this.pnlBorderRight, 0);
			this.pnlPane.Controls.SetChildIndex(this.pnlBorderTop, 0);
			this.pnlPane.Controls.SetChildIndex(this.pnlBorderBottom, 0);
			this.pnlPane.Controls.SetChildIndex(this.pnlBorderLeft, 0);
			this.pnlPane.Controls.SetChildIndex(this._InfoBar, 0);
			// 
			// pnlMenus
			// 
			this.pnlMenus.Location = new System.Drawing.Point(37, 80);
			this.pnlMenus.Size = new System.Drawing.Size(112, 528);
			// 
			// pnlBorderLeft
			// 
			this.pnlBorderLeft.Size = new System.Drawing.Size(4, 616);
			// 
			// pnlBorderRight
			// 
			this.pnlBorderRight.Location = new System.Drawing.Point(588, 0);
			this.pnlBorderRight.Size = new System.Drawing.Size(4, 624);
			// 
			// pnlBorderTop
			// 
			this.pnlBorderTop.Size = new System.Drawing.Size(588, 4);
			// 
			// pnlBorderBottom
			// 
			this.pnlBorderBottom.Location = new System.Drawing.Point(0, 620);
			this.pnlBorderBottom.Size = new System.Drawing.Size(588, 4);
			// 
			// _InfoBar
			// 
			this._InfoBar.BorderColor = System.Drawing.Color.White;
			this._InfoBar.Dock = System.Windows.Forms.DockStyle.Top;
			this._InfoBar.Font = new System.Drawing.Font("NewsGoth BT", 10F, System.Drawing.FontStyle.Bold);
			this._InfoBar.LineAlignment = System.Drawing.StringAlignment.Near;
			this._InfoBar.Location = new System.Drawing.Point(4, 4);
			this._InfoBar.Name = "_InfoBar";
			this._InfoBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						this.pnlPosition,
																						this.pnlInfo});
			this._InfoBar.ShowPanels = true;
			this._InfoBar.Size = new System.Drawing.Size(584, 26);
			this._InfoBar.SizingGrip = false;
			this._InfoBar.StringAlignment = System.Drawing.StringAlignment.Near;
			this._InfoBar.StringFormatFlags = System.Drawing.StringFormatFlags.NoWrap;
			this._InfoBar.StringTrimming = System.Drawing.StringTrimming.EllipsisCharacter;
			this._InfoBar.TabIndex = 11;
			// 
			// pnlPosition
			// 
			this.pnlPosition.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.None;
			this.pnlPosition.Name = "pnlPosition";
			this.pnlPosition.Width = 280;
			// 
			// pnlInfo
			// 
			this.pnlInfo.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.pnlInfo.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.None;
			this.pnlInfo.Name = "pnlInfo";
			this.pnlInfo.Width = 304;
			// 
			// Chart3DPaneForm
			// 
			this.Name = "Chart3DPaneForm";
			this._HelpProvider.SetShowHelp(this, false);
			this.Size = new System.Drawing.Size(592, 624);
			this.pnlPane.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pnlPosition)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlInfo)).EndInit();
			this.ResumeLayout(false);

		}


		public Chart3DPaneForm(Chart3DApp chart3DApp)
		{
			InitializeComponent();
			_Chart3DApp = chart3DApp;
			_PropertiesForm = new PropertiesForm(this);
			// Dispose unsubscribes the pane from the mediator only while a properties form still
			// exists.
			EventMediatorFacade.Subscribe(this, true);
		}
		
		bool _Disposed=false;
		
		protected override void Dispose(bool disposing)
		{
			// The flag makes repeated Dispose calls act only once; on that first call with
			// disposing true, the canvas is also detached from the app.
			if (!_Disposed) {
				if (disposing) {
					if (_PropertiesForm != null) {
						_PropertiesForm.Close();
						_PropertiesForm = null;

						EventMediatorFacade.Unsubscribe(this);
					}
					_Chart3DApp.Detach(Canvas);
				}
				_Disposed = true;
			}

			base.Dispose (disposing);
		}

		public override bool CacheThisPane
		{
			get { return false; }
		}

		public override void AppUIModeChanged(UIMode newMode)
		{
			PaneFocusSetup();
		}

		protected override UIMode PaneMode
		{ 
			get { return UIMode.NavSuite; } 
		}
		
		protected override void SetFocusableControls()
		{
			if (HasOpenDialogs) {
				base.SetFocusableControls();
				return;
			}
			
			_PaneFocusManager.SetPolicy(new FocusPolicy1DVertical());
			
			PaneFocusSetup();
		}
		
		void PaneFocusSetup()
		{
			Chart3DCanvasControl canvasControl = (Chart3DCanvasControl) _3DCanvas.ControlShape;			
			// The pointer cursor is shown only when the canvas has no control shape.
			CursorManager.Instance.CursorShowing(canvasControl == null);
			
			// just clear previous focus and then assign it in the UIMode switches below
			_PaneFocusManager.SetFocus((IFocusable) null);
			
			// In ChartEdit the canvas control takes focus and the status bar shows its translated
			// submode; in any other mode the application menu takes focus and the hint is cleared.
			if (SharedModuleManager.UIModeHandler.Mode == UIMode.ChartEdit) {
				if (canvasControl != null) {
					_PaneFocusManager.SetFocusableControls(false, new object[] {canvasControl});
					_PaneFocusManager.SetFocus(canvasControl);
					SetInfo(LT.Get(canvasControl.Submode));
					CursorManager.Instance.CursorShowing(false);
				}
			}
			else {
				_PaneFocusManager.SetFocusableControls(true, new object[] {_ApplicationMenu});
				_ApplicationMenu.InitFocus();
				SetInfo(string.Empty);
			}
		}

		public void SetInfo(string s)
		{
			pnlInfo.Text = s;
		}

		#region IChartPane Members
		///----------------------------------------------------------------------
		///  Properties
		///----------------------------------------------------------------------

		public Chart3DCanvas Canvas 
		{
			get { return _3DCanvas; }
			set 
			{
				// Adds the canvas to the pane's controls and links it back to this pane; the UI
				// mediator's GetDialog reaches the form through that link.
				value.BackColor = Color.Black;
				pnlPane.Controls.Add(value);
				_3DCanvas = value;
				_3DCanvas.PaneBaseForm = this;
			}
		}
		
		#endregion
		public override void PaneHasResized()
		{
			if (_3DCanvas != null)
			{
				// The top border is 4 pixels and the info bar 26, so the canvas starts 30 pixels
				// down and loses the same amount of height.
				_3DCanvas.Location	= new Point(0, 30);
				_3DCanvas.Size		= new Size(Width, Height - 30);
				_3DCanvas.Invalidate();
			}
		}

		public override void ShowTestValuesInputform()
		{
			if(_PropertiesForm != null)
				_PropertiesForm.Close();

			_PropertiesForm = new PropertiesForm(_3DCanvas);
			_PropertiesForm.Show();
		}

		public override bool ZoomEvent(Keys keyCode)
		{
			if (!base.ZoomEvent(keyCode))
			{
				double zoomFactor = 1.0;
				
				switch (keyCode)
				{
					// Subtract zooms by the reciprocal of the canvas zoom factor, so a factor of 2
					// gives 0.5; other keys pass 1.0, and Zoom is still called about the centre.
					case Keys.Subtract	:	zoomFactor = 1.0 / Canvas.ZoomFactor; break;
					case Keys.Add		:	zoomFactor = Canvas.ZoomFactor; break;
				}

				Canvas.Zoom(zoomFactor, Canvas.GetCanvasCenter());
			}
			return true;
		}
		
		public override bool PanEvent(Keys keyCode) 
		{
			if (!base.PanEvent(keyCode)) 
			{
				switch (keyCode)
				{
					case Keys.Up	: Canvas.Pan(CanvasArea.N); break;
					case Keys.Down	: Canvas.Pan(CanvasArea.S); break;
					case Keys.Left	: Canvas.Pan(CanvasArea.W); break;
					case Keys.Right	: Canvas.Pan(CanvasArea.E); break;
				}
				// Redraw runs for any key the base left unhandled, even one that is not an arrow
				// key.
				Canvas.Redraw();
			}
			return true;
		}

		public override bool AppKey(Keys keyCode)
		{
			if (!base.AppKey(keyCode))
			{
				const double tiltStep = 5.0;
				double newAngle = 0.0;
				bool handled = true;
				
				switch (keyCode)
				{
					case Keys.Home		: Canvas.SightAngle = Angle.Deg(90); break;
					case Keys.End		: Canvas.SightAngle = Angle.Deg(10); break;
					// Page Up tilts up by 5 degrees to at most 90, and Page Down tilts down by 5
					// to no less than 3; from 7 degrees, Page Down gives 3, not 2.
					case Keys.Prior		: newAngle = Canvas.SightAngle.InDeg + tiltStep; 
										  if (newAngle > 90) newAngle = 90; 
					                      Canvas.SightAngle = Angle.Deg(newAngle);
										  break;
					case Keys.Next		: newAngle = Canvas.SightAngle.InDeg - tiltStep; 
										  if (newAngle < 3) newAngle = 3; 
										  Canvas.SightAngle = Angle.Deg(newAngle);
										  break;
					default				: handled=false; break;
				}
				// The method returns false only for keys the base declined that match none of the
				// four tilt keys.
				Canvas.Redraw();
				return handled;
			}
			return true;
		}

		public override void ShowBoat() 
		{
			if (BorderVisible)
				_3DCanvas.ShowBoat = true;
		}
		
		bool _Deactivated = false;
		public override void ActivatePane()
		{
			base.ActivatePane();
			_Deactivated = false;	
			_3DCanvas.CheckSyncToChartAllowed();
		}			
		
		public override void DeactivatePane()
		{
			// Repeated deactivations are ignored until ActivatePane clears the flag; with no
			// controller, the flag is still set, but the base call and the settings save are
			// skipped.
			if (_Deactivated)
				return;
			
			_Deactivated = true;
			
			if (Controller == null) {
				return;
			}

			// Tell the controller to fall back to the previous application
			((Chart3DController) Controller).Return(-1);
			
			base.DeactivatePane();
			SharedModuleManager.Chart3DHandler.SaveLocalSettings();
		}
		
		protected override void RefreshTheme()
		{
			base.RefreshTheme();

			// The palette is pushed only once the canvas reports that it is ready.
			if (_3DCanvas.IsReady)
				_3DCanvas.UpdatePalette(CurrentTheme.Name);
			
			this._InfoBar.ForeColor = _currentTheme.GetColor("StatusBarForeColor");
			this._InfoBar.BackColor = _currentTheme.GetColor("StatusBarBackColor");
			this._InfoBar.Font = _currentTheme.GetFont("StatusBarFont");
		}
		
		#region IPositionInfo Members

		public CoordinateSystemEnum CoordinateSystem
		{
			get { return CoordinateSystemEnum.WGS84; }
			set {}
		}

		IGlobeContext _GlobeContext;
		public IGlobeContext GlobeContext
		{
            set { _GlobeContext = value; }
		}

		public GlobePoint VesselPosition
		{
			set 
			{
				// With Phantom Loran on, the panel has two lines: first the position, then the GRI
				// and both time differences with one decimal place.
				if (GlobalProperties.Instance.NavigationPhantomLoran) {
					TDPair td = ToPhantomLoran(value);
					pnlPosition.Text = string.Format(NauticalFormatProvider.Instance,
						"{0}: {1:ns.Latitude} {2:ns.Longitude}\r\n{3}  " +
						"{4:00000.0}  {5:00000.0}  TD",
						LT.Get("Coord|" + BoatLabel),
						value.LatDeg, value.LonDeg, 
						PhantomLoranCalc.GRI(GlobalProperties.Instance.NavigationGRIIndex),  td.TDa, td.TDb);
				}
				else {
					pnlPosition.Text = string.Format(NauticalFormatProvider.Instance,
						"{0}: {1:ns.Latitude} {2:ns.Longitude}",
						LT.Get("Coord|" + BoatLabel),
						value.LatDeg, value.LonDeg);
				}
			}
		}
		
		private TDPair ToPhantomLoran(GlobePoint pos)
		{
			short gri = GlobalProperties.Instance.NavigationGRIIndex;
			string tds = GlobalProperties.Instance.NavigationTDs;
			double tda, tdb;
			PhantomLoranCalc.TDs(gri, pos.Lat, pos.Lon, out tda, out tdb, tds, true);
			return new TDPair(tda,tdb);
		}

		public GlobePoint CursorPosition
		{
			set
			{
			} 
		}

		public bool CursorVisible
		{
			set {}
		}

		GlobePoint _RefPos;
		public GlobePoint ReferencePosition
		{
			set 
			{
					_RefPos = value;
			} 
		}
		
		protected override bool ShowsMainMenu()
		{
			// The main menu shows only at view depth 1 and while the application menu has no
			// subpanel open.
			return Canvas.ViewHandler.Depth == 1
				&& !ApplicationMenu.HasSubpanel;
		}

		public override Canvas GetCanvas()
		{
			return _3DCanvas;
		}
		#endregion
		
	}
}
