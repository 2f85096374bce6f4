/*
 * Hosts a 3D chart engine view inside a Windows Forms canvas. The canvas keeps the camera state
 * (scale, centre, azimuth and sight angle) and sends it to the engine on each redraw. The
 * constructor loads that state from the 2D chart's last viewport when syncing is on and one is
 * waiting, and otherwise from the saved 3D settings. The engine interfaces exist only after the
 * window handle is created, so engine calls depend on GotHandle having run. Property setters write
 * through to the shared 3D settings object and update the controller's buttons, and turning on
 * ShowBoat or SyncToChart switches the other off. Redraw builds the scene, FinishRedraw presents
 * it, DrawLayers paints the vessel and interaction layers over it with GDI+, and a timer hides the
 * photo overlay while the user interacts.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using CMapSDKInterop.CMGeo3DView;

using Torrimex.Navsuite.Applications.AbstractChart.Info;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.UICanvas;
using Torrimex.Navsuite.SharedLocalModules;
using System.Reflection;
using Torrimex.Toolkit.SettingsPanel;

namespace Torrimex.Navsuite.Applications.Chart3D
{
    public partial class Chart3DCanvas : Canvas
    {
        /// <summary>
        /// Names of the two layers added in the constructor; GotHandle later places the boat symbol
        /// in the vessel layer.
        /// </summary>
        public const string VesselLayer = "Vessel";
        public const string InteractionLayer = "Interaction";

        /// <summary>
        /// Milliseconds. This is both the overlay timer interval and, converted to ticks in Redraw,
        /// the minimum gap between engine rebuilds while the photo overlay is on.
        /// </summary>
        public const int PhotoTimerInterval = 2000; 

        // Bounds of scale allowed in 3D canvas

        public const uint MaxZoomIn = 3000;
        /// <summary>
        /// LimitZoom keeps MapScale between MaxZoomIn and MaxZoomOut.
        /// </summary>
        public const uint MaxZoomOut = 3000000;

        public const int FromAft = 0;
        public const int FromForward = 180;
        public const int FromStarboard = -90;

        // for compatibility with old config files

        public const int FromPort = +90;

        // the 3D view interfaces are all strongly typed now, so we don't have to use
        // this silly hack anymore

        private ICMGeo3DView _Geo3DView = null;
        /// <summary>
        /// GotHandle casts the same engine object to get these two interfaces. All three fields
        /// stay null until the handle exists, which is what IsReady checks.
        /// </summary>
        private ICMGeo3DViewProperties _Properties = null;
        private ICMGeo3DViewProjection _Projection = null;

        private IShapeMediator _ShapeMed;

        /// <summary>
        /// Created in GotHandle and marked dirty on every UpdateCanvas so it is redrawn at the new
        /// vessel position.
        /// </summary>
        private VirtualShape _BoatSymbol;

        // internal state

        private uint _Scale = 10000;
        /// <summary>
        /// The Azimuth setter normalises the stored value with To360.
        /// </summary>
        private Angle _Azimuth;

        /// <summary>
        /// The ShowBoat setter always sets these two flags together. When _UseBoatOrientation is
        /// true, UpdateCanvas steers the azimuth from the course and Redraw skips FinishRedraw.
        /// </summary>
        private bool _KeepBoatCentered = false; // this is a view option
        private bool _UseBoatOrientation = false;

        /// <summary>
        /// Starting centre, used only until the constructor loads a centre from the viewport or the
        /// settings.
        /// </summary>
        private GlobePoint _Center = GlobePoint.WaitemataHarbour;

        /// <summary>
        /// Must be set through SetPositionInfoDisplay before UpdateCanvas or a mouse move runs,
        /// because both write into it without a null check.
        /// </summary>
        private IPositionInfo _PositionInfoDisplay;
        private String _ViewName;

        private bool _SyncToChart;

        // rendering control

        private long _LastBuild3D = 0;

        // these two changes should probably go in our local settings, but
        // since we don't know a lot about 3D chart at the moment...

        private bool _LandOn = true;
        /// <summary>
        /// Read by SetLand and SetWater when they push the render flags to the engine.
        /// </summary>
        private bool _WaterOn = true;

        /// <summary>
        /// The MouseMoveAction setter never lets this drop below 1.
        /// </summary>
        private int _MouseMoveAction = AppSettingsHelper.MouseMoveSkip3D;

        // state to enable huge map scale factors over a user interaction (mouse/zoom
        // factors)
        private Timer _PhotoOverlayTimer;
        /// <summary>
        /// True from UserInteracting until the timer tick; while it is true, Redraw rebuilds the
        /// engine scene on every call.
        /// </summary>
        private bool _UserInteracting = false;

        /// <summary>
        /// Makes the cleanup in Dispose run once; later calls go straight to base.Dispose.
        /// </summary>
        private bool _Disposed = false;

        // create a 3D chart canvas
        public Chart3DCanvas()
        {
            // Sets the size and wires MouseMove to the cursor-position handler.
            InitializeComponent();

            // The control paints everything itself during paint messages and skips the background
            // erase, so OnPaint alone fills the surface through the engine and the layers.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint, true);

            // optimize drawing - would be even better if we just redrew the bounding rect of changed or clipped items

            this.SetStyle(ControlStyles.ResizeRedraw, true);

            // The engine view must be bound to an HWND, so creating it waits until the handle
            // exists.
            this.HandleCreated += this.GotHandle;

            // initialise our local state ...

            EventMediatorFacade.Subscribe(this);

            _ViewName = "3D";

            // The layers must exist before GotHandle runs, because GotHandle adds the boat to
            // VesselLayer.
            Add(new Layer(VesselLayer));
            Add(new Layer(InteractionLayer));

            Chart3DSettings settings = SharedModuleManager.Chart3DHandler.Settings;

            _SyncToChart = settings.SyncToChart;

            ViewportState viewportState = SharedModuleManager.ChartHandler.LastViewportState;
            // Sync path: take the 2D chart's last viewport, clear it so it is used only once, and
            // store it as the 3D settings. The azimuth is rounded to whole degrees, so 359.6 is
            // saved as 360.
            if (_SyncToChart && viewportState != null)
            {
                _Scale = (uint) viewportState.Scale;
                _Center = viewportState.Center;
                _Azimuth = viewportState.Azimuth;

                SharedModuleManager.ChartHandler.LastViewportState = null;
                settings.MapScale = (int)_Scale;
                settings.Center = _Center;
                settings.Azimuth = Convert.ToInt32(_Azimuth.InDeg);
                SaveSettings();
            }
            else
            {
                // Otherwise take the saved 3D scale, centre and azimuth.
                _Scale = (uint) settings.MapScale;
                _Center = settings.Center;
                _Azimuth = Angle.Deg(settings.Azimuth);
            }

            // Boat-follow and boat-orientation both start from the single ShowBoat setting.
            _KeepBoatCentered = settings.ShowBoat;
            _UseBoatOrientation = settings.ShowBoat;

            // get user parameters

            this.ZoomFactor     = AppSettingsHelper.ZoomFactor;
            this.PanZoneSize    = AppSettingsHelper.PanZoneSize;
            this.PanRepeatInterval = AppSettingsHelper.PanRepeatInterval;
            this.PanFactor      = 2.0 * AppSettingsHelper.PanFactor;

            // initialise other limits of the 3D widget ...

            this._PhotoOverlayTimer = new Timer();
            // Not started here; only UserInteracting starts it.
            this._PhotoOverlayTimer.Interval = PhotoTimerInterval;
            this._PhotoOverlayTimer.Tick += new EventHandler(this.ReenablePhotoOverlay);

            // set chart redraw parameter from app config
            this.UpdateInterval = AppSettingsHelper.ChartRedrawParameter;
        }

        /// <summary>
        /// Reaches the controller through the hosting pane form. Setters that call it therefore
        /// need the canvas to sit in a Chart3DPaneForm whose Controller is a Chart3DController.
        /// </summary>
        private Chart3DController Controller()
        {
            return (Chart3DController)((Chart3DPaneForm)PaneBaseForm).Controller;
        }

        /// <summary>
        /// Persists the shared 3D settings object that the property setters write into.
        /// </summary>
        public void SaveSettings()
        {
            SharedModuleManager.Chart3DHandler.SaveLocalSettings();
        }

        #region Configuration Properties ...

        /// <summary>
        /// The setter truncates to a whole uint (8.9 becomes 8), redraws only when the value
        /// changed, and writes the value to settings without saving them.
        /// </summary>
        [Setting]
        [Obfuscation(Feature="renaming")]      
        public override double MapScale
        {
            get
            {
                return _Scale;
            }
            set
            {
                if (_Scale > 0)
                {
                    bool redraw = !(_Scale == value);

                    // Floor unlike round is clean in all cases: no doubt (e.g. 8.0001 and 8.99999)
                    _Scale = (uint)value;

                    if (redraw)
                        this.Redraw();

                    SharedModuleManager.Chart3DHandler.Settings.MapScale = (int)value;
                }
            }
        }

        /// <summary>
        /// Degrees that SetAzimuthFromCourse adds to the course; each change is saved at once.
        /// </summary>
        [Obfuscation(Feature = "renaming")]      
        [Setting]
        public int ShowBoatModePreference
        {
            get
            {
                return SharedModuleManager.Chart3DHandler.Settings.ShowBoatMode;
            }
            set
            {
                SharedModuleManager.Chart3DHandler.Settings.ShowBoatMode = value;
                SaveSettings();
            }
        }

        [Obfuscation(Feature = "renaming")]   
        [Setting]
        public int MouseMoveAction
        {
            get
            {
                return _MouseMoveAction;
            }
            set
            {
                // Any value below 1, including 0 or a negative value, is stored as 1.
                _MouseMoveAction = Math.Max(1, value);
            }
        }

        [Setting]
        [Obfuscation(Feature = "renaming")]       
        public string Position
        {
            // we don't use the GlobePointConverter as this is a read-only property
            get
            {
                // Read-only: the current centre as text.
                return _Center.ToString();
            }
        }

        [Obfuscation(Feature = "renaming")]      
        [Setting]
        public Angle SightAngle
        {
            // a) clipping of 10 degrees comes from a survey of the viewing experience
            // b) we don't use the AngleConverter as this is Int rather than Double

            get
            {
                // Read on every Build3DView call as the camera's sight angle.
                return Angle.Deg(SharedModuleManager.Chart3DHandler.Settings.CamAngle);
            }
            set
            {
                // Stored as whole degrees with a floor of 10: 5.4 becomes 10 and 45.6 becomes 46.
                SharedModuleManager.Chart3DHandler.Settings.CamAngle = Math.Max(10, Convert.ToInt32(value.InDeg));
                Controller().UpdateAngleButton();
            }
        }

        [Obfuscation(Feature = "renaming")]      
        [Setting]
        public bool PhotoOverlay
        {
            get
            {
                return SharedModuleManager.Chart3DHandler.Settings.PhotoOverlay;
            }
            set
            {
                // Only a real change does anything: it updates the button, the engine property and
                // the settings, saves, and redraws.
                if (PhotoOverlay != value)
                {
                    Controller().SetPhotoOverlayButton(value);
                    SetImageOverlay(value);
                    SaveSettings();

                    Redraw();
                }
            }
        }

        [Setting]
        [Obfuscation(Feature = "renaming")]      
        public bool SyncToChart
        {
            get
            {
                return _SyncToChart;
            }
            set
            {
                if (value != _SyncToChart)
                {
                    // Turning sync on clears both boat flags, and the ShowBoat setter clears sync,
                    // so the two modes are never on together.
                    Controller().SetSyncToChart(_SyncToChart = value);
                    if (value == true)
                    {
                        Controller().SetShowBoatButton(_KeepBoatCentered = _UseBoatOrientation = false);
                        SharedModuleManager.Chart3DHandler.Settings.ShowBoat = false;
                    }
                    SharedModuleManager.Chart3DHandler.Settings.SyncToChart = value;
                    SaveSettings();
                }
            }
        }

        [Obfuscation(Feature = "renaming")]      
        [Setting]
        public bool ShowBoat
        {
            get
            {
                return _KeepBoatCentered;
            }
            set
            {
                // Runs even when the value is unchanged, so the button and settings are always
                // rewritten and saved.
                Controller().SetShowBoatButton(_KeepBoatCentered = _UseBoatOrientation = value);
                if (value == true)
                {
                    Controller().SetSyncToChart(_SyncToChart = false);
                    SharedModuleManager.Chart3DHandler.Settings.SyncToChart = false;
                }
                SharedModuleManager.Chart3DHandler.Settings.ShowBoat = value;
                SaveSettings();
            }
        }

        [Setting]
        [Obfuscation(Feature = "renaming")]      
        public double ScaleFactorLand
        {
            get
            {
                return SharedModuleManager.Chart3DHandler.Settings.ZScale;
            }
            set
            {
                // Negative values are ignored; zero is accepted.
                if (value < 0)
                    return;

                // Sets the engine property and ZScale in settings but does not save them.
                this.SetLandScaleFactor(value);
                Controller().UpdateVScaleButton();
            }
        }

        [Setting]
        [Obfuscation(Feature = "renaming")]      
        public double ScaleFactorWater
        {
            get
            {
                return SharedModuleManager.Chart3DHandler.Settings.ZScale;
            }
            set
            {
                if (value < 0)
                    return;

                this.SetWaterScaleFactor(value);
                Controller().UpdateVScaleButton();
            }
        }

        [Setting]
        [Obfuscation(Feature = "renaming")]      
        public override Angle Azimuth
        {
            get
            {
                return _Azimuth;
            }

            set
            {
                // Decides on a redraw by comparing degrees before normalisation; the settings
                // receive the value rounded to whole degrees.
                bool redraw = !(_Azimuth.InDeg == value.InDeg);

                _Azimuth = value;
                _Azimuth.To360();

                SharedModuleManager.Chart3DHandler.Settings.Azimuth = Convert.ToInt32(value.InDeg);
                Controller().UpdateAzimuthButton();

                if (redraw)
                    Redraw();
            }
        }

        [Setting]
        [Obfuscation(Feature = "renaming")]      
        public BathyModeEnum BathyMode
        {
            get
            {
                return SharedModuleManager.Chart3DHandler.Settings.Bathymetric;
            }
            set
            {
                // The engine is updated first, then the settings are written and saved.
                SetBathyMode(value);
                SharedModuleManager.Chart3DHandler.Settings.Bathymetric = value;
                SaveSettings();
            }
        }

        public void UpdatePalette(string themeName)
        {
            // Photo overlay is disallowed under the "Dim" theme; the scene and light colours are
            // re-read from the current palette.
            Controller().SetPhotoOverlayAllowed(themeName != "Dim");
            SetSceneColor();
            SetLightColor();
        }

        #endregion

        /// <summary>
        /// Timer tick: stops the timer so it fires once per burst, brings back the overlay if the
        /// setting is still on, and ends the interaction state.
        /// </summary>
        private void ReenablePhotoOverlay(object sender, EventArgs e)
        {
            lock (_PhotoOverlayTimer)
            {
                if (_PhotoOverlayTimer.Enabled)
                {
                    _PhotoOverlayTimer.Stop();
                }

                if (this.PhotoOverlay)
                    this.TempImageOverlay(true);

                _UserInteracting = false;
            }
        }

        /// <summary>
        /// The first call in a burst hides the overlay in the engine only, and each call restarts
        /// the timer. Calls at 0 s and 1.5 s therefore bring the overlay back at 3.5 s. The flag is
        /// set even when the overlay setting is off.
        /// </summary>
        public void UserInteracting()
        {
            lock (_PhotoOverlayTimer)
            {
                if (this.PhotoOverlay)
                {
                    if (!_UserInteracting)
                        this.TempImageOverlay(false);

                    _PhotoOverlayTimer.Stop();
                    _PhotoOverlayTimer.Start();
                }

                _UserInteracting = true;
            }
        }

        /// <summary>
        /// Changes only the engine property, not the settings, so PhotoOverlay still reports the
        /// user's choice.
        /// </summary>
        private void TempImageOverlay(bool val)
        {
            _Properties.SetProperty(eCM93Geo3DViewProperties.eImageOverlayOn, val);
        }

        public bool IsReady
        {
            get
            {
                return (_Geo3DView != null && _Properties != null && _Projection != null);
            }
        }

        private void GotHandle(object sender, EventArgs e)
        {
            // Removes itself so the engine view is created only once.
            this.HandleCreated -= this.GotHandle;

            // Gets the engine view bound to this window; the properties and projection interfaces
            // are casts of the same object.
            _Geo3DView = SharedModuleManager.Chart3DHandler.Get3DView(this.Handle);
            _Properties = (ICMGeo3DViewProperties) _Geo3DView;
            _Projection = (ICMGeo3DViewProjection) _Geo3DView;

            // new code - use Graphics API rather than external reference

            _ShapeMed = new CMap3DShapeMediator();
            // Boat3D draws through this mediator, so the mediator must be initialised with the
            // view before the boat is created.
            _ShapeMed.Initialize(_Geo3DView);

            _BoatSymbol = new Boat3D(_ShapeMed, "boat");
            GetLayer(VesselLayer).Add(_BoatSymbol);

            // Applies the saved bathymetry mode now that the properties interface exists.
            SetBathyMode(SharedModuleManager.Chart3DHandler.Settings.Bathymetric);
        }

        public string ViewName
        {
            get
            {
                return _ViewName;
            }
        }

        protected override void InitToolSets()
        {
            // One tool id per Chart3DColorEnum value, counting from 200; a three-value enum gives
            // 200, 201 and 202.
            int[] ids = new int[Enum.GetValues(typeof(Chart3DColorEnum)).Length];

            for(int i=0; i<ids.Length; ++i)
                ids[i] = 200 + i;

            _PenSet = new PenSet(ids);
            _BrushSet = new BrushSet(ids);

            SetPalette();
            // Set after SetPalette so the dash style is applied to the pen that SetPalette
            // configured.
            _PenSet[(int)Chart3DColorEnum.DepthLine].DashStyle = DashStyle.Dash;
        }

        /// <summary>
        /// Reporting the arrow keys as input keys lets them reach the key handlers instead of being
        /// used for focus navigation.
        /// </summary>
        protected override bool IsInputKey(Keys key)
        {
            switch (key)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    return true;
                default:
                    return base.IsInputKey(key);
            }
        }

        // compliance with ZoomContainer or something similar

        public override GlobePoint Center
        {
            get
            {
                return this._Center;
            }
            // Writes to settings but does not redraw.
            set
            {
                this._Center = value;
                SharedModuleManager.Chart3DHandler.Settings.Center  = value;
            }
        }

        public Point GetCanvasFocusPoint()
        {
            // Uses the engine projection to turn the centre into a pixel position.
            return GetContext().ToDev(_Center);
        }

        /// <summary>
        /// Ignores zoomCenter. A factor above 1 zooms in: scale 10000 with factor 2 becomes 5000.
        /// LimitZoom may shrink the factor or reject the zoom.
        /// </summary>
        public override void Zoom(double factor, Point zoomCenter)
        {
            if (this.LimitZoom(ref factor))
                return;

            // A user zoom breaks sync with the 2D chart.
            this.SyncToChart = false;
            
            this.MapScale /= factor;
            this.Redraw();
        }

        /// <summary>
        /// Picks a heading from the screen region, relative to the azimuth, and moves the centre
        /// MapScale/50 metres along a rhumb line. At scale 10000 that is 200 m; with azimuth 0 the
        /// N region gives heading -90.
        /// </summary>
        public override void Pan(CanvasArea area)
        {
            int deltaAngle;
            switch (area)
            {
                case CanvasArea.NW:
                    deltaAngle = -45;
                    break;
                case CanvasArea.W:
                    deltaAngle = 0;
                    break;
                case CanvasArea.SW:
                    deltaAngle = 45;
                    break;
                case CanvasArea.N:
                    deltaAngle = -90;
                    break;
                case CanvasArea.S:
                    deltaAngle = +90;
                    break;
                case CanvasArea.NE:
                    deltaAngle = -135;
                    break;
                case CanvasArea.E:
                    deltaAngle = +180;
                    break;
                case CanvasArea.SE:
                    deltaAngle = 135;
                    break;
                default:
                    // Any other area, such as the centre, does nothing.
                    return;
            }

            Angle panAngle = Angle.Deg(_Azimuth.InDeg + deltaAngle);
            IGlobeCalc calc = GlobeCalc.Instance(Curve.RhumbLine);

            // Dropping boat-follow first stops UpdateCanvas from snapping the centre back to the
            // vessel.
            this.SyncToChart = false;
            this.ShowBoat = false;

            this.UserInteracting();

            // Assigns the field directly, so the Center setter's settings write is skipped.
            _Center = calc.Travel(_Center, panAngle, Distance.Meters(this.MapScale/50.0));
            this.Redraw();
        }

        /// <summary>
        /// Returns true (reject) only when the scale already sits on a bound and the zoom pushes
        /// past it. Otherwise it clamps the target and rewrites factor. Scale 5000 with factor 2
        /// targets 2500, which is clamped to 3000, so factor becomes about 1.667. A second zoom-in
        /// from 3000 is rejected.
        /// </summary>
        public bool LimitZoom(ref double factor)
        {
            double mapscale = this.MapScale;
            double newMapScale = this.MapScale / factor;

            if ((mapscale == MaxZoomIn && newMapScale < MaxZoomIn) ||
                (mapscale == MaxZoomOut && newMapScale > MaxZoomOut))
            {
                return true;
            }

            if (newMapScale < MaxZoomIn)
                newMapScale = MaxZoomIn;
            else if (newMapScale > MaxZoomOut)
                newMapScale = MaxZoomOut;


            factor = this.MapScale / newMapScale;
            return false;
        }

        // Ideally we should bind to this through a VSM

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {            
            // This one message only presents the engine frame, swallows errors, and is not passed
            // on to base.
            if (m.Msg == 0x004E)
            {
                // manual redraw
                try
                {
                    if (_Geo3DView != null)
                        this.FinishRedraw();
                }
                catch (Exception)
                {
                }
            }
            else
                base.WndProc(ref m);
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // A paint both rebuilds and presents the engine view.
            this.Redraw();
            this.FinishRedraw();
        }

        public override void Redraw()
        {
            // Nothing is drawn before GotHandle has created the engine view.
            if (_Geo3DView == null)
                return;

            try
            {
                // Ticks are 100 ns, so the gap is 2000 × 10000 = 20,000,000 ticks. The engine
                // rebuilds when the overlay is off, the user is interacting, or more time than
                // that has passed; otherwise only the layers are drawn.
                Int64 tick = DateTime.Now.Ticks;

                // no need to update PhotoOverlay once we get an update
                // skip the 3D build call at Canvas redraw

                if (!SharedModuleManager.Chart3DHandler.Settings.PhotoOverlay || _UserInteracting || (tick - _LastBuild3D) > PhotoTimerInterval * TimeSpan.TicksPerMillisecond)
                {                    
                    // The camera state sent to the engine is scale, latitude, longitude, azimuth
                    // and sight angle, all in degrees apart from the scale.
                    _Geo3DView.Build3DView(_Scale,
                                _Center.LatAngle.InDeg,
                                _Center.LonAngle.InDeg,
                                _Azimuth.InDeg,
                                SightAngle.InDeg);
                    if (_UseBoatOrientation == false)
                    {
                        FinishRedraw(); // not for boat updates - we finish these in Update(...) after changing 3D view values (Azimuth, Position etc)
                    }
                    // Recorded only when a rebuild happened, so skipped redraws do not push the
                    // next rebuild back.
                    _LastBuild3D = tick;
                }

                //always draw the canvas, even if skipping the 3D engine buildup (fix for #1657)
                this.DrawLayers();
            }
            catch (Exception)
            {
            }
        }

        public void FinishRedraw()
        { 
            // Presenting is skipped while any pane dialog is open.
            if (PaneBaseControl.AnyDialogOpen)
                return;

            try
            {
                if (_Geo3DView != null)
                    _Geo3DView.Redraw3DView();
            }
            catch (Exception)
            {
            }
        }

        private void DrawLayers()
        {
            IGlobeContext g = GetContext();

            if (g != null)
            {
                // Builds a GDI+ surface on the window each time and disposes it after the layers
                // are drawn.
                using (Graphics gdiGraph = Graphics.FromHwnd(this.Handle))
                {
                    gdiGraph.SmoothingMode = SmoothingMode.AntiAlias;
                    g.Graphics = gdiGraph;
                    base.DrawLayers(g);
                }
            }
        }

        public override IGlobeContext GetContext()
        {
            // A new context is built on every call around the current engine view.
            return new Chart3D.GdiCMap3D(this, _Geo3DView, null);
        }

        /// <summary>
        /// Off sets the palette-on property and forces the palette off. Every other mode enables
        /// the normal palette, and the three named modes also force it on with their own texture.
        /// Any other value gets no forced texture.
        /// </summary>
        private void SetBathyMode(BathyModeEnum val)
        {
            if (val == BathyModeEnum.BathyOff)
            {
                // 161 BathyColour "On/Off" R/W 194 "0" "1" Colour display of bathymetry (1 = colour on)
                _Properties.SetProperty(eCM93Geo3DViewProperties.eSeaBedPaletteOn, 194);
                _Properties.SetProperty(eCM93Geo3DViewProperties.eSeaBedPaletteForce, "SeaBedPaletteOn;0");
                return;
            }

            // 160 BathyColour Palette R/W 194 "0" "1" Enable/Disable bathymetry textures on 3D Surface
            _Properties.SetProperty(eCM93Geo3DViewProperties.eSeaBedPaletteNormal, 194);

            switch (val)
            {
                case BathyModeEnum.BlackAndWhitePrint:
                    _Properties.SetProperty(eCM93Geo3DViewProperties.eSeaBedPaletteForce, "SeaBedPaletteOn;1");
                    _Properties.SetProperty(eCM93Geo3DViewProperties.eSeaBedPaletteForce, "SeaBedPaletteTexName;water_palette_normal.bmp");
                    break;
                case BathyModeEnum.Striped:
                    _Properties.SetProperty(eCM93Geo3DViewProperties.eSeaBedPaletteForce, "SeaBedPaletteOn;1");
                    _Properties.SetProperty(eCM93Geo3DViewProperties.eSeaBedPaletteForce, "SeaBedPaletteTexName;water_palette_striped2.bmp");
                    break;
                case BathyModeEnum.Realistic:
                    _Properties.SetProperty(eCM93Geo3DViewProperties.eSeaBedPaletteForce, "SeaBedPaletteOn;1");
                    _Properties.SetProperty(eCM93Geo3DViewProperties.eSeaBedPaletteForce, "SeaBedPaletteTexName;water_palette_normal2.bmp");
                    break;
            }
        }

        private void SetLandScaleFactor(double val)
        {
            // Sets the engine property and ZScale in settings without saving them.
            _Properties.SetProperty(eCM93Geo3DViewProperties.eLandScaleFactor, val);
            SharedModuleManager.Chart3DHandler.Settings.ZScale = val;
        }

        private void SetWaterScaleFactor(double val)
        {
            _Properties.SetProperty(eCM93Geo3DViewProperties.eWaterScaleFactor, val);
            SharedModuleManager.Chart3DHandler.Settings.ZScale = val;
        }

        /// <summary>
        /// Unlike TempImageOverlay, this also stores the choice in settings and clears the
        /// interaction state.
        /// </summary>
        private void SetImageOverlay(bool val)
        {
            _Properties.SetProperty(eCM93Geo3DViewProperties.eImageOverlayOn, val);
            SharedModuleManager.Chart3DHandler.Settings.PhotoOverlay = val;
            _UserInteracting = false;
        }


        private void SetLand()
        {
            _Properties.SetProperty(eCM93Geo3DViewProperties.eRenderLand, _LandOn);
        }

        private void SetWater()
        {
            _Properties.SetProperty(eCM93Geo3DViewProperties.eRenderWater, _WaterOn);
        }

        // These are triggered on theme change. If LightX (e.g. -500.0?) is needed
        // at the same time, we'll need an abstract facility to simulate a fresh canvas,
        // or find a 3D-specific way to make the properties implicitly sticky

        private void SetLightColor()
        {
            // The ARGB value of a fixed palette entry is passed to the engine as its light colour.
            int oleColor = Palette.GetColor(206).ToArgb(); // foreground, as in foreground light
            _Properties.SetProperty(eCM93Geo3DViewProperties.eLightColor, oleColor);
        }

        private void SetSceneColor()
        {
            int oleColor = Palette.GetColor(205).ToArgb(); // background
            _Properties.SetProperty(eCM93Geo3DViewProperties.eSceneColor, oleColor);
        }

        /// <summary>
        /// Dispose calls this. It zeroes the update interval, unsubscribes from events, and
        /// uninitialises the engine view while the view is still held.
        /// </summary>
        public void CleanUp()
        {
            UpdateInterval = 0;

            EventMediatorFacade.Unsubscribe(this);

            if (_Geo3DView != null)
            {
                // Disable the Mouse

                _Geo3DView.UnInitialize();
            }
        }

        protected override void UpdateCanvas()
        {
            // Pushes the vessel position to the info pane and marks the boat dirty. It then
            // recentres when following and the position differs from the centre under Equals with
            // argument 3, orients the view if needed, and redraws.
            GlobePoint vesselPosition = SharedModuleManager.VoyageHandler.Position;

            _PositionInfoDisplay.VesselPosition = vesselPosition;

            _BoatSymbol.SetDirty();

            if (ShowBoat && !vesselPosition.Equals(_Center, 3))
                _Center = vesselPosition;

            if (_UseBoatOrientation)
                SetAzimuthFromCourse(SharedModuleManager.VoyageHandler.Water.Course);
            
            Redraw();
        }

        /// <summary>
        /// Course plus preference, normalised by To360: course 350 with preference -25 gives an
        /// azimuth of 325.
        /// </summary>
        internal void SetAzimuthFromCourse(Angle course)
        {
            //Add the ShowBoatModePreference as a 'preference': for example check "25 degrees off course", preference "Course - 25" and the Azimuth will be course-25
            Angle newAzimuth = course + Angle.Deg(ShowBoatModePreference);
            newAzimuth.To360();
            Azimuth = newAzimuth;
        }

        public override string ToString()
        {
            return "3D";
        }

        private void Chart3DCanvas_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Turns the mouse pixel into a globe position for the info pane.
            _PositionInfoDisplay.CursorPosition = GetContext().ToGlobe(new Point(e.X, e.Y));
        }

        internal void SetPositionInfoDisplay(IPositionInfo pane)
        {
            _PositionInfoDisplay = pane;
        }

        /// <summary>
        /// The order matters: the timer is stopped and unhooked, CleanUp uninitialises the
        /// still-held view, each COM reference is released and nulled, and a collection is forced.
        /// Repeated calls only reach base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                _Disposed = true;

                // fixes NGIN60150
                this.Dock = DockStyle.None;

                if (_PhotoOverlayTimer != null)
                {
                    this._PhotoOverlayTimer.Stop();
                    this._PhotoOverlayTimer.Tick -= new EventHandler(this.ReenablePhotoOverlay);
                    this._PhotoOverlayTimer.Dispose();
                    _PhotoOverlayTimer = null;
                }

                CleanUp();			// Call to 3d features clean up methods

                if (_Geo3DView != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_Geo3DView);
                    _Geo3DView = null;
                }

                if (_Properties != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_Properties);
                    _Properties = null;
                }

                if (_Projection != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_Projection);
                    _Projection = null;
                }

                GC.Collect();
            }

            base.Dispose(disposing);
        }

        internal void CheckSyncToChartAllowed()
        {
            Controller().CheckSyncToChartAllowed();
        }

        protected override bool ShowFocusCues
        {
            get
            {
                return base.ShowFocusCues;
            }
        }

        /// <summary>
        /// Floors the value and wraps it once into range: -10.7 becomes -11 and then 349, and 365.2
        /// becomes 365 and then 5. It then drops sync and boat-follow and redraws.
        /// </summary>
        internal void SetAzimuth(double v)
        {
            double azimuth = Math.Floor(v);

            if (azimuth < 0.0)
                azimuth += 360.0;
            else if (azimuth >= 360.0)
                azimuth -= 360.0;

            this.Azimuth = new Angle(azimuth);
            this.SyncToChart = false;
            this.ShowBoat = false;
            this.Redraw();
        }

        /// <summary>
        /// Rotates relative to the current azimuth, then counts as interaction so the photo overlay
        /// is hidden.
        /// </summary>
        public override void Rotate(Angle deg)
        {
            SetAzimuth(Azimuth.InDeg + deg.InDeg);
            this.UserInteracting();
        }
    }
}
