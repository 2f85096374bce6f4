using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.ServerStatusTracking;
using Torrimex.Navsuite.SharedLocalModules;
using Torrimex.Navsuite.Themes;
using Torrimex.Navsuite.UI;
using Torrimex.Navsuite.UICanvas;

namespace Torrimex.Navsuite.Applications.Common
{
	/// <summary>
	/// An application's pane: its panel with the soft-key menu and a border that shows while the
	/// pane is active, its controller, focus, theme and dialogs. The host hands it its keys.
	/// </summary>
	public abstract class PaneBaseControl : UserControl
	{
		protected Panel pnlPane = new Panel();
		protected Panel pnlMenus = new Panel();
		protected Panel pnlBorderLeft = Border(DockStyle.Left);
		protected Panel pnlBorderRight = Border(DockStyle.Right);
		protected Panel pnlBorderTop = Border(DockStyle.Top);
		protected Panel pnlBorderBottom = Border(DockStyle.Bottom);
		protected HelpProvider _HelpProvider = new HelpProvider();
		protected PaneFocusManager _PaneFocusManager = new PaneFocusManager();
		protected SoftKeyMenu _ApplicationMenu;
		protected Theme _currentTheme = ThemeManager.Current;
		private readonly Dictionary<string, NavDialog> _Dialogs = new Dictionary<string, NavDialog>();

		protected PaneBaseControl()
		{
			pnlPane.Dock = DockStyle.Fill;
			pnlPane.Controls.AddRange(new Control[] { pnlMenus, pnlBorderLeft, pnlBorderRight, pnlBorderTop, pnlBorderBottom });
			Controls.Add(pnlPane);
			BorderVisible = false;
		}

		private static Panel Border(DockStyle side)
		{
			Panel border = new Panel();
			border.Dock = side;
			return border;
		}

		public ControllerBase Controller { get; set; }

		public SoftKeyMenu ApplicationMenu
		{
			get { return _ApplicationMenu; }
			set
			{
				_ApplicationMenu = value;
				value.Dock = DockStyle.Fill;
				pnlMenus.Controls.Clear();
				pnlMenus.Controls.Add(value);
			}
		}

		/// <summary>The pane can be used while the node is online.</summary>
		public bool Available
		{
			get { return NodeStatusRegister.Instance.Online; }
		}

		/// <summary>The border shows while the pane is the active one.</summary>
		public bool BorderVisible
		{
			get { return pnlBorderTop.Visible; }
			set { pnlBorderLeft.Visible = pnlBorderRight.Visible = pnlBorderTop.Visible = pnlBorderBottom.Visible = value; }
		}

		public Theme CurrentTheme
		{
			get { return _currentTheme; }
		}

		public static bool AnyDialogOpen
		{
			get { return NavDialog.OpenCount > 0; }
		}

		public bool HasOpenDialogs
		{
			get { return OpenDialogs().Length > 0; }
		}

		private object[] OpenDialogs()
		{
			return new List<NavDialog>(_Dialogs.Values).FindAll(delegate(NavDialog d) { return d.Visible; }).ToArray();
		}

		/// <summary>The pane's dialog of that id, made on first use.</summary>
		public NavDialog GetNavDialog(string id)
		{
			if (!_Dialogs.ContainsKey(id))
				_Dialogs[id] = new NavDialog(id);
			return _Dialogs[id];
		}

		public abstract bool CacheThisPane { get; }
		protected abstract UIMode PaneMode { get; }
		public abstract void AppUIModeChanged(UIMode newMode);
		public abstract void PaneHasResized();
		public abstract void ShowTestValuesInputform();
		public abstract void ShowBoat();
		protected abstract bool ShowsMainMenu();
		public abstract Canvas GetCanvas();

		/// <summary>The open dialogs become the pane's focusable parts.</summary>
		protected virtual void SetFocusableControls()
		{
			_PaneFocusManager.SetFocusableControls(true, OpenDialogs());
			_PaneFocusManager.SetFocus(null);
		}

		protected virtual void RefreshTheme()
		{
			BorderColor(_currentTheme.GetColor("StatusBarForeColor"));
		}

		private void BorderColor(Color c)
		{
			pnlBorderLeft.BackColor = pnlBorderRight.BackColor = pnlBorderTop.BackColor = pnlBorderBottom.BackColor = c;
		}

		public virtual bool ZoomEvent(Keys keyCode)
		{
			return false;
		}

		public virtual bool PanEvent(Keys keyCode)
		{
			return false;
		}

		public virtual bool AppKey(Keys keyCode)
		{
			return false;
		}

		public virtual void ActivatePane()
		{
			BorderVisible = true;
			RefreshTheme();
			SetFocusableControls();
		}

		public virtual void DeactivatePane()
		{
			BorderVisible = false;
		}

		/// <summary>
		/// A key for the pane. Escape closes an open slider. While a part of the pane has the
		/// focus, the arrows and Enter (the tick key) go to it; otherwise + and - zoom, the
		/// arrows pan and the application takes the other keys.
		/// </summary>
		public bool ProcessKey(Keys key)
		{
			if (key == Keys.Escape)
				return _ApplicationMenu != null && _ApplicationMenu.CancelSlider();

			if (_PaneFocusManager.Focused != null)
			{
				switch (key)
				{
					case Keys.Enter: return _PaneFocusManager.Focused.HandleTickKey();
					case Keys.Up: return _PaneFocusManager.HandleFocusRequest(FocusRequest.Up);
					case Keys.Down: return _PaneFocusManager.HandleFocusRequest(FocusRequest.Down);
					case Keys.Left: return _PaneFocusManager.HandleFocusRequest(FocusRequest.Left);
					case Keys.Right: return _PaneFocusManager.HandleFocusRequest(FocusRequest.Right);
				}
			}

			switch (key)
			{
				case Keys.Add:
				case Keys.Subtract:
					return ZoomEvent(key);
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
					return PanEvent(key);
				default:
					return AppKey(key);
			}
		}

		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
			PaneHasResized();
		}

		[EventHandler(typeof(ThemeChangedEventArgs))]
		private void OnThemeChanged(Theme theme)
		{
			_currentTheme = theme;
			RefreshTheme();
		}

		[EventHandler(typeof(UIModeChangedEventArgs))]
		private void OnUIModeChanged(UIMode mode)
		{
			AppUIModeChanged(mode);
		}
	}
}
