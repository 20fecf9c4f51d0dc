/*
 * One underline made by Underline: its object, its Image and its RectTransform.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class underlineWrapper
{
	public GameObject lineGameObject;
	public Image image;
	public RectTransform lineRectTransform;

	public underlineWrapper(GameObject lineGameObject, Image image, RectTransform lineRectTransform)
	{
		this.lineGameObject = lineGameObject;
		this.image = image;
		this.lineRectTransform = lineRectTransform;
	}
}
