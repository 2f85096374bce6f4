/*
 * Maps directional focus requests and the tick key onto a Chart3DCanvas, choosing between panning,
 * sight-angle changes and rotation by the current submode. A setting read at construction decides
 * whether submodes are used. With it on, the control starts in ShiftCamera, and the tick key flips
 * between ShiftCamera and RotateCamera and reports each change on the pane. With it off, the
 * submode stays Game. HandleFocusRequest hands each request to the helper for the current submode.
 */
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.UICanvas;
using Torrimex.Navsuite.SharedUI;
using Torrimex.Navsuite.Geo;
using Torrimex.Toolkit.LanguageTranslation;

namespace Torrimex.Navsuite.Applications.Chart3D
{
    public class Chart3DCanvasControl : CanvasControl
    {
        private Chart3DPaneForm _Pane;
        /// <summary>
        /// Game is kept only when submodes are off, since the constructor and HandleTickKey change
        /// this value only when _UseSubmodes is true.
        /// </summary>
        private Chart3DSubmode _Submode = Chart3DSubmode.Game;
        private bool _UseSubmodes = AppSettingsHelper.Chart3DSubmodes;

        public Chart3DCanvasControl( Chart3DPaneForm pane, Chart3DCanvas canvas )
            : base( canvas )
        {
            _Pane = pane;

            if ( _UseSubmodes )
            {
                _Submode = Chart3DSubmode.ShiftCamera;
            }
        }

        internal Chart3DSubmode Submode
        {
            get { return _Submode; }
        }

        /// <summary>
        /// Returns true whether submodes are used or not, so the key always counts as handled.
        /// </summary>
        public override bool HandleTickKey()
        {
            if ( _UseSubmodes )
            {
                if ( _Submode != Chart3DSubmode.RotateCamera )
                {
                    _Submode = Chart3DSubmode.RotateCamera;
                }
                else
                {
                    _Submode = Chart3DSubmode.ShiftCamera;
                }

                // The pane's info text shows the translated name of the submode just chosen.
                _Pane.SetInfo( LT.Get( _Submode ) );
            }

            return true;
        }

        /// <summary>
        /// Requests other than the four directions match no case in any helper, so they change
        /// nothing but are still reported as handled.
        /// </summary>
        public override bool HandleFocusRequest( FocusRequest req )
        {
            switch ( _Submode )
            {
                case Chart3DSubmode.ShiftCamera:
                    Pan( req );
                    break;
                case Chart3DSubmode.RotateCamera:
                    SightAngle( req );
                    break;
                case Chart3DSubmode.Game:
                    RotateMove( req );
                    break;
            }

            return true;
        }

        private void Pan( FocusRequest req )
        {
            Chart3DCanvas c = ( Chart3DCanvas )_Canvas;
            switch ( req )
            {
                case FocusRequest.Up :
                    c.Pan( CanvasArea.North );
                    break;
                case FocusRequest.Down:
                    c.Pan( CanvasArea.South );
                    break;
                case FocusRequest.Left :
                    c.Pan( CanvasArea.West );
                    break;
                case FocusRequest.Right :
                    c.Pan( CanvasArea.East );
                    break;
            }
        }

        /// <summary>
        /// Up and Down change the sight angle by one step of rot, and Left and Right turn the view
        /// by the same step; Up is applied only while the angle is under 85 degrees.
        /// </summary>
        private void SightAngle( FocusRequest req )
        {
            Angle rot = new Angle( 2 );
            Chart3DCanvas c = ( Chart3DCanvas )_Canvas;
            switch ( req )
            {
                case FocusRequest.Up :
                    if ( c.SightAngle.InDeg < 85 )
                    {
                        c.SightAngle += rot;
                    }
                    break;
                case FocusRequest.Down :
                    c.SightAngle -= rot;
                    break;
                case FocusRequest.Left:
                    c.Rotate( -rot );
                    break;
                case FocusRequest.Right :
                    c.Rotate( rot );
                    break;
            }
        }

        /// <summary>
        /// Game mode mixes the other two: Up and Down pan like ShiftCamera, and Left and Right
        /// rotate like RotateCamera.
        /// </summary>
        private void RotateMove( FocusRequest req )
        {
            Angle rot = new Angle( 2 );
            Chart3DCanvas c = ( Chart3DCanvas )_Canvas;
            switch ( req )
            {
                case FocusRequest.Up :
                    c.Pan( CanvasArea.North );
                    break;
                case FocusRequest.Down :
                    c.Pan( CanvasArea.South );
                    break;
                case FocusRequest.Left :
                    c.Rotate( -rot );
                    break;
                case FocusRequest.Right :
                    c.Rotate(  rot );
                    break;
            }
        }

        public override void Draw( IGlobeContext g )
        {

        }
    }
}
