/*
 * Bases of the serializable dictionaries (SerializableDictionary<TKey,TValue> and
 * SerializableDictionaryFormat), which the editor draws as one list of pairs.
 */
using System;

[Serializable]
public abstract class DrawableDictionary
{
}

[Serializable]
public abstract class DrawableDictionaryFormat
{
}
