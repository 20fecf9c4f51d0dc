/*
 * Shows one currency's amount in a Text. Every enabled counter is listed, so the currency manager
 * can find a currency's counter (the coins fly to its AnimationTarget) and count all of them to
 * the current amounts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CurrencyUI : MonoBehaviour
{
    static readonly List<CurrencyUI> instances = new List<CurrencyUI>();

    [SerializeField] string Currency;
    [SerializeField] Text AmountText;

    int shown;
    Coroutine counting;
    Action countingDone;

    public Transform AnimationTarget
    {
        get { return transform; }
    }

    int Current
    {
        get { return CurrencyManager_Template.i != null ? CurrencyManager_Template.i.GetCurrency(Currency) : 0; }
    }

    void OnEnable()
    {
        instances.Add(this);
        Show(Current);
    }

    void OnDisable()
    {
        instances.Remove(this);
        FinishCounting();
    }

    void Show(int value)
    {
        shown = value;
        AmountText.text = value.ToString();
    }

    public static CurrencyUI GetInstance(string currency)
    {
        instances.RemoveAll(x => x == null);
        return instances.Find(x => x.Currency == currency);
    }

    /// <summary>
    /// Counts every counter from what it shows to its currency's amount in time seconds;
    /// onFinished runs once all of them are done (at once when there is none).
    /// </summary>
    public static void UpdateAndAnimate_AllInstances(float time, Action onFinished)
    {
        instances.RemoveAll(x => x == null);
        CurrencyUI[] all = instances.ToArray();
        int pending = all.Length;
        if (pending == 0)
        {
            if (onFinished != null) onFinished();
            return;
        }
        foreach (CurrencyUI ui in all)
            ui.Animate(time, () => { if (--pending == 0 && onFinished != null) onFinished(); });
    }

    void Animate(float time, Action done)
    {
        FinishCounting();
        countingDone = done;
        counting = StartCoroutine(_count(shown, Current, time));
    }

    // A count cut short (a new one, or the counter turned off) still reports that it is done.
    void FinishCounting()
    {
        if (counting != null) StopCoroutine(counting);
        counting = null;
        Action done = countingDone;
        countingDone = null;
        if (done != null) done();
    }

    IEnumerator _count(int from, int to, float time)
    {
        for (float t = 0; t < time; t += Time.unscaledDeltaTime)
        {
            Show((int)Math.Round(Mathf.Lerp(from, to, t / time)));
            yield return null;
        }
        Show(to);
        counting = null;
        FinishCounting();
    }
}
