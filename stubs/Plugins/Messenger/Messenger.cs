// Stand-in for the "Advanced C# Messenger" event bus: one event table (name -> delegate) shared by all arities.
using System;
using System.Collections.Generic;

public class BroadcastException : Exception
{
	public BroadcastException(string msg) : base(msg) { }
}

public class ListenerException : Exception
{
	public ListenerException(string msg) : base(msg) { }
}

static class MessengerInternal
{
	static readonly Dictionary<string, Delegate> table = new Dictionary<string, Delegate>();

	public static void Add(string e, Delegate d)
	{
		table.TryGetValue(e, out Delegate cur);
		if (cur != null && cur.GetType() != d.GetType())
			throw new ListenerException(string.Format("Event {0} already has listeners of type {1}; a listener of type {2} cannot join them", e, cur.GetType().Name, d.GetType().Name));
		table[e] = Delegate.Combine(cur, d);
	}

	public static void Remove(string e, Delegate d)
	{
		// Removing a listener from an event with no listeners, or with listeners of another type,
		// quietly does nothing in this stub, unlike the Advanced C# Messenger, which throws a
		// ListenerException.
		if (!table.TryGetValue(e, out Delegate cur) || cur.GetType() != d.GetType())
			return;
		Delegate rest = Delegate.Remove(cur, d);
		if (rest == null)
			table.Remove(e);
		else
			table[e] = rest;
	}

	// The delegate is taken before invoking, so listeners may add or remove listeners during a broadcast.
	public static T Get<T>(string e, MessengerMode mode) where T : Delegate
	{
		if (table.TryGetValue(e, out Delegate d))
		{
			if (d is T t)
				return t;
			throw new BroadcastException(string.Format("Event {0} was broadcast with arguments its listeners do not take", e));
		}
		if (mode == MessengerMode.REQUIRE_LISTENER)
			throw new BroadcastException(string.Format("Event {0} was broadcast with no listener to hear it", e));
		return null;
	}
}

public static class Messenger
{
	public static void AddListener(string e, Callback h) { MessengerInternal.Add(e, h); }
	public static void RemoveListener(string e, Callback h) { MessengerInternal.Remove(e, h); }
	public static void Broadcast(string e) { Broadcast(e, MessengerMode.REQUIRE_LISTENER); }
	public static void Broadcast(string e, MessengerMode mode) { MessengerInternal.Get<Callback>(e, mode)?.Invoke(); }
}

public static class Messenger<T>
{
	public static void AddListener(string e, Callback<T> h) { MessengerInternal.Add(e, h); }
	public static void RemoveListener(string e, Callback<T> h) { MessengerInternal.Remove(e, h); }
	public static void Broadcast(string e, T a) { Broadcast(e, a, MessengerMode.REQUIRE_LISTENER); }
	public static void Broadcast(string e, T a, MessengerMode mode) { MessengerInternal.Get<Callback<T>>(e, mode)?.Invoke(a); }
}

public static class Messenger<T, U>
{
	public static void AddListener(string e, Callback<T, U> h) { MessengerInternal.Add(e, h); }
	public static void RemoveListener(string e, Callback<T, U> h) { MessengerInternal.Remove(e, h); }
	public static void Broadcast(string e, T a, U b) { Broadcast(e, a, b, MessengerMode.REQUIRE_LISTENER); }
	public static void Broadcast(string e, T a, U b, MessengerMode mode) { MessengerInternal.Get<Callback<T, U>>(e, mode)?.Invoke(a, b); }
}

public static class Messenger<T, U, V>
{
	public static void AddListener(string e, Callback<T, U, V> h) { MessengerInternal.Add(e, h); }
	public static void RemoveListener(string e, Callback<T, U, V> h) { MessengerInternal.Remove(e, h); }
	public static void Broadcast(string e, T a, U b, V c) { Broadcast(e, a, b, c, MessengerMode.REQUIRE_LISTENER); }
	public static void Broadcast(string e, T a, U b, V c, MessengerMode mode) { MessengerInternal.Get<Callback<T, U, V>>(e, mode)?.Invoke(a, b, c); }
}
