/*
 * A dictionary that JsonUtility can keep: the pairs live in _dict and are written as the two
 * arrays _keys and _values (same order), read back into _dict after loading. Closed subclasses
 * (SerializedCurrencyDictionary, ImageSerDic, ...) give it its types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SerializableDictionary<TKey, TValue> : DrawableDictionary, ISerializationCallbackReceiver
{
	[NonSerialized]
	protected Dictionary<TKey, TValue> _dict;
	[SerializeField]
	private TKey[] _keys;
	[SerializeField]
	private TValue[] _values;

	Dictionary<TKey, TValue> Dict
	{
		get
		{
			if (_dict == null)
				_dict = new Dictionary<TKey, TValue>();
			return _dict;
		}
	}

	public int Count { get { return Dict.Count; } }
	public ICollection<TKey> Keys { get { return Dict.Keys; } }
	public ICollection<TValue> Values { get { return Dict.Values; } }
	public void Add(TKey key, TValue value) { Dict.Add(key, value); }
	public bool ContainsKey(TKey key) { return Dict.ContainsKey(key); }
	public bool TryGetValue(TKey key, out TValue value) { return Dict.TryGetValue(key, out value); }

	public TValue this[TKey key]
	{
		get { return Dict[key]; }
		set { Dict[key] = value; }
	}

	void ISerializationCallbackReceiver.OnAfterDeserialize()
	{
		Dict.Clear();
		if (_keys != null)
			for (int i = 0; i < _keys.Length; i++)
				_dict[_keys[i]] = _values != null && i < _values.Length ? _values[i] : default(TValue);
		_keys = null;
		_values = null;
	}

	void ISerializationCallbackReceiver.OnBeforeSerialize()
	{
		_keys = new TKey[Dict.Count];
		_values = new TValue[_dict.Count];
		_dict.Keys.CopyTo(_keys, 0);
		_dict.Values.CopyTo(_values, 0);
	}
}
