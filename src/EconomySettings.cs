/*
 * The economy's settings asset (Resources/EconomySettings.json): the currencies a new profile
 * starts with, the named costs, whether the store is used, and the ad units with their load
 * retries and how often interstitials and the tired-of-ads offer come.
 */
using UnityEngine;

public class EconomySettings : ScriptableObject
{
    [Header("Currencies")]
    public SerializedCurrencyDictionary InitialCurrency;
    public SerializedCurrencyDictionary Costs;

    [Header("Purchases")]
    public bool UseIAP;

    [Header("Ads")]
    public bool UseBanners;
    public bool UseInterstitials;
    public bool UseRewarded;
    public string BannerID;
    public string InterstitialID;
    public string RewardedID;
    public BannerAdSize BannerSize;
    public GoogleMobileAds.Api.AdPosition BannerPosition;
    public int AdRetries;
    public float AdRetryTime;
    public int FirstInterstitialLevel;
    public int InterstitialEveryLevels;
    public int TiredPopUpEveryLevels;

    static EconomySettings loaded;
    public static EconomySettings Get
    {
        get
        {
            if (loaded == null) loaded = Resources.Load<EconomySettings>("EconomySettings");
            return loaded;
        }
    }
}
