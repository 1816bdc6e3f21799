// Stand-in for the event messenger: listeners by event name, called in the order they were added.
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);

public static class Messenger
{
    private static readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

    /// <summary>Listeners belong to the scene: they go when it is unloaded.</summary>
    static Messenger()
    {
        Engine.SceneUnloaded += () => listeners.Clear();
    }

    public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }
    public static void AddListener<T>(string eventType, Callback<T> handler) { Add(eventType, handler); }
    public static void AddListener<T, U>(string eventType, Callback<T, U> handler) { Add(eventType, handler); }

    /// <summary>With no listener nothing happens; a listener of other arguments throws InvalidCastException.</summary>
    public static void Broadcast(string eventType)
    {
        foreach (Delegate d in Listeners(eventType)) ((Callback)d)();
    }

    public static void Broadcast<T>(string eventType, T arg1)
    {
        foreach (Delegate d in Listeners(eventType)) ((Callback<T>)d)(arg1);
    }

    public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
    {
        foreach (Delegate d in Listeners(eventType)) ((Callback<T, U>)d)(arg1, arg2);
    }

    private static void Add(string eventType, Delegate handler)
    {
        List<Delegate> list;
        if (!listeners.TryGetValue(eventType, out list))
            listeners[eventType] = list = new List<Delegate>();
        list.Add(handler);
    }

    /// <summary>A copy, so listeners added or cleared during a broadcast do not disturb it.</summary>
    private static Delegate[] Listeners(string eventType)
    {
        List<Delegate> list;
        return listeners.TryGetValue(eventType, out list) ? list.ToArray() : new Delegate[0];
    }
}
