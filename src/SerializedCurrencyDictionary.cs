/*
 * A serializable string-to-int dictionary; the copy constructor builds a new inner dictionary and
 * adds each key and value from the original, so the two never share storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class SerializedCurrencyDictionary : SerializableDictionary<string, int>
{

	public SerializedCurrencyDictionary() : base()
	{
		this._dict = new Dictionary<string, int>();
	}

	public SerializedCurrencyDictionary(SerializedCurrencyDictionary original)
	{
		this._dict = new Dictionary<string, int>();
		for (int i = 0; i < original.Count; i++)
		{
			string key = original.Keys.ToArray()[i];
			int value = original[key];
			this._dict.Add(key, value);
		}
	}
}
