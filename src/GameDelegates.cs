/*
 * Declares the callback signatures passed between game systems for value changes, input positions,
 * profile and quest updates, purchases and sprite lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public delegate void BoolChangedEventHandler(bool boolean);

public delegate void ConditionProgressHandler(QuestCondition parameters);

public delegate void FloatChangedEventHandler(float number);

public delegate void GenericHandler();

public delegate Sprite GetSpriteFromKeyDelegate(ImgKeyEnum key, string c, bool free);

/// <summary>
/// Returns a bool to the invoker instead of only notifying; with several subscribers, C# gives the
/// invoker only the last one's result.
/// </summary>
public delegate bool IAPGottenCallbackHandler();

public delegate void IntChangedEventHandler(int number);

public delegate void ProfileChangedHandler(Profile profile);

public delegate void PurchaseCompletedHandler(string productID, Product p);

public delegate ValidateParameters ValidateParameterHandler();

public delegate void Vector2Handler(Vector2 pos);

public delegate void Vector2ListHandler(List<Vector2> pos, float TotalDistance);
