// Stand-in for the Google Mobile Ads SDK's ad formats (GoogleMobileAds.Api): BannerView,
// InterstitialAd and RewardBasedVideoAd. A load is answered on a later frame: it succeeds while
// the device is online and fails offline. Showing raises the events the device's ad would raise.
// Every load, show and hide is recorded for the host.
using System;
using System.Collections;
using StandIns;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	internal static class AdLoads
	{
		internal static void Load(string ad, AdRequest request, Func<bool> alive, Action loaded, Action<AdFailedToLoadEventArgs> failed)
		{
			Engine.Record("ad", ad + " load" + request.Describe());
			VendorRunner.Later(() =>
			{
				if (!alive()) return;
				if (VendorRunner.Online)
				{
					Engine.Record("ad", ad + " loaded");
					loaded();
					return;
				}
				Engine.Record("ad", ad + " failed to load: no network");
				failed(new AdFailedToLoadEventArgs { Message = "Network Error" });
			});
		}
	}

	public class BannerView
	{
		readonly string name;
		bool destroyed;

		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			name = "banner " + adUnitId + " " + adSize.Describe() + " at " + position;
		}

		// A loaded banner shows itself.
		public void LoadAd(AdRequest request)
		{
			AdLoads.Load(name, request, () => !destroyed,
				() => OnAdLoaded?.Invoke(this, EventArgs.Empty),
				e => OnAdFailedToLoad?.Invoke(this, e));
		}

		public void Show()
		{
			Engine.Record("ad", name + " show");
		}

		public void Hide()
		{
			Engine.Record("ad", name + " hide");
		}

		public void Destroy()
		{
			destroyed = true;
			Engine.Record("ad", name + " destroyed");
		}
	}

	public class InterstitialAd
	{
		readonly string name;
		bool loaded, destroyed;

		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public InterstitialAd(string adUnitId)
		{
			name = "interstitial " + adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			AdLoads.Load(name, request, () => !destroyed,
				() => { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); },
				e => OnAdFailedToLoad?.Invoke(this, e));
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		// An interstitial shows once: it opens on the next frame and is closed the frame after.
		public void Show()
		{
			if (!loaded || destroyed)
			{
				Engine.Record("ad", name + " not shown: not loaded");
				return;
			}
			loaded = false;
			Engine.Record("ad", name + " show");
			VendorRunner.Run(Showing());
		}

		IEnumerator Showing()
		{
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			yield return null;
			Engine.Record("ad", name + " closed");
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			destroyed = true;
			loaded = false;
		}
	}

	public class RewardBasedVideoAd
	{
		// The reward the stand-in's ad unit gives (on a device it is set in the ad unit's settings).
		public static string StandInRewardType = "coins";
		public static double StandInRewardAmount = 1;

		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

		string name = "rewarded";
		bool loaded;

		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed, OnAdLeavingApplication;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;

		RewardBasedVideoAd()
		{
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			name = "rewarded " + adUnitId;
			AdLoads.Load(name, request, () => true,
				() => { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); },
				e => OnAdFailedToLoad?.Invoke(this, e));
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		// The video opens and starts on the next frame, plays to its end and rewards the player on the
		// frame after, then closes.
		public void Show()
		{
			if (!loaded)
			{
				Engine.Record("ad", name + " not shown: not loaded");
				return;
			}
			loaded = false;
			Engine.Record("ad", name + " show");
			VendorRunner.Run(Showing());
		}

		IEnumerator Showing()
		{
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdStarted?.Invoke(this, EventArgs.Empty);
			yield return null;
			Engine.Record("ad", name + " rewarded " + StandInRewardAmount + " " + StandInRewardType);
			OnAdRewarded?.Invoke(this, new Reward { Type = StandInRewardType, Amount = StandInRewardAmount });
			Engine.Record("ad", name + " closed");
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}
