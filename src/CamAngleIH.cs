using System;
using Torrimex.Navsuite.UICanvas;
using Torrimex.Navsuite.Geo;
using System.Drawing;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Applications.Chart3D
{
	/// <summary>
	/// Drag handler that tilts the camera with vertical mouse movement and turns the azimuth with
	/// horizontal movement, applied relative to the point of the last handled move.
	/// </summary>
	public class CamAngleIH : InteractionHandler
	{
        #region Members

        protected Point _Point;
		protected Point _LastPoint;
		protected Chart3DCanvas _Canvas;
		protected bool _Update;
        private int _Step;
        protected int _Counter;

        /// <summary>
        /// Gets the type name.
        /// </summary>
        /// <value>The type name.</value>
        public string TypeName
        {
			get { return "CamAngleIH"; }
		}

        #endregion
        
        #region Constructors

        public CamAngleIH(Chart3DCanvas canvas)
		{
			_Canvas = canvas;
		}

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the step.
        /// </summary>
        /// <value>The step.</value>
        public int Step
		{
			get { return _Step; }
			set { _Step = value; }
		}

        #endregion

        #region Methods

        /// <summary>
        /// Mouses the enter.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="ev">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        /// <returns></returns>
        public override bool MouseEnter(object sender, EventArgs ev)
		{
			_Update = false;
			return false;
		}

        /// <summary>
        /// Mouses the leave.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="ev">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        /// <returns></returns>
        public override bool MouseLeave(object sender, EventArgs ev)
		{
            _Update = false;
			return false;
		}

        /// <summary>
        /// Mouses the move.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="ev">The <see cref="System.Windows.Forms.MouseEventArgs" /> instance containing the event data.</param>
        /// <returns></returns>
        public override bool MouseMove(object sender, MouseEventArgs ev)
		{
			if (_Update)
			{
                _LastPoint = new Point(ev.X, ev.Y);

                // Only every MouseMoveAction-th move event is handled; moves in between just
                // record _LastPoint, so the pending delta accumulates until the next handled move
                // or MouseUp.
                if (++_Counter >= _Canvas.MouseMoveAction)
                {
                    Handle(ev.X, ev.Y);
                    // Rebase the drag origin only after handling, so the next delta is measured
                    // from the last applied position and no movement is counted twice.
                    _Point = _LastPoint;
                    _Counter = 0;
                }
				return true;
			}
			return false;
		}

        /// <summary>
        /// Mouses the down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="ev">The <see cref="System.Windows.Forms.MouseEventArgs" /> instance containing the event data.</param>
        /// <param name="sticky">if set to <c>true</c> [sticky].</param>
        /// <returns></returns>
        public override bool MouseDown(object sender, MouseEventArgs ev, ref bool sticky)
		{
			// Sticky is set on every button press, whichever button it is, based only on the
			// cursor manager's feature check.
			sticky = CursorManager.Instance.MissingFeature(CursorFeature.Width);
			if (ev.Button == MouseButtons.Left)
			{
				_Point = _LastPoint = new Point(ev.X, ev.Y);
                _Update = true;
                return true;
            }
            return false;
		}

        /// <summary>
        /// Mouses the up.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="ev">The <see cref="System.Windows.Forms.MouseEventArgs" /> instance containing the event data.</param>
        /// <returns></returns>
        public override bool MouseUp(object sender, MouseEventArgs ev)
		{
			if (_Update)
			{
				// Apply the movement since the last handled move, which the MouseMoveAction
				// throttle may have left unapplied.
				Handle(_LastPoint.X, _LastPoint.Y);
                _Update = false;
                return true;
            }
            return false;
		}

        /// <summary>
        /// Handles the specified x.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        protected virtual void Handle(int x, int y)
        {
            int dx = x - _Point.X;
            int dy = y - _Point.Y;

            Size sz = _Canvas.ClientSize;
            // A drag across the full client height changes the sight angle by 60 degrees; e.g. dy
            // = 100 on a 600 pixel height adds 10 degrees.
            double a = 60.0 * dy / sz.Height;

            a += _Canvas.SightAngle.InDeg;
            // The sight angle is held in the range 3 to 90 degrees.
            if (a < 3) a = 3; // Setting cam angle equal to zero will result in functionality problem
            else if (a > 90) a = 90;

            _Canvas.SightAngle = Angle.Deg(a);

            // Along x
            double ya = 120.0 * dx / sz.Width;
            _Canvas.ShowBoat = false;

            // A drag across the full width turns the azimuth by 120 degrees; To360 normalises the
            // sum, e.g. 350 + 20 becomes 10.
            Angle ang = Angle.Deg(ya + _Canvas.Azimuth.InDeg);
            ang.To360();
            _Canvas.Azimuth = ang;

            // Redraw
            Canvas.Redraw();
        }

        #endregion
	}
}
