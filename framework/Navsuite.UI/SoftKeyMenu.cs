/*
 * Keeps named panels of MultiButtons and shows one panel's buttons at a time. A single TrackBar
 * slider serves all the buttons and is bound to at most one of them through SliderButton. The
 * first panel added becomes both the first and the current panel. The _Quiet flag lets code set
 * the track bar's range and value without ValueChanged calling Slide, so only user moves reach the
 * button.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Torrimex.Navsuite.UI
{
	/// <summary>
	/// The soft keys of an application: panels of buttons, one shown at a time, and one slider.
	/// </summary>
	public class SoftKeyMenu : UserControl
	{
		private const int ButtonHeight = 64;

		private Dictionary<string, List<MultiButton>> _Panels = new Dictionary<string, List<MultiButton>>();
		private string _FirstPanel;
		private string _CurrentPanel;
		private TrackBar _Slider = new TrackBar();
		private bool _Quiet;

		internal MultiButton SliderButton;

		public SoftKeyMenu()
		{
			_Slider.Dock = DockStyle.Bottom;
			_Slider.Visible = false;
			// ValueChanged reads SliderButton without a null check, so the track bar's value may
			// change only between OpenSlider and CloseSlider, or under _Quiet.
			_Slider.ValueChanged += (s, e) => { if (!_Quiet) SliderButton.Slide(_Slider.Value); };
			// A mouse-up on the track bar ends the slide, and EndSlide then closes the slider.
			_Slider.MouseUp += (s, e) => { if (SliderButton != null) SliderButton.EndSlide(); };
			Controls.Add(_Slider);
		}

		public bool Available
		{
			get { return Enabled; }
			set { Enabled = value; }
		}

		/// <summary>
		/// True while the current panel is not the first one.
		/// </summary>
		public bool HasSubpanel
		{
			get { return _CurrentPanel != _FirstPanel; }
		}

		public void SetCurrentPanel(string panel)
		{
			_CurrentPanel = panel;
			foreach (KeyValuePair<string, List<MultiButton>> p in _Panels)
			{
				foreach (MultiButton b in p.Value)
				{
					b.Visible = p.Key == panel;
				}
			}
		}

		public MultiButton GetButton(string name)
		{
			return GetButton(_CurrentPanel, name);
		}

		public MultiButton GetButton(string panel, string name)
		{
			List<MultiButton> list;
			// An unknown panel or name gives null.
			return _Panels.TryGetValue(panel, out list) ? list.Find(b => b.Name == name) : null;
		}

		public void InitFocus()
		{
			// The current panel must have buttons in _Panels, or the lookup throws; when no button
			// is enabled, nothing gets focus.
			MultiButton first = _Panels[_CurrentPanel].Find(b => b.Enabled);
			if (first != null)
			{
				first.Focus();
			}
		}

		/// <summary>
		/// Cancels an open slider; false if none is open.
		/// </summary>
		public bool CancelSlider()
		{
			if (SliderButton == null)
			{
				return false;
			}
			SliderButton.CancelSlide();
			return true;
		}

		internal void Add(string panel, MultiButton button)
		{
			if (_FirstPanel == null)
			{
				_FirstPanel = _CurrentPanel = panel;
			}
			if (!_Panels.ContainsKey(panel))
			{
				_Panels[panel] = new List<MultiButton>();
			}
			button.Height = ButtonHeight;
			button.Dock = DockStyle.Top;
			// A button added to a panel other than the current one starts hidden.
			button.Visible = panel == _CurrentPanel;
			button.UpdateText();
			_Panels[panel].Add(button);
			Controls.Add(button);
			// Top docking goes by reverse order: each new button docks below the others.
			button.BringToFront();
		}

		internal void OpenSlider(MultiButton button)
		{
			SliderButton = button;
			_Quiet = true;
			// SetRange can clamp and so change Value, which would fire ValueChanged without the
			// quiet flag.
			_Slider.SetRange(button.Min, button.Max);
			_Quiet = false;
			ShowSliderValue(button.SliderValue);
			_Slider.Visible = true;
			button.UpdateText();
		}

		internal void ShowSliderValue(float value)
		{
			_Quiet = true;
			// The value is rounded, then clamped to the range: 12.6 with range 0..10 shows 10.
			_Slider.Value = Math.Max(_Slider.Minimum, Math.Min(_Slider.Maximum, (int)Math.Round(value)));
			_Quiet = false;
		}

		internal void CloseSlider()
		{
			MultiButton button = SliderButton;
			// SliderButton is cleared before UpdateText, so the button drops its value line.
			SliderButton = null;
			_Slider.Visible = false;
			button.UpdateText();
		}
	}
}
