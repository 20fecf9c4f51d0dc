/*
 * Keeps the player's currencies in Profile.Currency. A new profile starts from the initial
 * dictionary of the settings (its "Money" replaced by the remote value); named costs come from the
 * settings too. Adding or removing saves the profile and, unless told not to, updates every
 * CurrencyUI, after coins fly from the origin to the counter when the change is animated.
 */
using System;
using UnityEngine;

public abstract class CurrencyManager_Template : SingletonPersistant<CurrencyManager_Template>
{
    SerializedCurrencyDictionary initial;

    SerializedCurrencyDictionary Initial
    {
        get
        {
            if (initial == null) initial = new SerializedCurrencyDictionary(EconomySettings.Get.InitialCurrency);
            return initial;
        }
    }

    SerializedCurrencyDictionary Wallet
    {
        get
        {
            Profile p = GameFlow_Template.i.Profile;
            if (p.Currency == null) p.Currency = new SerializedCurrencyDictionary(Initial);
            return p.Currency;
        }
    }

    public int GetCurrency(string currency)
    {
        int value;
        return Wallet.TryGetValue(currency, out value) ? value : 0;
    }

    public void SetCurrency(string currency, int value)
    {
        Wallet[currency] = value;
    }

    public int GetCost(string cost)
    {
        int value;
        if (EconomySettings.Get.Costs.TryGetValue(cost, out value)) return value;
        Trace.LogError("CURRENCY: Cost '" + cost + "' not found in the settings");
        return 0;
    }

    public void ChangeInitialDictionary(string currency, int value)
    {
        Initial[currency] = value;
    }

    public SerializedCurrencyDictionary GetInitalCurrency_Dictionary()
    {
        return Initial;
    }

    /// <summary>
    /// Adds amount and saves. With updateUI false the counters are left as they are and onFinished
    /// runs at once; with animate and an origin, coins fly from origin to target (the currency's
    /// counter when null) and the counters count up when the first one lands.
    /// </summary>
    public void AddCurrency_UpdateUIAnimate(string currency, int amount, bool animate, Vector3? origin,
        Vector3? target = null, string particleAlias = "", bool updateUI = true, float time = 0.5f, Action onFinished = null)
    {
        Wallet[currency] = GetCurrency(currency) + amount;
        GameFlow_Template.i.Profile.Save();
        Trace.Log("CURRENCY: " + currency + " +" + amount + " = " + GetCurrency(currency));

        if (!updateUI)
        {
            if (onFinished != null) onFinished();
            return;
        }

        CurrencyUI ui = CurrencyUI.GetInstance(currency);
        if (animate && origin.HasValue && ParticleManager.i != null && (target.HasValue || ui != null))
        {
            ParticleManager.i.AnimateCoins(origin.Value, target.HasValue ? target.Value : ui.AnimationTarget.position,
                ParticleManager.AmountOfCoins(amount), particleAlias,
                () => CurrencyUI.UpdateAndAnimate_AllInstances(time, onFinished), null,
                ParticleManager.AnimateCoinsSoundMode.None, time);
        }
        else
        {
            CurrencyUI.UpdateAndAnimate_AllInstances(time, onFinished);
        }
    }

    /// <summary>
    /// Takes amount away and counts the counters down; false, with nothing changed, when the
    /// player has less than amount.
    /// </summary>
    public bool RemoveCurrency_UpdateUIAnimate(string currency, int amount)
    {
        int current = GetCurrency(currency);
        if (current < amount) return false;

        Wallet[currency] = current - amount;
        GameFlow_Template.i.Profile.Save();
        Trace.Log("CURRENCY: " + currency + " -" + amount + " = " + GetCurrency(currency));
        CurrencyUI.UpdateAndAnimate_AllInstances(0.5f, null);
        return true;
    }
}
