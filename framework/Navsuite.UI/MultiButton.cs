/*
 * Makes a soft-key button whose click depends on its data. With Max above Min it opens its menu's
 * single slider, with children it steps to the next child, and otherwise it reports its own name.
 * Every state change goes through UpdateText, which recomputes Enabled and the caption lines.
 * While the slider is bound to this button, SoftKeyMenu calls Slide on each user move and EndSlide
 * on mouse-up, and its CancelSlider calls CancelSlide.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using Torrimex.Toolkit.LanguageTranslation;

namespace Torrimex.Navsuite.UI
{
	/// <summary>
	/// A soft key: a toggle through its children, a plain button, or a slider (range Min..Max).
	/// </summary>
	public class MultiButton : Button
	{
		private SoftKeyMenu _Menu;
		private string _Caption;
		private string _AdditionalButtonText;
		private ArrayList _Children = new ArrayList();
		private int _CurrentSelectedChildIndex;
		private float _SliderValue;
		private ButtonState _State;
		private bool _NotImplemented;

		/// <summary>
		/// Min and Max both default to 0, and equal values mean no slider.
		/// </summary>
		internal int Min;
		internal int Max;
		internal MultiChangedEventHandler Changed;
		internal MultiClickedEventHandler SlideStart;
		internal ValueChangedEventHandler SlideMove;
		internal ValueChangedEventHandler SlideEnd;
		internal EventHandler SlideCancel;

		internal MultiButton(SoftKeyMenu menu, string name, string caption)
		{
			_Menu = menu;
			Name = name;
			_Caption = caption;
			UpdateText();
		}

		public ButtonState State
		{
			get { return _State; }
			set { _State = value; UpdateText(); }
		}

		public bool NotImplemented
		{
			get { return _NotImplemented; }
			set { _NotImplemented = value; UpdateText(); }
		}

		public string AdditionalButtonText
		{
			get { return _AdditionalButtonText; }
			set { _AdditionalButtonText = value; UpdateText(); }
		}

		public int CurrentSelectedChildIndex
		{
			get { return _CurrentSelectedChildIndex; }
			set { _CurrentSelectedChildIndex = value; UpdateText(); }
		}

		/// <summary>
		/// Moves the open slider without raising the slide event.
		/// </summary>
		public float SliderValue
		{
			get { return _SliderValue; }
			set
			{
				_SliderValue = value;
				// Only the button bound to the open slider moves the track bar; ShowSliderValue
				// sets it quietly, so no Slide call follows.
				if (_Menu.SliderButton == this)
				{
					_Menu.ShowSliderValue(value);
				}
				UpdateText();
			}
		}

		public IList GetChildren()
		{
			return _Children;
		}

		public EventTemplate GetChildAtIndex(int i)
		{
			return (EventTemplate)_Children[i];
		}

		/// <summary>
		/// What a move of the slider does.
		/// </summary>
		public void Slide(double value)
		{
			_SliderValue = (float)value;
			UpdateText();
			SlideMove?.Invoke(this, new ValueChangedEventArgs(value));
		}

		/// <summary>
		/// What a mouse-up on the slider does: ends the slide with the value and closes the slider.
		/// </summary>
		public void EndSlide()
		{
			SlideEnd?.Invoke(this, new ValueChangedEventArgs(_SliderValue));
			// Changed gets the caption and the value as invariant text, so 12.5 is sent as "12.5".
			Changed?.Invoke(this, new MultiChangedEventArgs(new EventTemplate { Text = _Caption, DomainData = _SliderValue.ToString(CultureInfo.InvariantCulture) }));
			_Menu.CloseSlider();
		}

		internal void CancelSlide()
		{
			SlideCancel?.Invoke(this, EventArgs.Empty);
			_Menu.CloseSlider();
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			if (Max > Min)
			{
				_Menu.OpenSlider(this);
				SlideStart?.Invoke(this, e);
			}
			else if (_Children.Count > 0)
			{
				// Stepping wraps: with three children, index 2 goes to 0. The setter redraws the
				// text before Changed fires.
				CurrentSelectedChildIndex = (_CurrentSelectedChildIndex + 1) % _Children.Count;
				Changed?.Invoke(this, new MultiChangedEventArgs(GetChildAtIndex(_CurrentSelectedChildIndex)));
			}
			else
			{
				Changed?.Invoke(this, new MultiChangedEventArgs(new EventTemplate { Text = _Caption, DomainData = Name }));
			}
		}

		internal void UpdateText()
		{
			Enabled = _State == ButtonState.Unselected && !_NotImplemented;
			string s = _Caption;
			// The second line shows the first case that applies: "Not available", then the
			// additional text, then the current child's text; an index past the children shows
			// none.
			if (_NotImplemented)
			{
				s += "\n" + LT.Get("Not available");
			}
			else if (!string.IsNullOrEmpty(_AdditionalButtonText))
			{
				s += "\n" + _AdditionalButtonText;
			}
			else if (_CurrentSelectedChildIndex < _Children.Count)
			{
				s += "\n" + GetChildAtIndex(_CurrentSelectedChildIndex).Text;
			}
			// While the slider is open on this button, a last line shows its value to at most one
			// decimal, in LT.NumberFmt: 12.46 shows as 12.5, and 12.0 as 12.
			if (_Menu.SliderButton == this)
			{
				s += "\n" + _SliderValue.ToString("0.#", LT.NumberFmt);
			}
			Text = s;
		}
	}
}
