/*
 * Lazily created global event hub: listeners register a delegate under an event name, same-named
 * listeners are chained into one multicast delegate, and Broadcast calls that chain at once, in
 * registration order, when its delegate type matches the broadcast's argument types.
 */
using System;
using System.Collections.Generic;

public class EventNotificationCenter
{
    public delegate void Callback();
    public delegate void Callback<T>(T arg1);
    public delegate void Callback<T, U>(T arg1, U arg2);
    public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

    private static EventNotificationCenter instance_;

    /// <summary>
    /// One combined delegate per event name; an entry is removed when its last handler goes.
    /// </summary>
    private Dictionary<string, Delegate> eventTable_ = new Dictionary<string, Delegate>();

    public static EventNotificationCenter GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new EventNotificationCenter();
        }
        return instance_;
    }

    public void Cleanup()
    {
        // Drops every listener of every event.
        eventTable_.Clear();
    }

    private void AddHandler(string eventType, Delegate handler)
    {
        Delegate d;
        eventTable_.TryGetValue(eventType, out d);
        // Combine with a null existing entry yields just the handler; combining delegates of
        // different types throws, so one event name must keep one signature. Adding the same
        // handler twice makes it run twice.
        eventTable_[eventType] = Delegate.Combine(d, handler);
    }

    private void RemoveHandler(string eventType, Delegate handler)
    {
        Delegate d;
        if (eventTable_.TryGetValue(eventType, out d))
        {
            // Remove drops only the last matching occurrence of the handler; removing one that was
            // never added leaves the entry as is.
            d = Delegate.Remove(d, handler);
            if (d == null)
            {
                eventTable_.Remove(eventType);
            }
            else
            {
                eventTable_[eventType] = d;
            }
        }
    }

    public void AddListener(string eventType, Callback handler)
    {
        AddHandler(eventType, handler);
    }

    public void AddListener<T>(string eventType, Callback<T> handler)
    {
        AddHandler(eventType, handler);
    }

    public void AddListener<T, U>(string eventType, Callback<T, U> handler)
    {
        AddHandler(eventType, handler);
    }

    public void AddListener<T, U, V>(string eventType, Callback<T, U, V> handler)
    {
        AddHandler(eventType, handler);
    }

    public void RemoveListener(string eventType, Callback handler)
    {
        RemoveHandler(eventType, handler);
    }

    public void RemoveListener<T>(string eventType, Callback<T> handler)
    {
        RemoveHandler(eventType, handler);
    }

    public void RemoveListener<T, U>(string eventType, Callback<T, U> handler)
    {
        RemoveHandler(eventType, handler);
    }

    public void RemoveListener<T, U, V>(string eventType, Callback<T, U, V> handler)
    {
        RemoveHandler(eventType, handler);
    }

    public void Broadcast(string eventType)
    {
        Delegate d;
        if (eventTable_.TryGetValue(eventType, out d))
        {
            // A broadcast whose argument types differ from the registered ones fails the as-cast
            // and calls nothing.
            Callback callback = d as Callback;
            if (callback != null)
            {
                // Handlers run on the caller's thread before Broadcast returns, so a listener's
                // reply, as in EidolonInfoTipHandler, is ready right after the call.
                callback();
            }
        }
    }

    public void Broadcast<T>(string eventType, T arg1)
    {
        Delegate d;
        if (eventTable_.TryGetValue(eventType, out d))
        {
            Callback<T> callback = d as Callback<T>;
            if (callback != null)
            {
                callback(arg1);
            }
        }
    }

    public void Broadcast<T, U>(string eventType, T arg1, U arg2)
    {
        Delegate d;
        if (eventTable_.TryGetValue(eventType, out d))
        {
            Callback<T, U> callback = d as Callback<T, U>;
            if (callback != null)
            {
                callback(arg1, arg2);
            }
        }
    }

    public void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3)
    {
        Delegate d;
        if (eventTable_.TryGetValue(eventType, out d))
        {
            Callback<T, U, V> callback = d as Callback<T, U, V>;
            if (callback != null)
            {
                callback(arg1, arg2, arg3);
            }
        }
    }
}
