using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediator
{
	/// <summary>
	/// Hands each published event to the subscribed objects' methods marked [EventHandler] for
	/// its type, in this class or a base class, filling their parameters by name from the event's
	/// public properties (a parameter of the event's own type gets the event).
	/// </summary>
	public static class EventMediatorFacade
	{
		private static readonly Dictionary<object, bool> _Subscribers = new Dictionary<object, bool>();

		public static void Subscribe(object subscriber)
		{
			Subscribe(subscriber, false);
		}

		/// <summary>With uiThread every handler of the subscriber runs on the windows' thread.</summary>
		public static void Subscribe(object subscriber, bool uiThread)
		{
			_Subscribers[subscriber] = uiThread;
		}

		public static void Unsubscribe(object subscriber)
		{
			_Subscribers.Remove(subscriber);
		}

		public static void Publish(object ev)
		{
			foreach (KeyValuePair<object, bool> s in new List<KeyValuePair<object, bool>>(_Subscribers))
			{
				for (Type t = s.Key.GetType(); t != null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						foreach (EventHandlerAttribute a in m.GetCustomAttributes(typeof(EventHandlerAttribute), false))
						{
							if (a.EventType.IsInstanceOfType(ev) && _Subscribers.ContainsKey(s.Key))
								Call(s.Key, m, ev, a.UIThread || s.Value);
						}
					}
				}
			}
		}

		private static void Call(object target, MethodInfo m, object ev, bool uiThread)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				if (ps[i].ParameterType.IsInstanceOfType(ev))
				{
					args[i] = ev;
					continue;
				}
				PropertyInfo p = ev.GetType().GetProperty(ps[i].Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				object v = p.GetValue(ev, null);
				args[i] = ps[i].ParameterType.IsInstanceOfType(v) ? v : Convert.ChangeType(v, ps[i].ParameterType);
			}

			if (uiThread && Application.OpenForms.Count > 0 && Application.OpenForms[0].InvokeRequired)
				Application.OpenForms[0].Invoke(new MethodInvoker(delegate { m.Invoke(target, args); }));
			else
				m.Invoke(target, args);
		}
	}
}
