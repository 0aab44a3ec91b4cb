using System;
using System.Collections.Generic;

/// <summary>
/// String-keyed event bus. An id holds handlers of one delegate type; adding, removing or
/// broadcasting with another type throws, so mismatched ends are found at once. An id with no
/// handlers left has no key, so eventTable.ContainsKey tells whether anyone listens.
/// </summary>
public static class Messenger
{
	public static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }
	public static void AddListener<T>(string eventType, Callback<T> handler) { Add(eventType, handler); }
	public static void AddListener<T, U>(string eventType, Callback<T, U> handler) { Add(eventType, handler); }

	public static void RemoveListener(string eventType, Callback handler) { Remove(eventType, handler); }
	public static void RemoveListener<T>(string eventType, Callback<T> handler) { Remove(eventType, handler); }
	public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler) { Remove(eventType, handler); }

	public static void RemoveAllFromEvent(string eventType)
	{
		eventTable.Remove(eventType);
	}

	// The delegate is taken before the call, so handlers added or removed meanwhile take effect
	// from the next broadcast.
	public static void Broadcast(string eventType)
	{
		Callback c = Get<Callback>(eventType);
		if (c != null) c();
	}

	public static void Broadcast<T>(string eventType, T arg1)
	{
		Callback<T> c = Get<Callback<T>>(eventType);
		if (c != null) c(arg1);
	}

	public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
	{
		Callback<T, U> c = Get<Callback<T, U>>(eventType);
		if (c != null) c(arg1, arg2);
	}

	static void Add(string eventType, Delegate handler)
	{
		Delegate d;
		eventTable.TryGetValue(eventType, out d);
		Check(eventType, d, handler.GetType());
		eventTable[eventType] = Delegate.Combine(d, handler);
	}

	static void Remove(string eventType, Delegate handler)
	{
		Delegate d;
		if (!eventTable.TryGetValue(eventType, out d))
			return;
		Check(eventType, d, handler.GetType());
		d = Delegate.Remove(d, handler);
		if (d == null)
			eventTable.Remove(eventType);
		else
			eventTable[eventType] = d;
	}

	static T Get<T>(string eventType) where T : Delegate
	{
		Delegate d;
		if (!eventTable.TryGetValue(eventType, out d))
			return null;
		Check(eventType, d, typeof(T));
		return (T)d;
	}

	static void Check(string eventType, Delegate d, Type type)
	{
		if (d != null && d.GetType() != type)
			throw new InvalidOperationException("Messenger: event \"" + eventType + "\" has handlers of type " + Name(d.GetType()) + " but is used with " + Name(type));
	}

	static string Name(Type t)
	{
		return t.IsGenericType ? t.Name.Split('`')[0] + "<" + string.Join(",", Array.ConvertAll(t.GetGenericArguments(), Name)) + ">" : t.Name;
	}
}
