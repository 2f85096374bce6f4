/*
 * Hosts the 3D chart application. Initialise registers with the settings manager and creates the
 * UI mediator and view table, and it must run before any pane is delivered. Availability depends
 * on online status and on chart data, with one attempt to resume the shared handlers. Each
 * delivered pane gets a new canvas, controller and control shape, and its canvas gets a view
 * handler that is stored by view name and subscribed to the event mediator. Detach and ShutDown
 * undo that wiring.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.Interfaces;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.SharedLocalModules;
using Torrimex.Toolkit.LanguageTranslation;

using Torrimex.Toolkit.SettingsPanel;
using Torrimex.Navsuite.ServerStatusTracking;
using Torrimex.Navsuite.OfflineHandling;

namespace Torrimex.Navsuite.Applications.Chart3D
{
	/// <summary>
	/// The Chart3D application.
	/// </summary>
	public sealed class Chart3DApp : ApplicationBase
	{
		private Chart3DUIMediator _UIMediator;
		/// <summary>
		/// Maps each canvas's ViewName to its Chart3DViewHandler. Attach adds entries, Detach
		/// removes them, and ShutDown sets the field to null.
		/// </summary>
		private IDictionary _Views;

		#region Cleanup/Initialise

		public override void Initialise()
		{
			SettingsManager.Instance.Register(this);

			_UIMediator = new Chart3DUIMediator(this);
			_Views = new Hashtable();
		}

		#endregion

		public Chart3DUIMediator UIMediator
		{
			get
			{
				return _UIMediator;
			}
		}

		public override AppUnavailableReason GetAppUnavailableReason(ChangePaneContentsEventArgs paneArgs)
		{
			if (!NodeStatusRegister.Instance.Online)
			{
				return AppUnavailableReason.OfflineMode;
			}

            // When chart data is unavailable, the chart, tides and 3D handlers are resumed once
            // and availability is read again. A resume that brings the chart handler back
            // therefore reports Available.
            if (!SharedModuleManager.ChartHandler.Available)
            {
                SharedModuleManager.ChartHandler.Resume();
                SharedModuleManager.TidesHandler.Resume();
                SharedModuleManager.Chart3DHandler.Resume();
            }
            
            if (!SharedModuleManager.ChartHandler.Available)
			{
				return AppUnavailableReason.ChartDataUnavailable;
			}

			return AppUnavailableReason.Available;
		}

		// Implements Abstract Base Class Methods

		protected override PaneBaseControl DeliverPaneChild(ChangePaneContentsEventArgs paneArgs)
		{
			// The canvas is attached first, so its view handler exists before the pane, controller
			// and control shape are wired to it.
			Chart3DCanvas canvas = new Chart3DCanvas();
			Attach(canvas);

			Chart3DPaneForm pane = new Chart3DPaneForm(this);
			pane.Controller = new Chart3DController(pane, this);
			pane.Canvas = canvas;
			canvas.SetPositionInfoDisplay(pane);
			canvas.ControlShape = new Chart3DCanvasControl(pane, canvas);

			SettingsManager.Instance.Register(canvas);

			// The pane starts with view "V301" as the base of its UI stack.
			_UIMediator.PushBase(pane, "V301");

			return pane;
		}

		private void Attach(Chart3DCanvas canvas)
		{
			Chart3DViewHandler viewHandler = new Chart3DViewHandler(canvas);
			viewHandler.UIMediator = _UIMediator;
			// A second canvas with the same ViewName overwrites the stored handler.
			_Views[canvas.ViewName] = viewHandler;

			EventMediatorFacade.Subscribe(viewHandler, true);
		}

		public void Detach(Chart3DCanvas canvas)
		{
			// The handler is looked up and removed by ViewName, then unsubscribed before it is
			// disposed.
			Chart3DViewHandler viewHandler = (Chart3DViewHandler)_Views[canvas.ViewName];
			_Views.Remove(canvas.ViewName);

			EventMediatorFacade.Unsubscribe(viewHandler);
			viewHandler.Dispose();
		}

		public void ShutDown()
		{
			// The canvases are copied into a separate list first. Detach removes entries from
			// _Views, and changing a Hashtable while enumerating its Values throws
			// InvalidOperationException.
			ArrayList canvases = new ArrayList();

			foreach (Chart3DViewHandler viewHandler in _Views.Values)
			{
			  canvases.Add(viewHandler.Canvas);
			}

			foreach (Chart3DCanvas canvas in canvases)
			{
			  Detach(canvas);
			}

			_Views = null;

			SettingsManager.Instance.Unregister(this);
		}
	}
}
