/*
 * Flies coins across the screen: AnimateCoins sends count copies of the coin prefab named alias
 * from one point to another, one after the other, reusing the coins that already landed. The first
 * landing calls onFirst (and, in Auto sound mode, plays the coins sound), the last one onDone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleManager : SingletonPersistant<ParticleManager>
{
    public enum AnimateCoinsSoundMode
    {
        Auto,
        None,
    }

    [Tooltip("Coin prefabs; each is asked for by its name")]
    [SerializeField] List<GameObject> CoinPrefabs;
    [SerializeField] float DelayBetweenCoins = 0.08f;

    readonly List<GameObject> pool = new List<GameObject>();

    /// <summary>
    /// How many coins to fly for an amount: one a 5, between 1 and 10.
    /// </summary>
    public static int AmountOfCoins(int amount)
    {
        return Math.Max(1, Math.Min(10, amount / 5));
    }

    public void AnimateCoins(Vector3 from, Vector3 to, int count, string alias, Action onFirst, Action onDone,
        AnimateCoinsSoundMode soundMode = AnimateCoinsSoundMode.Auto, float time = 0.8f)
    {
        GameObject prefab = CoinPrefabs.Find(x => x != null && x.name == alias);
        if (prefab == null || count <= 0)
        {
            Trace.LogWarning("PARTICLES: No coin prefab '" + alias + "', skipping the animation");
            if (onFirst != null) onFirst();
            if (onDone != null) onDone();
            return;
        }

        int landed = 0;
        for (int k = 0; k < count; k++)
        {
            StartCoroutine(_fly(Spawn(prefab), from, to, k * DelayBetweenCoins, time, () =>
            {
                landed++;
                if (landed == 1)
                {
                    if (soundMode == AnimateCoinsSoundMode.Auto && SoundSystem.i != null)
                        SoundSystem.i.PlayClipAlias("collectCoins");
                    if (onFirst != null) onFirst();
                }
                if (landed == count && onDone != null) onDone();
            }));
        }
    }

    GameObject Spawn(GameObject prefab)
    {
        GameObject coin = pool.Find(x => !x.activeSelf && x.name == prefab.name);
        if (coin == null)
        {
            coin = Instantiate(prefab, transform);
            coin.name = prefab.name;
            pool.Add(coin);
        }
        coin.SetActive(true);
        return coin;
    }

    IEnumerator _fly(GameObject coin, Vector3 from, Vector3 to, float delay, float time, Action landed)
    {
        coin.transform.position = from;
        if (delay > 0) yield return new WaitForSecondsRealtime(delay);
        for (float t = 0; t < time; t += Time.unscaledDeltaTime)
        {
            coin.transform.position = from + (to - from) * (t / time);
            yield return null;
        }
        coin.transform.position = to;
        coin.SetActive(false);
        landed();
    }
}
