/*
 * A pair of whole numbers (a position on a grid) that JsonUtility can keep.
 */
using System;

[Serializable]
public struct IntVector
{
	public int x;
	public int y;
}
