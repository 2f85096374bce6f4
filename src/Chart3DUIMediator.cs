/*
 * Declares the 3D chart's views for the shared UI mediator: the main panel view carries an
 * interaction handler factory, while the settings view has none.
 */
using System.Windows.Forms;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.UICanvas;
using Torrimex.Navsuite.UICanvas.InteractionHandlers;
using Torrimex.Navsuite.SharedUI;

namespace Torrimex.Navsuite.Applications.Chart3D
{
	public class Chart3DUIMediator : Torrimex.Navsuite.SharedUI.AbstractUIMediator
	{
		Chart3DApp _App;

		public Chart3DUIMediator(Chart3DApp app)
		{
			_App = app;
			SetUp();
		}
		
		void SetUp()
		{
			Add(new ViewDef("V301", "MainPanel", new InteractionHandlerCreator(Create3DIH)));
			Add(new ViewDef("V302", "Settings"));
		}
		
		Torrimex.Navsuite.Common.UI.NavDialog GetDialog(IViewHandler vh, string id)
		{
			Chart3DCanvas canvas = (Chart3DCanvas) vh.Canvas;
			Chart3DPaneForm form = (Chart3DPaneForm) canvas.PaneBaseForm;
			return form.GetNavDialog(id);
		}

		/// <summary>
		/// Combines two-finger panning with the 3D tilt handler on the view's canvas, which must be
		/// a Chart3DCanvas.
		/// </summary>
		InteractionHandler Create3DIH(IViewHandler vh)
		{
			Chart3DCanvas canvas = (Chart3DCanvas) vh.Canvas;
		
			InteractionHandler tilt3DIH = new Combined3DIH(canvas);
			
			return this.CreateIH(
						 new PanIH()             // two finger drag pans
						 , tilt3DIH
				);
		}

		/// <summary>
		/// Finds the view handler through the pane's canvas, so form must be a Chart3DPaneForm
		/// whose canvas has been set.
		/// </summary>
		protected override IViewHandler ViewHandler(PaneBaseControl form)
		{
			return ((Chart3DPaneForm) form).Canvas.ViewHandler;
		}
		
	}
}
