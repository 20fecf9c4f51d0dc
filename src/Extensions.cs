/*
 * Small helpers: shuffling a list in place, moving between Vector2 and Vector3, and changing a
 * RectTransform's pivot while its rect stays where it is.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Extensions
{
	/// <summary>Fisher-Yates shuffle in place with the engine's Random.</summary>
	public static void Shuffle<T>(this List<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}

	public static Vector3 ToVector3(this Vector2 v, float z)
	{
		return new Vector3(v.x, v.y, z);
	}

	public static Vector2 ToVector2(this Vector3 v)
	{
		return new Vector2(v.x, v.y);
	}

	/// <summary>
	/// Sets the pivot and moves the local position by the pivot's shift over the (scaled) rect, so
	/// that the rect does not move on screen.
	/// </summary>
	public static void SetPivot(this RectTransform rectTransform, Vector2 pivot)
	{
		Vector2 size = rectTransform.rect.size;
		Vector2 delta = pivot - rectTransform.pivot;
		Vector3 scale = rectTransform.localScale;
		rectTransform.pivot = pivot;
		rectTransform.localPosition += new Vector3(delta.x * size.x * scale.x, delta.y * size.y * scale.y, 0);
	}
}
