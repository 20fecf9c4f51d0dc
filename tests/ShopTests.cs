/*
 * Tests sharing, purchases, ads and analytics. ShopTests runs the game host, either once per
 * script with HostRun.Run or as a LiveHost kept open across Do calls, and checks screens, records,
 * the log and the saved profile. Some of those tests run a short first session, edit the saved
 * JSON and run again to start from a chosen profile. ShopRuleTests starts the engine in-process
 * through Game, calls IAPManager and the ad classes directly, advances frames with Wait and counts
 * new records with Records. Their ShopEngine collection keeps them from running in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// Issue 7: sharing, purchases and ads through the host as a device runs them; then, in-process, the
// store switched to paid and the rules the jobs rest on (products, ad counting, Ad_Video's retries).
public class ShopTests
{
    /// <summary>
    /// A new player: welcome popup closed, level 1 started.
    /// </summary>
    const string NewPlayerInGame = "wait 8\ntap OkButton\nwait 1\ntap PlayButton\nwait 4\n";
    /// <summary>
    /// The store address that both share texts must end with.
    /// </summary>
    const string Url = "https://play.google.com/store/apps/details?id=com.example.wordgame";

    static JsonNode Profile(string data) { return JsonNode.Parse(File.ReadAllText(Path.Combine(data, "ProfileFile.dat"))); }
    /// <summary>
    /// Counts literal, non-overlapping occurrences; Regex.Escape keeps characters such as '.' and
    /// '?' literal.
    /// </summary>
    static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }

    // Types word into the empty boxes of the level shown, from the keys on screen; waits for the win.
    static string Solve(LiveHost host, string word)
    {
        // Reads the screen once and maps each key index to its letter. Boxes already filled, for
        // example by a hint, are skipped, so only the empty ones are typed.
        string screen = string.Join("\n", host.Do("show"));
        var keys = Regex.Matches(screen, @"Keyboard/Key(\d+)/Back sprite=\w_(\w)").ToDictionary(m => int.Parse(m.Groups[1].Value), m => m.Groups[2].Value[0]);
        var taps = new StringBuilder();
        for (int b = 0; b < word.Length; b++)
        {
            if (!screen.Contains("Preview/Box" + b + " sprite=empty_box")) continue;
            // Takes a key holding the box's letter and removes it so it is not reused. If no key
            // is left, First throws and the test fails.
            int k = keys.First(x => x.Value == word[b]).Key;
            keys.Remove(k);
            taps.Append("tap Key" + k + "\nwait 0.5\n");
        }
        // Each tap is followed by a 0.5 s wait, then 4 s for the win; returns what that produced.
        return string.Join("\n", host.Do(taps + "wait 4"));
    }

    [Fact]
    public void ShareButton_SharesNameTextAndStoreAddress_ValidatesTheShareQuest_AndOnlyTheFirstSharePays()
    {
        string data = HostRun.NewDataFolder();
        // The output is split at the host's "? next" line, one part per screen: the first share,
        // then the second.
        string[] screens = HostRun.Run(data, NewPlayerInGame + "tap ShareButton\nwait 3\nshow\nnext\ntap ShareButton\nwait 3\nshow\n").Split("? next\n");
        string share = "share: title=Two Pictures One Word subject=Two Pictures One Word text=Can you guess the word? Play Two Pictures One Word: " + Url + " file=\n";
        Assert.Contains(share, screens[0]);
        Assert.Contains("Canvas/TopBar/Money text=\"200\"", screens[0]); // 100 + AmountOfCoinsGained(FBShare)
        Assert.Contains("sound: collectCoins", screens[0]);
        Assert.Contains(share, screens[1]);
        Assert.Contains("Canvas/TopBar/Money text=\"200\"", screens[1]);
        // The second share still shares the same text, but pays nothing and plays no coin sound.
        Assert.DoesNotContain("collectCoins", screens[1]);
        JsonNode profile = Profile(data);
        // The first share is flagged in the profile and completes the share quest.
        Assert.True((bool)profile["_firstTimeShare"]);
        Assert.Contains(profile["Quests"]["_CompletedQuestList"].AsArray(), q => (string)q["_Title_Key"] == "<Q_SHARE_T>");
    }

    [Fact]
    public void ShareScreenshotButton_WritesAPngOfTheScreenToTheCache_AndSharesItWithTheScreenshotText()
    {
        string data = HostRun.NewDataFolder();
        string screen = HostRun.Run(data, NewPlayerInGame + "tap ShareScreenshotButton\nwait 1\nshow\n");
        string png = Path.Combine(data, "Cache", "share.png");
        Assert.Contains("share: title=Two Pictures One Word subject=Two Pictures One Word text=Help me guess this word! " + Url + " file=" + png + "\n", screen);
        // The file begins with the first four bytes of the PNG signature.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(png).Take(4));
    }

    [Fact]
    public void TiredAdsOffer_BuyButton_TheStoreAnswersUnpaid_CoinsAndNoAdsStayAsTheyWere()
    {
        string data = HostRun.NewDataFolder();
        // A first run creates the profile. The JSON is edited so the tired offer is one level away
        // and both tutorials count as done, then saved for the next run.
        HostRun.Run(data, "wait 8\ntap OkButton\nquit\n");
        JsonNode p = Profile(data);
        p["ShowTiredPanel_WaitLevels"] = 1;
        p["_TutorialsCompleted"] = new JsonArray("Tutorial0", "Tutorial1");
        File.WriteAllText(Path.Combine(data, "ProfileFile.dat"), p.ToJsonString());

        string screen = HostRun.Run(data, "wait 8\ntap PlayButton\nwait 2\ntap BuyButton\nwait 2\nshow\n");
        // The store answers unpaid by default, so the purchase fails and coins and NoAds are
        // unchanged.
        Assert.Contains("store: purchase buy120coins failed: PaymentDeclined", screen);
        Assert.Contains("Canvas/TopBar/Money text=\"100\"", screen);
        Assert.DoesNotContain("TiredAdsPopUp", screen); // it closed when tapped
        Assert.False((bool)Profile(data)["NoAds"]);
        // Index 0 of the currency values is the money, still at the starting 100.
        Assert.Equal(100, (int)Profile(data)["Currency"]["_values"][0]);
    }

    [Fact]
    public void Ads_BannerAfterTheTutorials_HiddenOnLeaving_TiredOfferAtLevel2_InterstitialAtLevel3()
    {
        // One host for the whole sequence, disposed at the end of the using block.
        using (var host = new LiveHost(HostRun.NewDataFolder()))
        {
            string level1 = string.Join("\n", host.Do(NewPlayerInGame + "show"));
            Assert.DoesNotContain("ad: banner", level1); // its tutorials play
            string tutorialsDone = string.Join("\n", host.Do("tap FinishTutorial\nwait 2\ntap FinishTutorial\nwait 2\nshow"));
            Assert.Contains("ad: banner banner-unit 1080x50 at Bottom loaded", tutorialsDone);
            Assert.DoesNotContain("TiredAdsPopUp", tutorialsDone); // one level of two counted
            Solve(host, "SUNFLOWER");
            // Level 2 and its tutorials (hint, then the quests): the second level counted, the offer shows.
            string level2 = string.Join("\n", host.Do("tap ContinueButton\nwait 4\ntap HintButton\nwait 3\ntap QuestButton\nwait 3\ntap CollectQuest1\nwait 2\ntap CloseQuestsButton\nwait 3\nshow"));
            // Leaving level 1 hid the banner, and level 2 shows no interstitial.
            Assert.Contains("ad: banner banner-unit 1080x50 at Bottom hide", level2);
            Assert.DoesNotContain("ad: interstitial interstitial-unit show", level2);
            Assert.Contains("PopUp/AdvancedPopUps/TiredAdsPopUp/Panel/BuyButton", level2);
            // Closes the offer so the level can be solved.
            host.Do("tap CloseButton\nwait 2");
            Solve(host, "RAINBOW");
            string level3 = string.Join("\n", host.Do("tap ContinueButton\nwait 2\nshow"));
            Assert.Contains("ad: interstitial interstitial-unit show", level3);
            // An index of -1, meaning no close record, fails the check as well.
            int closed = level3.IndexOf("interstitial-unit closed");
            Assert.True(closed >= 0 && closed < level3.IndexOf("Bottom show"), level3); // the banner waits for it
            // The tired offer's count saved in the profile is 5 at this point.
            Assert.Equal(5, (int)Profile(host.Data)["ShowTiredPanel_WaitLevels"]);
        }
    }

    [Fact]
    public void Ads_AProfileWithNoAdsGetsNoBannerNorInterstitial()
    {
        string data = HostRun.NewDataFolder();
        HostRun.Run(data, "wait 8\ntap OkButton\nquit\n");
        JsonNode p = Profile(data);
        // NoAds set in the saved profile, with both tutorials done so the banner would otherwise
        // appear.
        p["NoAds"] = true;
        p["_TutorialsCompleted"] = new JsonArray("Tutorial0", "Tutorial1");
        File.WriteAllText(Path.Combine(data, "ProfileFile.dat"), p.ToJsonString());
        string screen = HostRun.Run(data, "wait 8\ntap PlayButton\nwait 4\ntap BackButton\nwait 4\nshow\n");
        Assert.Contains("ad: rewarded rewarded-unit loaded", screen); // the ads did start
        Assert.DoesNotContain("ad: banner", screen);
        Assert.DoesNotContain("ad: interstitial", screen);
    }

    [Fact]
    public void Ads_Offline_LoadsFailAndAreRetriedAdRetriesTimes()
    {
        // offline makes every load fail; within 12 s each unit fails three times and then stops
        // trying.
        string screen = HostRun.Run(HostRun.NewDataFolder(), "offline\nwait 12\nshow\n");
        Assert.Equal(3, Count(screen, "ad: interstitial interstitial-unit failed to load: no network"));
        Assert.Equal(3, Count(screen, "ad: rewarded rewarded-unit failed to load: no network"));
    }

    [Fact]
    public void Facebook_InitialisedAndAppActivatedAtStart_AndActivatedAgainOnResume()
    {
        // Splits at the next command: the first part covers the start, the second the pause and
        // resume.
        string[] screens = HostRun.Run(HostRun.NewDataFolder(), "wait 8\nshow\nnext\npause\nwait 1\nresume\nwait 1\nshow\n").Split("? next\n");
        Assert.Equal(1, Count(screens[0], "facebook: initialized"));
        Assert.Equal(1, Count(screens[0], "facebook: app activated"));
        // Resume activates the app again without initializing again.
        Assert.DoesNotContain("facebook: initialized", screens[1]);
        Assert.Equal(1, Count(screens[1], "facebook: app activated"));
    }

    [Fact]
    public void Analytics_EachReportIsLoggedWithItsValues()
    {
        // Declared outside the using so that host.Log can be read after the host is disposed.
        var host = new LiveHost(HostRun.NewDataFolder());
        string money;
        using (host)
        {
            // Two shares and level 1's two tutorials produce the share reports and level 1's first
            // reports.
            host.Do(NewPlayerInGame + "tap ShareButton\ntap ShareScreenshotButton\nwait 1\ntap FinishTutorial\nwait 2\ntap FinishTutorial\nwait 2");
            Solve(host, "SUNFLOWER");
            // Level 2's hint and quest tutorials, then four more levels solved, which ends on
            // level 6.
            host.Do("tap CollectButton\nwait 4\ntap ContinueButton\nwait 4\ntap HintButton\nwait 3\ntap QuestButton\nwait 3\ntap CloseButton\nwait 2\ntap CloseQuestsButton\nwait 2");
            foreach (string word in new[] { "RAINBOW", "APPLE", "HOUSE", "WATER" })
            {
                Solve(host, word);
                host.Do("tap ContinueButton\nwait 4");
            }
            // Money after level 5; its quoted value, as in text="350", is what level_coins must
            // report.
            money = host.Do("show").First(l => l.StartsWith("Canvas/TopBar/Money"));
            host.Do("tap BackButton\nwait 4");
        }
        // level_aborted is for level 6, left unsolved by the BackButton tap.
        string[] expected = { "share kind=url", "share kind=screenshot", "hints count=0 level_id=1", "first_play level_pos=1 level_id=1",
            "rewarded_offered type=Level level_id=1", "rewarded_viewed type=Level level_id=1", "rewarded_total count=1",
            "hints count=1 level_id=2", "first_play level_pos=5 level_id=5", "level_coins level_id=5 coins=" + money.Split('"')[1],
            "level_aborted tile=0 level=0 level_id=6 coins=0" };
        // Each report must be logged as a whole warning line.
        foreach (string report in expected) Assert.Contains("[Warning] ANALYTICS: " + report + "\n", host.Log);
        // Only one level_coins report in the whole run.
        Assert.Single(Regex.Matches(host.Log, "level_coins"));
    }
}

// In-process: the store switched to paid (test code only) and the rules of products and ads. They
// share the engine's static state: they run alone.
[CollectionDefinition("ShopEngine", DisableParallelization = true)]
public class ShopEngineCollection { }

[Collection("ShopEngine")]
public class ShopRuleTests
{
    // The engine on data's profile: a GameFlow holding it (not started), the currency and purchase
    // managers, the store initialized.
    static GameFlow Game(string data)
    {
        // Starts the engine on the Data folder next to the tests and on the given profile folder,
        // online so the store can initialize. The GameFlow stays inactive and gets the loaded
        // profile before the managers are created. Wait(1) gives the store time to start.
        Engine.Start(Path.Combine(AppContext.BaseDirectory, "Data"), data);
        Engine.Online = true;
        GameObject go = new GameObject("GameFlow");
        go.SetActive(false);
        GameFlow gf = go.AddComponent<GameFlow>();
        GameFlow_Template.i = gf;
        gf.Profile = new Profile(0).Load();
        new GameObject("CurrencyManager").AddComponent<CurrencyManager>();
        new GameObject("IAPManager").AddComponent<IAPManager>();
        Wait(1);
        return gf;
    }

    static void Wait(float seconds) { for (float t = 0; t < seconds; t += Engine.FrameTime) Engine.RunFrame(); }
    /// <summary>
    /// Takes and clears the records, so each call counts only records made since the last one.
    /// </summary>
    static int Records(string part) { return Engine.TakeRecords().Count(r => r.Contains(part)); }

    [Fact]
    public void Buy120Coins_UnpaidRaisesPurchaseFailed_Paid_Gives500CoinsNoAdsAndTheShopQuest_AndSaves()
    {
        string data = HostRun.NewDataFolder();
        HostRun.Run(data, "wait 8\ntap OkButton\nquit\n"); // a player with the Shopper quest open
        GameFlow gf = Game(data);
        IAPManager iap = (IAPManager)IAPManager_Template.i;
        var failed = new List<string>();
        // Records each failure as the product and its reason.
        iap.OnPurchaseFailedEvent += (product, reason) => failed.Add(product + " " + reason);
        iap.Purchase(IAPIds.Buy120Coins);
        Wait(1);
        Assert.Equal(new[] { "Buy120Coins PaymentDeclined" }, failed);
        // The unpaid purchase changed nothing: money is still 100 and NoAds is off.
        Assert.Equal(100, CurrencyManager_Template.i.GetCurrency("Money"));
        Assert.False(gf.Profile.NoAds);

        // Paid is a static switch on the purchasing class; the finally resets it so later
        // purchases fail again.
        UnityPurchasing.Paid = true;
        try
        {
            iap.Purchase(IAPIds.Buy120Coins);
            Wait(1);
        }
        finally { UnityPurchasing.Paid = false; }
        JsonNode saved = JsonNode.Parse(File.ReadAllText(Path.Combine(data, "ProfileFile.dat")));
        // 100 starting coins plus the pack's 500 make 600, saved to the file by the purchase.
        Assert.Equal(600, (int)saved["Currency"]["_values"][0]);
        Assert.True((bool)saved["NoAds"]);
        Assert.Contains(saved["Quests"]["_CompletedQuestList"].AsArray(), q => (string)q["_Title_Key"] == "<Q_SHOP_T>");
        // The paid purchase raised no second failure.
        Assert.Single(failed);
    }

    [Fact]
    public void Products_TheCoinPacksRemoveAdsUntilTheProfileHasNoAds_SharingNever_AndEachPaysItsCoins()
    {
        GameFlow gf = Game(HostRun.NewDataFolder());
        IAPManager_Template iap = IAPManager_Template.i;
        string[] packs = { IAPIds.Buy120Coins, IAPIds.Buy1100Coins, IAPIds.Buy5200Coins };
        // The coin packs count as removing ads only while the profile lacks NoAds, and sharing
        // never does.
        Assert.All(packs, id => Assert.True(iap.ContainsNoAds(id)));
        Assert.False(iap.ContainsNoAds(IAPIds.FBShare));
        gf.Profile.NoAds = true;
        Assert.All(packs, id => Assert.False(iap.ContainsNoAds(id)));
        // Coins per id, in order: the three packs, then sharing, then an unknown id, which gives
        // 0.
        Assert.Equal(new[] { 500, 6000, 30000, 100, 0 },
            packs.Append(IAPIds.FBShare).Append("Unknown").Select(iap.AmountOfCoinsGained));
    }

    [Fact]
    public void AdManager_InterstitialFromLevel3EveryThird_NotInATutorialNorWithNoAds_TiredOfferCountsDownOnceALevel()
    {
        GameFlow gf = Game(HostRun.NewDataFolder());
        AdManager_Template ads = new GameObject("AdManager").AddComponent<AdManager_Template>();
        // No consent question first; no rewarded video (the SDK's one video would stay loaded for other tests).
        string country = EuUserCheck.Country;
        EuUserCheck.Country = "US";
        EconomySettings.Get.UseRewarded = false;
        // Initialize runs with the temporary country and flag; both are restored in finally
        // whatever happens.
        try { ads.Initialize(); }
        finally { EuUserCheck.Country = country; EconomySettings.Get.UseRewarded = true; }
        Wait(1);
        Engine.TakeRecords();
        var shown = new List<int>();
        for (int level = 1; level <= 9; level++)
        {
            // Level 6 is passed true, as a tutorial level. Every third level from 3 would give 3,
            // 6 and 9, but 6 is skipped, leaving 3 and 9.
            ads.CheckInterstitial(level, level == 6);
            if (Records("interstitial-unit show") == 1) shown.Add(level);
            // WaitInterstitial is set only on a level whose ad showed, and has cleared after the
            // next second of frames.
            Assert.Equal(shown.Contains(level), LoadingScreenManager.WaitInterstitial);
            Wait(1);
            Assert.False(LoadingScreenManager.WaitInterstitial);
        }
        Assert.Equal(new[] { 3, 9 }, shown);
        // The profile counts the two interstitials shown.
        Assert.Equal(2, gf.Profile.NumberOfIntertitials);

        var left = new List<int>();
        // Level 1 repeated does not count down again. Level 2 brings the count to 0, which shows
        // the offer and resets the count to 5, and level 3 takes it to 4.
        foreach (int level in new[] { 1, 1, 2, 3 })
        {
            ads.CheckTiredPopUp(level);
            left.Add(gf.Profile.ShowTiredPanel_WaitLevels);
        }
        Assert.Equal(new[] { 1, 1, 5, 4 }, left); // at 0 the offer shows and the count starts again

        gf.Profile.NoAds = true;
        // With NoAds, neither level 12's interstitial (a multiple of 3) nor level 4's countdown
        // happens.
        ads.CheckInterstitial(12, false);
        ads.CheckTiredPopUp(4);
        Assert.Equal(0, Records("interstitial-unit show"));
        Assert.Equal(4, gf.Profile.ShowTiredPanel_WaitLevels);
    }

    [Fact]
    public void AdBanner_AFailedLoadIsRetriedAsTold_ThenNeitherLoadedNorShown_SoTheNextShowLoadsIt()
    {
        Game(HostRun.NewDataFolder());
        var callbacks = new GameObject("AdManager").AddComponent<AdManager_Template>();
        var banner = new GameObject("Banner").AddComponent<Ad_Banner>();
        // Asks for 3 load attempts, 2 s apart, for this unit.
        banner.Initialize(true, false, BannerAdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Bottom, "unit", 3, 2f,
            new GoogleMobileAds.Api.AdRequest.Builder().Build(), callbacks);
        // Offline, so every load fails; restored in finally.
        Engine.Online = false;
        try
        {
            Engine.TakeRecords();
            banner.LoadAd();
            Wait(7);
            Assert.Equal(3, Records("banner unit 1080x50 at Bottom load"));
            // After the last failed attempt the banner is neither loading, loaded nor shown.
            Assert.True(!banner.is_Loading && !banner.is_loaded && !banner.Banner_Shown);
        }
        finally { Engine.Online = true; }
        // Back online, showing it starts a fresh load, which succeeds and shows the banner.
        banner.Banner_Show();
        Wait(1);
        Assert.Equal(1, Records("Bottom loaded"));
        Assert.True(banner.is_loaded && banner.Banner_Shown);
    }

    [Fact]
    public void AdVideo_OfflineLoadsRetryEveryRetryTimeAsManyTimesAsTold_ZeroMeansForever_AndALoadEndsTheLoop()
    {
        Game(HostRun.NewDataFolder());
        var callbacks = new GameObject("AdManager").AddComponent<AdManager_Template>();
        var ad = new GameObject("Interstitial").AddComponent<Ad_Video_Interstitial>();
        // 3 load attempts, 2 s apart, for this interstitial.
        ad.Initialize(new GoogleMobileAds.Api.AdRequest.Builder().Build(), true, false, 3, 2f, "unit", callbacks);
        Engine.Online = false;
        try
        {
            Engine.TakeRecords();
            Assert.Equal(LoadAdResponse.Started, ad.LoadAd());
            // A second call while loading reports Loading and starts no second loop.
            Assert.Equal(LoadAdResponse.Loading, ad.LoadAd());
            Wait(1);
            // Each count covers only loads since the previous Records call: one by 1 s, one more
            // by 3 s, and one more in the next 10 s.
            Assert.Equal(1, Records("interstitial unit load"));
            Wait(2);
            Assert.Equal(1, Records("interstitial unit load"));
            Wait(10);
            Assert.Equal(1, Records("interstitial unit load")); // three in all, then it gives up
            Assert.False(ad.is_Loading);

            // 0 asks for unlimited retries. With one load every 2 s, 21 s gives 11 loads, at about
            // 0, 2, ... 20 s, and it is still loading.
            ad.LoadAd(false, 0);
            Wait(21);
            Assert.Equal(11, Records("interstitial unit load"));
            Assert.True(ad.is_Loading);
            // Back online, the next attempt loads within 3 s and ends the loop, so no loads follow
            // in the next 10 s.
            Engine.Online = true;
            Wait(3);
            Assert.True(ad.is_loaded);
            Assert.False(ad.is_Loading);
            Engine.TakeRecords();
            Wait(10);
            Assert.Equal(0, Records("interstitial unit load"));
        }
        finally { Engine.Online = true; }
    }
}
