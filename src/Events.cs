using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

/// <summary>
/// Base of every event that goes through Events.
/// </summary>
public class GameEvent
{
}

/// <summary>
/// One event hub for the whole run. Listeners are kept per event type and called in the order they
/// were added; a listener already there is not added again.
/// </summary>
public class Events
{
	static Events eventsInstance = null;
	public static Events instance
	{
		get
		{
			if (eventsInstance == null)
			{
				eventsInstance = new Events();
			}
			return eventsInstance;
		}
	}

	public delegate void EventDelegate<T>(T e) where T : GameEvent;

	private Dictionary<Type, Delegate> delegates = new Dictionary<Type, Delegate>();

	public void AddListener<T>(EventDelegate<T> del) where T : GameEvent
	{
		Delegate existing;
		delegates.TryGetValue(typeof(T), out existing);
		if (existing != null && Array.IndexOf(existing.GetInvocationList(), del) >= 0)
		{
			return;
		}
		delegates[typeof(T)] = Delegate.Combine(existing, del);
	}

	public void RemoveListener<T>(EventDelegate<T> del) where T : GameEvent
	{
		Delegate existing;
		if (delegates.TryGetValue(typeof(T), out existing))
		{
			existing = Delegate.Remove(existing, del);
			if (existing == null)
			{
				delegates.Remove(typeof(T));
			}
			else
			{
				delegates[typeof(T)] = existing;
			}
		}
	}

	public void Raise(GameEvent e)
	{
		Delegate del;
		if (delegates.TryGetValue(e.GetType(), out del))
		{
			try
			{
				del.DynamicInvoke(e);
			}
			catch (TargetInvocationException ex)
			{
				// Let the listener's own exception through, not the reflection wrapper.
				ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
			}
		}
	}
}
