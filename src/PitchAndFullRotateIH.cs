/*
 * Replaces the region map of Combined3DIH with a simpler one: a drag from the central rectangle
 * tilts the camera, and a drag from anywhere else turns the view around the focus point, with
 * Handle and cursor logic inherited unchanged.
 */
using System.Drawing;
using Torrimex.Navsuite.UICanvas;

namespace Torrimex.Navsuite.Applications.Chart3D
{
    /// <summary>
    /// Interaction handler that intercepts a specific subset of mouse interactions 
    /// and replaces them with field-of-view and rotate functionality
    /// </summary>
    public class PitchAndFullRotateIH : Combined3DIH
    {
        #region Members

        /// <summary>
        /// These are separate from the base class's private margins of the same names and are read
        /// only by the GetMode below.
        /// </summary>
        private double _VerticalMargin = 0.45;
        private double _HorizontalMargin = 0.35;

        #endregion

        #region Constructors

        public PitchAndFullRotateIH(Chart3DCanvas canvas)
            : base(canvas)
        { }

        #endregion

        #region Methods

        protected override ControlMode GetMode(Point p)
        {
            int x = p.X;
            int y = p.Y;
            int height = _Canvas.Height;
            int width = _Canvas.Width;
            int xmargin = (int)(width * _VerticalMargin);
            int xrmargin = width - xmargin;
            int ymargin = (int)(height * _HorizontalMargin);
            int yrmargin = height - ymargin;

            // Points on the bounds count as edge: on a 1000 by 600 canvas, CamAngle needs 450 < x
            // < 550 and 210 < y < 390.
            if ( x <= xmargin || x >= xrmargin || y <= ymargin || y >= yrmargin)
                return ControlMode.RotateAroundFocus;
            else
                return ControlMode.CamAngle;
        }

        #endregion
    }
}
