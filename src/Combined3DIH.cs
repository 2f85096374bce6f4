/*
 * Turns a left-button drag on the 3D chart canvas into camera actions chosen by where the button
 * went down. GetMode maps the press point to a screen region and its ControlMode, and that mode
 * stays fixed until release. The inherited move and up handlers call the overridden Handle with
 * each throttled pointer step. Handle applies every flag in the mode (turning around the focus
 * point, tilting, rotating, vertical exaggeration, zoom) and redraws once if anything changed.
 * SetCursor runs on every move, showing the cursor for the region under the pointer, or for the
 * press region during a drag.
 */
using System;
using Torrimex.Navsuite.UICanvas;
using Torrimex.Navsuite.Geo;
using System.Drawing;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Applications.Chart3D
{
    /// <summary>
    /// Interaction handler that handles a number of mouse interactions at once
    /// </summary>
    public class Combined3DIH : CamAngleIH
    {
        #region Members

        private ControlMode _Mode;
        /// <summary>
        /// Kept apart from _Point, which the base class moves forward after each handled step, so
        /// the cursor can keep showing the region where the drag began.
        /// </summary>
        private Point _MouseDownPoint;
        /// <summary>
        /// Fractions of the canvas width (_VerticalMargin) and height (_HorizontalMargin) that form
        /// the edge bands in GetMode.
        /// </summary>
        private double _VerticalMargin = 0.20;
        private double _HorizontalMargin = 0.20;

        #endregion

        #region Constructors

        public Combined3DIH(Chart3DCanvas canvas)
            : base(canvas)
        {}

        #endregion

        #region Methods

        public override bool MouseDown(object sender, MouseEventArgs ev, ref bool sticky)
        {
            sticky = CursorManager.Instance.MissingFeature(CursorFeature.Width);

            if (ev.Button == MouseButtons.Left)
            {
                // All three points start at the press position, so the first step's dx and dy are
                // measured from here.
                _MouseDownPoint = _Point = _LastPoint = new Point(ev.X, ev.Y);
                _Mode = GetMode(_Point);
                _Update = true;

                return true;
            }

            return false;
        }

        public override bool MouseUp(object sender, MouseEventArgs ev)
        {
            // The base handler runs Handle with the last point before the mode is cleared;
            // clearing _Mode first would run that final step with Unknown.
            bool retVal = base.MouseUp(sender, ev);
            
            _Mode = ControlMode.Unknown;
            return retVal;
        }

        public override bool MouseMove(object sender, MouseEventArgs ev)
        {
            // The cursor is updated on every move, dragging or not; the base call does work only
            // during a drag.
            SetCursor(new Point(ev.X, ev.Y));
            return base.MouseMove(sender, ev);
        }

        private void SetCursor(Point p)
        {
            if (_Mode != ControlMode.Unknown)
                p = _MouseDownPoint;

            Cursor cur;

            ControlMode m = GetMode(p);
            switch (m)
            {
                case ControlMode.VerticalExaggeration:
                    cur = CursorManager.Instance.VScaleCursor;
                    break;
                case ControlMode.MapScale:
                    cur = CursorManager.Instance.ScaleCursor;
                    break;
                case ControlMode.CamAngle:
                    cur = CursorManager.Instance.CamAngleCursor;
                    break;
                case ControlMode.RotateLower:
                    cur = CursorManager.Instance.RotateCursor;
                    break;
                case ControlMode.RotateUpper:
                    cur = CursorManager.Instance.RotateCursor2;
                    break;
                default:
                    // Combined modes such as CamAngle with RotateUpper or RotateLower land here
                    // and get the pitch-and-rotate cursor that matches their edge.
                    if ((m & ControlMode.RotateUpper) != 0)
                        cur = CursorManager.Instance.PitchAndRotateCursor2;
                    else
                        cur = CursorManager.Instance.PitchAndRotateCursor;
                    break;
                case ControlMode.Unknown:
                case ControlMode.RotateAroundFocus:
                    cur = CursorManager.Instance.ViewCursor;
                    break;
            }

            _Canvas.SetCursor(cur);
        }

        protected override void Handle(int x, int y)
        {
            int dx = x - _Point.X;
            int dy = y - _Point.Y;
            int height = _Canvas.Height;
            int width = _Canvas.Width;
            bool redraw = false;

            double a;
            Angle ang;

            // Each point's angle around the canvas focus point is measured from straight up with
            // screen y pointing down, so it grows clockwise; da is the previous point's angle
            // minus the current one.
            if ((_Mode & ControlMode.RotateAroundFocus) != 0)
            {
                Point p = _Canvas.GetCanvasFocusPoint();
                int cx = p.X;
                int cy = p.Y;

                double phi1 = Math.Atan2(_Point.X - cx, cy - _Point.Y);
                double phi2 = Math.Atan2(x - cx, cy - y);

                // The per-step turn is taken the short way round, so crossing straight below the
                // focus point gives no near-full-turn step; it is capped at 5 degrees in the
                // positive direction only, and changes of 0.5 degrees or less are ignored.
                double da = Math.Min(5, Math.IEEERemainder(phi1-phi2, 2*Math.PI)*180/Math.PI);

                if (Math.Abs(da) > 0.5)
                {
                    ang = Angle.Deg(da + _Canvas.Azimuth.InDeg);
                    ang.To360();

                    _Canvas.Azimuth = ang;

                    _Canvas.ShowBoat = _Canvas.SyncToChart = false;

                    redraw = true;
                }
            }

            if ((_Mode & ControlMode.CamAngle) != 0)
            {
                // Dragging up raises the sight angle: on a 600-pixel-high canvas, dy of -30 gives
                // +3 degrees, and the result is clamped to 10 through 90.
                a = -60.0 * dy / height;

                a += _Canvas.SightAngle.InDeg;
                if (a < 10) a = 10;
                else if (a > 90) a = 90;

                if (_Canvas.SightAngle.InDeg != a)
                {
                	_Canvas.SightAngle = Angle.Deg(a);
                    redraw = true;
                }
            }

            if ((_Mode & ControlMode.Rotate) != 0)
            {
                if (dx != 0)
                {
                    // A drag of half the canvas width is 60 degrees, so dx of 60 on a
                    // 1200-pixel-wide canvas gives 6 degrees; drags that start in the top band
                    // turn the other way.
                    a = 120.0 * dx / width;
                    if ((_Mode & ControlMode.RotateUpper) != 0)
                        a = -a;

                    _Canvas.ShowBoat = _Canvas.SyncToChart = false;

                    ang = Angle.Deg(a + _Canvas.Azimuth.InDeg);
                    ang.To360();
                    _Canvas.Azimuth = ang;
                    redraw = true;
                }
            }

            if ((_Mode & ControlMode.VerticalExaggeration) != 0)
            {
                // Along y
                if (dy != 0)
                {
                    // A drag up of a fifth of the canvas height raises exaggeration by 4, kept
                    // within 1 to 10, and land and water always get the same value.
                    a = -20.0 * dy / height;
                    double exaggeration = _Canvas.ScaleFactorLand;
                    exaggeration += a;
                    if (exaggeration < 1) exaggeration = 1;
                    else if (exaggeration > 10) exaggeration = 10;

                    if (_Canvas.ScaleFactorLand != exaggeration)
                    {
                        _Canvas.ScaleFactorLand = _Canvas.ScaleFactorWater = exaggeration;
                        redraw = true;
                    }
                }
            }

            if ((_Mode & ControlMode.MapScale) != 0)
            {
                // Only the sign of dy matters: upward drags use the reciprocal factor and any
                // other step uses the factor itself, applied around the canvas center once per
                // handled step.
                double factor = _Canvas.ZoomFactor;

                if (dy < 0)
                    factor = 1.0 / factor;

                _Canvas.Zoom(factor, _Canvas.GetCanvasCenter());

                // A zoom step does not go through the UserInteracting and Redraw calls below.
                redraw = false;
            }

            if (redraw)
            {
                _Canvas.UserInteracting();

                // Redraw
                Canvas.Redraw();
            }
        }

        /// <summary>
        /// With a 1000 by 500 canvas, the edge bands are x below 200 or above 800 and y below 100
        /// or above 400. The corners give RotateUpper or RotateLower, the left and right middles
        /// give VerticalExaggeration and MapScale, the top and bottom middles give CamAngle with
        /// RotateUpper or RotateLower, and the centre gives CamAngle alone.
        /// </summary>
        protected virtual ControlMode GetMode(Point p)
        {
            int x = p.X;
            int y = p.Y;
            int height = _Canvas.Height;
            int width = _Canvas.Width;
            int xmargin = (int)(width*_VerticalMargin);
            int xrmargin = width - xmargin;
            int ymargin = (int)(height*_HorizontalMargin);
            int yrmargin = height - ymargin;

            ControlMode mode = ControlMode.Unknown;

            if (x < xmargin)
            {
                if (y < ymargin)
                    mode = ControlMode.RotateUpper;
                else if (y > yrmargin)
                    mode = ControlMode.RotateLower;
                else
                    mode = ControlMode.VerticalExaggeration;
            }
            else if (x > xrmargin)
            {
                if (y < ymargin)
                    mode = ControlMode.RotateUpper;
                else if (y > yrmargin)
                    mode = ControlMode.RotateLower;
                else
                    mode = ControlMode.MapScale;
            }
            else if (y < ymargin)
            {
                mode = ControlMode.CamAngle | ControlMode.RotateUpper;
            }
            else if (y > yrmargin)
            {
                mode = ControlMode.CamAngle | ControlMode.RotateLower;
            }
            else
            {
                mode = ControlMode.CamAngle;
            }

            return mode;
        }

        #endregion
    }
}
