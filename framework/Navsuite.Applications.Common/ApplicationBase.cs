using System;
using Torrimex.Navsuite.UI;

namespace Torrimex.Navsuite.Applications.Common
{
	public enum AppUnavailableReason
	{
		Available,
		OfflineMode,
		ChartDataUnavailable
	}

	/// <summary>
	/// A request for an application's pane.
	/// </summary>
	public class ChangePaneContentsEventArgs : EventArgs
	{
	}

	/// <summary>
	/// An application of the suite, which delivers its pane when it is available.
	/// </summary>
	public abstract class ApplicationBase
	{
		public abstract void Initialise();

		public virtual AppUnavailableReason GetAppUnavailableReason(ChangePaneContentsEventArgs paneArgs)
		{
			return AppUnavailableReason.Available;
		}

		protected abstract PaneBaseControl DeliverPaneChild(ChangePaneContentsEventArgs paneArgs);

		/// <summary>The pane, or null with the reason why the application is unavailable.</summary>
		public PaneBaseControl GetPane(ChangePaneContentsEventArgs paneArgs, out AppUnavailableReason reason)
		{
			reason = GetAppUnavailableReason(paneArgs);
			return reason == AppUnavailableReason.Available ? DeliverPaneChild(paneArgs) : null;
		}
	}

	/// <summary>
	/// The controller of a pane: its soft-key menu and the state of a slider in use.
	/// </summary>
	public abstract class ControllerBase
	{
		protected PaneBaseControl _pane;
		private bool _SliderActive;

		public abstract void SetUpApplicationMenu(MenuController menuController);

		protected virtual void StartSlider()
		{
			_SliderActive = true;
		}

		protected virtual void CancelSlider()
		{
			_SliderActive = false;
		}

		/// <summary>False for a slide that comes after the slider was cancelled.</summary>
		protected virtual bool SliderStillActive(ValueChangedEventArgs e)
		{
			return _SliderActive;
		}
	}
}
