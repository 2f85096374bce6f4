using System.Collections.Generic;

namespace Torrimex.Navsuite.Common.UI
{
	public enum FocusRequest
	{
		Up,
		Down,
		Left,
		Right
	}

	/// <summary>
	/// A part of a pane that takes the arrow keys (as focus requests) and the tick key while it
	/// has the pane's focus; each call says whether it used the key.
	/// </summary>
	public interface IFocusable
	{
		bool HandleFocusRequest(FocusRequest req);
		bool HandleTickKey();
	}

	/// <summary>
	/// Where a focus request that the focused part did not use moves the focus.
	/// </summary>
	public interface IFocusPolicy
	{
		object Next(IList<object> controls, object current, FocusRequest req, bool wrap);
	}

	/// <summary>
	/// The pane's parts in one column: Up goes to the one before, Down to the one after.
	/// </summary>
	public class FocusPolicy1DVertical : IFocusPolicy
	{
		public object Next(IList<object> controls, object current, FocusRequest req, bool wrap)
		{
			if (controls.Count == 0 || (req != FocusRequest.Up && req != FocusRequest.Down))
				return null;
			int i = controls.IndexOf(current) + (req == FocusRequest.Down ? 1 : -1);
			if (wrap)
				i = (i + controls.Count) % controls.Count;
			return i >= 0 && i < controls.Count ? controls[i] : null;
		}
	}

	/// <summary>
	/// The focus within a pane: the focusable parts, the focused one and the policy that moves it.
	/// </summary>
	public class PaneFocusManager
	{
		private IFocusPolicy _Policy;
		private List<object> _Controls = new List<object>();
		private bool _Wrap;

		public IFocusable Focused { get; private set; }

		public void SetPolicy(IFocusPolicy policy)
		{
			_Policy = policy;
		}

		public void SetFocusableControls(bool wrap, object[] controls)
		{
			_Wrap = wrap;
			_Controls = new List<object>(controls);
		}

		public void SetFocus(IFocusable focusable)
		{
			Focused = focusable;
		}

		/// <summary>Offers the request to the focused part, else moves the focus by the policy.</summary>
		public bool HandleFocusRequest(FocusRequest req)
		{
			if (Focused != null && Focused.HandleFocusRequest(req))
				return true;
			IFocusable next = _Policy == null ? null : _Policy.Next(_Controls, Focused, req, _Wrap) as IFocusable;
			if (next == null)
				return false;
			Focused = next;
			return true;
		}
	}
}
