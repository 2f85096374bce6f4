using System;

namespace Torrimex.Navsuite.EventMediatorInterface
{
	/// <summary>
	/// Marks a method that the event mediator calls when an event of the given type is published.
	/// With uiThread the call is made on the thread of the program's windows.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class EventHandlerAttribute : Attribute
	{
		public readonly Type EventType;
		public readonly bool UIThread;

		public EventHandlerAttribute(Type eventType, bool uiThread)
		{
			EventType = eventType;
			UIThread = uiThread;
		}

		public EventHandlerAttribute(Type eventType) : this(eventType, false)
		{
		}
	}
}
