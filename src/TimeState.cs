/*
 * A point in time that JsonUtility can keep in the profile (a DateTime kept in its binary form).
 */
using System;
using UnityEngine;

[Serializable]
public class TimeState
{
	[SerializeField]
	long _binary;

	public TimeState(DateTime time)
	{
		Time = time;
	}

	public DateTime Time
	{
		get { return DateTime.FromBinary(_binary); }
		set { _binary = value.ToBinary(); }
	}
}
