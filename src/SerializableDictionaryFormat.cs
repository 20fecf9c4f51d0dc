/*
 * Wraps a string-keyed dictionary of fontformatWrapper values so Unity can serialize it. The live
 * data sits in a non-serialized Dictionary. The serialization callbacks copy it into parallel key
 * and value arrays before saving and rebuild it from them after loading. The dictionary is created
 * lazily, so each member first handles the case where it is still null, either by answering as if
 * empty or by creating it.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class SerializableDictionaryFormat : DrawableDictionaryFormat, IDictionary<string, fontformatWrapper>, ISerializationCallbackReceiver
{
	/// <summary>
	/// Live storage; null until the first write or a load that carries data, so readers treat null
	/// as empty.
	/// </summary>
	[NonSerialized]
	private Dictionary<string, fontformatWrapper> _dict;
	/// <summary>
	/// Parallel to _values by index; holds data only around serialization.
	/// </summary>
	[SerializeField]
	private string[] _keys;
	[SerializeField]
	private fontformatWrapper[] _values;

	public int Count
	{
		get { return _dict != null ? _dict.Count : 0; }
	}

	public void Add(string key, fontformatWrapper value)
	{
		if (_dict == null)
			_dict = new Dictionary<string, fontformatWrapper>();
		_dict.Add(key, value);
	}

	public bool ContainsKey(string key)
	{
		if (_dict == null)
			return false;
		return _dict.ContainsKey(key);
	}

	/// <summary>
	/// Reading Keys (or Values below) creates the dictionary, so the returned live view also
	/// reflects entries added later.
	/// </summary>
	public ICollection<string> Keys
	{
		get
		{
			if (_dict == null)
				_dict = new Dictionary<string, fontformatWrapper>();
			return _dict.Keys;
		}
	}

	public bool Remove(string key)
	{
		if (_dict == null)
			return false;
		return _dict.Remove(key);
	}

	public bool TryGetValue(string key, out fontformatWrapper value)
	{
		if (_dict == null)
		{
			value = null;
			return false;
		}
		return _dict.TryGetValue(key, out value);
	}

	public ICollection<fontformatWrapper> Values
	{
		get
		{
			if (_dict == null)
				_dict = new Dictionary<string, fontformatWrapper>();
			return _dict.Values;
		}
	}

	/// <summary>
	/// The getter throws KeyNotFoundException when nothing was ever stored, the same as for a
	/// missing key; the setter adds or overwrites.
	/// </summary>
	public fontformatWrapper this[string key]
	{
		get
		{
			if (_dict == null)
				throw new KeyNotFoundException();
			return _dict[key];
		}
		set
		{
			if (_dict == null)
				_dict = new Dictionary<string, fontformatWrapper>();
			_dict[key] = value;
		}
	}

	public void Clear()
	{
		if (_dict != null)
			_dict.Clear();
	}

	void ICollection<KeyValuePair<string, fontformatWrapper>>.Add(KeyValuePair<string, fontformatWrapper> item)
	{
		if (_dict == null)
			_dict = new Dictionary<string, fontformatWrapper>();
		(_dict as ICollection<KeyValuePair<string, fontformatWrapper>>).Add(item);
	}

	bool ICollection<KeyValuePair<string, fontformatWrapper>>.Contains(KeyValuePair<string, fontformatWrapper> item)
	{
		if (_dict == null)
			return false;
		return (_dict as ICollection<KeyValuePair<string, fontformatWrapper>>).Contains(item);
	}

	void ICollection<KeyValuePair<string, fontformatWrapper>>.CopyTo(KeyValuePair<string, fontformatWrapper>[] array, int arrayIndex)
	{
		if (_dict == null)
			return;
		(_dict as ICollection<KeyValuePair<string, fontformatWrapper>>).CopyTo(array, arrayIndex);
	}

	bool ICollection<KeyValuePair<string, fontformatWrapper>>.Remove(KeyValuePair<string, fontformatWrapper> item)
	{
		if (_dict == null)
			return false;
		return (_dict as ICollection<KeyValuePair<string, fontformatWrapper>>).Remove(item);
	}

	bool ICollection<KeyValuePair<string, fontformatWrapper>>.IsReadOnly
	{
		get { return false; }
	}

	/// <summary>
	/// When nothing is stored, returns the enumerator of a fresh throwaway dictionary so callers
	/// can foreach without a null check.
	/// </summary>
	public Dictionary<string, fontformatWrapper>.Enumerator GetEnumerator()
	{
		if (_dict == null)
			return new Dictionary<string, fontformatWrapper>().GetEnumerator();
		return _dict.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		if (_dict == null)
			return Enumerable.Empty<KeyValuePair<string, fontformatWrapper>>().GetEnumerator();
		return (_dict as IEnumerable<KeyValuePair<string, fontformatWrapper>>).GetEnumerator();
	}

	IEnumerator<KeyValuePair<string, fontformatWrapper>> IEnumerable<KeyValuePair<string, fontformatWrapper>>.GetEnumerator()
	{
		if (_dict == null)
			return Enumerable.Empty<KeyValuePair<string, fontformatWrapper>>().GetEnumerator();
		return (_dict as IEnumerable<KeyValuePair<string, fontformatWrapper>>).GetEnumerator();
	}

	void ISerializationCallbackReceiver.OnAfterDeserialize()
	{
		// Both arrays must exist; otherwise the current dictionary is left as it is.
		if (_keys != null && _values != null)
		{
			if (_dict == null)
				_dict = new Dictionary<string, fontformatWrapper>(_keys.Length);
			else
				_dict.Clear();
			// Keys drive the loop: a key without a matching value gets default(fontformatWrapper),
			// extra values are ignored, and a repeated key keeps its last occurrence; e.g. keys
			// [a,b,a] with values [1,2] yield b=2 and a=null.
			for (int i = 0; i < _keys.Length; i++)
				if (i < _values.Length)
					_dict[_keys[i]] = _values[i];
				else
					_dict[_keys[i]] = default(fontformatWrapper);
		}
		// The arrays are dropped after loading so stale copies don't linger beside the live
		// dictionary.
		_keys = null;
		_values = null;
	}

	void ISerializationCallbackReceiver.OnBeforeSerialize()
	{
		// An empty dictionary is saved as null arrays, which OnAfterDeserialize then skips.
		if (_dict == null || _dict.Count == 0)
		{
			_keys = null;
			_values = null;
		}
		else
		{
			// Arrays are sized to Count and filled in the dictionary's enumeration order, keeping
			// keys[i] paired with values[i].
			var count = _dict.Count;
			_keys = new string[count];
			_values = new fontformatWrapper[count];
			var i = 0;
			foreach (var kvp in _dict)
			{
				_keys[i] = kvp.Key;
				_values[i] = kvp.Value;
				i++;
			}
		}
	}

}
