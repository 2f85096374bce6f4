/*
 * Wraps UI event handlers so that each wrapper's EventHandler property yields a delegate that
 * calls the wrapped handler only when Allowed is true. It is always true for a wrapper made
 * without skipOffline, and otherwise true only while NodeStatusRegister reports the node online.
 * The check runs at each event, not when the wrapper is made, so a change of status takes effect
 * on the next event. The four subclasses differ only in the delegate type they wrap and hand on.
 */
using System;
using Torrimex.Navsuite.ServerStatusTracking;
using Torrimex.Navsuite.UI;

namespace Torrimex.Navsuite.OfflineHandling
{
	/// <summary>
	/// Wraps a handler so that, when made with skipOffline, it is not called while the node is
	/// offline.
	/// </summary>
	public abstract class OfflineHandlingBase<T> where T : class
	{
		protected readonly T _Handler;
		private readonly bool _SkipOffline;

		protected OfflineHandlingBase(T handler, bool skipOffline)
		{
			_Handler = handler;
			_SkipOffline = skipOffline;
		}

		/// <summary>
		/// Read at each call from the shared NodeStatusRegister.Instance, so every wrapper made
		/// with skipOffline switches together.
		/// </summary>
		protected bool Allowed
		{
			get { return !_SkipOffline || NodeStatusRegister.Instance.Online; }
		}
	}

	public class OfflineHandlingMultiChangedEventHandler : OfflineHandlingBase<MultiChangedEventHandler>
	{
		public OfflineHandlingMultiChangedEventHandler(MultiChangedEventHandler handler, bool skipOffline) : base(handler, skipOffline)
		{
		}

		public MultiChangedEventHandler EventHandler
		{
			get { return delegate(object sender, MultiChangedEventArgs e) { if (Allowed) _Handler(sender, e); }; }
		}
	}

	public class OfflineHandlingMultiClickedEventHandler : OfflineHandlingBase<MultiClickedEventHandler>
	{
		public OfflineHandlingMultiClickedEventHandler(MultiClickedEventHandler handler, bool skipOffline) : base(handler, skipOffline)
		{
		}

		public MultiClickedEventHandler EventHandler
		{
			get { return delegate(object sender, EventArgs e) { if (Allowed) _Handler(sender, e); }; }
		}
	}

	public class OfflineHandlingValueChangedEventHandler : OfflineHandlingBase<ValueChangedEventHandler>
	{
		public OfflineHandlingValueChangedEventHandler(ValueChangedEventHandler handler, bool skipOffline) : base(handler, skipOffline)
		{
		}

		public ValueChangedEventHandler EventHandler
		{
			get { return delegate(object sender, ValueChangedEventArgs e) { if (Allowed) _Handler(sender, e); }; }
		}
	}

	public class OfflineHandlingEventHandler : OfflineHandlingBase<EventHandler>
	{
		public OfflineHandlingEventHandler(EventHandler handler, bool skipOffline) : base(handler, skipOffline)
		{
		}

		public EventHandler EventHandler
		{
			get { return delegate(object sender, EventArgs e) { if (Allowed) _Handler(sender, e); }; }
		}
	}
}
