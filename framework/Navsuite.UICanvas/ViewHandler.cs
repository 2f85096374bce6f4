/*
 * Keeps a stack of view ids beside a stack of interaction handlers, and routes the canvas's mouse
 * events to the handler nearest the top that is not null. The constructor subscribes to five mouse
 * events of the canvas, and Dispose takes the same five off again, so the canvas stops reaching a
 * disposed ViewHandler. Push and Pop change both lists together, which keeps their indices
 * aligned. The handlers' bool results, and the sticky flag of a press, are not read here.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Torrimex.Navsuite.UICanvas
{
	/// <summary>
	/// The stack of views on a canvas, each with the interaction handler that takes the mouse
	/// while it is on top (a view without one leaves the mouse to the view below).
	/// </summary>
	public interface IViewHandler
	{
		Canvas Canvas { get; }

		/// <summary>Views on the stack: 1 at the base view.</summary>
		int Depth { get; }

		string TopView { get; }
		InteractionHandler CurrentInteractionHandler { get; }
		void Push(string viewId, InteractionHandler handler);
		void Pop();
	}

	public class ViewHandler : IViewHandler, IDisposable
	{
		private readonly Canvas _Canvas;
		/// <summary>
		/// _Views and _Handlers always have the same length, and index i of each belongs to the
		/// same pushed view.
		/// </summary>
		private readonly List<string> _Views = new List<string>();
		private readonly List<InteractionHandler> _Handlers = new List<InteractionHandler>();

		public ViewHandler(Canvas canvas)
		{
			_Canvas = canvas;
			_Canvas.MouseEnter += OnMouseEnter;
			_Canvas.MouseLeave += OnMouseLeave;
			_Canvas.MouseMove += OnMouseMove;
			_Canvas.MouseDown += OnMouseDown;
			_Canvas.MouseUp += OnMouseUp;
		}

		public Canvas Canvas
		{
			get { return _Canvas; }
		}

		public int Depth
		{
			get { return _Views.Count; }
		}

		public string TopView
		{
			// Throws ArgumentOutOfRangeException when the stack is empty.
			get { return _Views[_Views.Count - 1]; }
		}

		public InteractionHandler CurrentInteractionHandler
		{
			// FindLast scans from the top down, so with handlers [A, null] the current handler is
			// A; with no handlers, or only null ones, it is null.
			get { return _Handlers.FindLast(delegate(InteractionHandler h) { return h != null; }); }
		}

		public void Push(string viewId, InteractionHandler handler)
		{
			// The handler learns its canvas here, before any mouse event can reach it; a null
			// handler is still pushed so that both lists keep the same length.
			if (handler != null)
				handler.Canvas = _Canvas;
			_Views.Add(viewId);
			_Handlers.Add(handler);
		}

		public void Pop()
		{
			// On an empty stack RemoveAt throws ArgumentOutOfRangeException.
			_Views.RemoveAt(_Views.Count - 1);
			_Handlers.RemoveAt(_Handlers.Count - 1);
		}

		private void OnMouseEnter(object sender, EventArgs e)
		{
			// CurrentInteractionHandler is looked up twice, and each lookup scans the list again.
			if (CurrentInteractionHandler != null)
				CurrentInteractionHandler.MouseEnter(sender, e);
		}

		private void OnMouseLeave(object sender, EventArgs e)
		{
			if (CurrentInteractionHandler != null)
				CurrentInteractionHandler.MouseLeave(sender, e);
		}

		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			if (CurrentInteractionHandler != null)
				CurrentInteractionHandler.MouseMove(sender, e);
		}

		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			// sticky starts false for each press, and its value after the call is not read.
			bool sticky = false;
			if (CurrentInteractionHandler != null)
				CurrentInteractionHandler.MouseDown(sender, e, ref sticky);
		}

		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			if (CurrentInteractionHandler != null)
				CurrentInteractionHandler.MouseUp(sender, e);
		}

		public void Dispose()
		{
			DisposeManaged();
		}

		/// <summary>Lets go of the canvas's mouse events.</summary>
		protected virtual void DisposeManaged()
		{
			_Canvas.MouseEnter -= OnMouseEnter;
			_Canvas.MouseLeave -= OnMouseLeave;
			_Canvas.MouseMove -= OnMouseMove;
			_Canvas.MouseDown -= OnMouseDown;
			_Canvas.MouseUp -= OnMouseUp;
		}
	}

	/// <summary>
	/// Takes a canvas's mouse events; each call says whether it handled the event.
	/// </summary>
	public abstract class InteractionHandler
	{
		private Canvas _CanvasOf;

		public virtual Canvas Canvas
		{
			get { return _CanvasOf; }
			set { _CanvasOf = value; }
		}

		public virtual bool MouseEnter(object sender, EventArgs ev)
		{
			return false;
		}

		public virtual bool MouseLeave(object sender, EventArgs ev)
		{
			return false;
		}

		public virtual bool MouseMove(object sender, MouseEventArgs ev)
		{
			return false;
		}

		public virtual bool MouseDown(object sender, MouseEventArgs ev, ref bool sticky)
		{
			return false;
		}

		public virtual bool MouseUp(object sender, MouseEventArgs ev)
		{
			return false;
		}
	}

	public delegate InteractionHandler InteractionHandlerCreator(IViewHandler vh);
}
