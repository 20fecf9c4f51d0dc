/*
 * A concrete string-to-Sprite dictionary type, marked Serializable so Unity can store it.
 */
using System;
using UnityEngine;


[Serializable]
public class ImageSerDic : SerializableDictionary<string, Sprite> {}
