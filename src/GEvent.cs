/*
 * A game event: a class T deriving from GEvent<T> carries its data in fields. Listeners of T
 * register with RegisterListener; a sender fills a new T and calls FireEvent, which hands that
 * event to every listener registered at that moment.
 */
using System;

public abstract class GEvent<T> where T : GEvent<T>
{
    public string Description;

    static Action<T> listeners;

    public static void RegisterListener(Action<T> listener)
    {
        listeners += listener;
    }

    public static void UnregisterListener(Action<T> listener)
    {
        listeners -= listener;
    }

    public void FireEvent()
    {
        Action<T> current = listeners;
        if (current != null)
            current((T)this);
    }
}
