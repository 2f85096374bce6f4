using System.Collections.Generic;
using System.Windows.Forms;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.UICanvas;

namespace Torrimex.Navsuite.SharedUI
{
	/// <summary>
	/// A view of an application: its soft-key panel and what makes its interaction handler.
	/// </summary>
	public class ViewDef
	{
		public readonly string Id;
		public readonly string Panel;
		public readonly InteractionHandlerCreator Creator;

		public ViewDef(string id, string panel) : this(id, panel, null)
		{
		}

		public ViewDef(string id, string panel, InteractionHandlerCreator creator)
		{
			Id = id;
			Panel = panel;
			Creator = creator;
		}
	}

	/// <summary>
	/// Moves a pane between its application's views: the view handler's stack, and the top
	/// view's panel in the pane's menu once the pane has one.
	/// </summary>
	public abstract class AbstractUIMediator
	{
		private readonly Dictionary<string, ViewDef> _Views = new Dictionary<string, ViewDef>();

		protected abstract IViewHandler ViewHandler(PaneBaseControl form);

		protected void Add(ViewDef view)
		{
			_Views[view.Id] = view;
		}

		/// <summary>One handler that offers each event to the given ones in turn.</summary>
		protected InteractionHandler CreateIH(params InteractionHandler[] handlers)
		{
			return new CombinedIH(handlers);
		}

		/// <summary>Makes the view the only one on the stack.</summary>
		public void PushBase(PaneBaseControl pane, string viewId)
		{
			IViewHandler vh = ViewHandler(pane);
			while (vh.Depth > 0)
				vh.Pop();
			Push(pane, viewId);
		}

		public void Push(PaneBaseControl pane, string viewId)
		{
			IViewHandler vh = ViewHandler(pane);
			ViewDef view = _Views[viewId];
			vh.Push(viewId, view.Creator == null ? null : view.Creator(vh));
			DisplayTop(pane);
		}

		/// <summary>Takes n views off the stack, the base view staying; n &lt; 0 goes back to the base view.</summary>
		public void Pop(PaneBaseControl pane, int n)
		{
			IViewHandler vh = ViewHandler(pane);
			for (int i = 0; (n < 0 || i < n) && vh.Depth > 1; i++)
				vh.Pop();
			DisplayTop(pane);
		}

		public void DisplayTop(PaneBaseControl pane)
		{
			if (pane.ApplicationMenu != null)
				pane.ApplicationMenu.SetCurrentPanel(_Views[ViewHandler(pane).TopView].Panel);
		}
	}

	/// <summary>
	/// Offers each mouse event to its handlers in turn until one takes it; the one that takes a
	/// press gets the events of that drag alone, up to the release.
	/// </summary>
	internal class CombinedIH : InteractionHandler
	{
		private readonly InteractionHandler[] _Handlers;
		private InteractionHandler _Owner;

		public CombinedIH(InteractionHandler[] handlers)
		{
			_Handlers = handlers;
		}

		public override Canvas Canvas
		{
			set
			{
				base.Canvas = value;
				foreach (InteractionHandler h in _Handlers)
					h.Canvas = value;
			}
		}

		public override bool MouseEnter(object sender, System.EventArgs ev)
		{
			bool any = false;
			foreach (InteractionHandler h in _Handlers)
				any |= h.MouseEnter(sender, ev);
			return any;
		}

		public override bool MouseLeave(object sender, System.EventArgs ev)
		{
			bool any = false;
			foreach (InteractionHandler h in _Handlers)
				any |= h.MouseLeave(sender, ev);
			return any;
		}

		public override bool MouseDown(object sender, MouseEventArgs ev, ref bool sticky)
		{
			foreach (InteractionHandler h in _Handlers)
			{
				if (h.MouseDown(sender, ev, ref sticky))
				{
					_Owner = h;
					return true;
				}
			}
			return false;
		}

		public override bool MouseMove(object sender, MouseEventArgs ev)
		{
			if (_Owner != null)
				return _Owner.MouseMove(sender, ev);
			foreach (InteractionHandler h in _Handlers)
			{
				if (h.MouseMove(sender, ev))
					return true;
			}
			return false;
		}

		public override bool MouseUp(object sender, MouseEventArgs ev)
		{
			InteractionHandler owner = _Owner;
			_Owner = null;
			if (owner != null)
				return owner.MouseUp(sender, ev);
			foreach (InteractionHandler h in _Handlers)
			{
				if (h.MouseUp(sender, ev))
					return true;
			}
			return false;
		}
	}
}
