using System;

namespace Torrimex.Navsuite.UI
{
	public enum ApplicationMenu
	{
		Chart3D
	}

	/// <summary>
	/// Selected shows the button unavailable: greyed, and a click does nothing.
	/// </summary>
	public enum ButtonState
	{
		Unselected,
		Selected
	}

	public delegate void MultiChangedEventHandler(object sender, MultiChangedEventArgs e);
	public delegate void MultiClickedEventHandler(object sender, EventArgs e);
	public delegate void ValueChangedEventHandler(object sender, ValueChangedEventArgs e);

	/// <summary>
	/// One choice of a button.
	/// </summary>
	public class EventTemplate
	{
		public string Text { get; set; }
		public string DomainData { get; set; }
	}

	public class MultiChangedEventArgs : EventArgs
	{
		public MultiChangedEventArgs(EventTemplate template)
		{
			EventTemplate = template;
		}

		public EventTemplate EventTemplate { get; }
	}

	public class ValueChangedEventArgs : EventArgs
	{
		public ValueChangedEventArgs(double newValue)
		{
			NewValue = newValue;
		}

		public double NewValue { get; }
	}
}
