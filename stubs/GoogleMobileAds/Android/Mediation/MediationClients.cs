// Stand-in for the Google Mobile Ads mediation adapters' Android clients
// (GoogleMobileAds.Android.Mediation.*): each records the consent it is given.
using GoogleMobileAds.Common.Mediation.AppLovin;
using GoogleMobileAds.Common.Mediation.IronSource;
using GoogleMobileAds.Common.Mediation.Tapjoy;
using GoogleMobileAds.Common.Mediation.UnityAds;
using UnityEngine;

namespace GoogleMobileAds.Android.Mediation.AppLovin
{
	public class AppLovinClient : IAppLovinClient
	{
		public static AppLovinClient Instance { get; } = new AppLovinClient();

		/// <summary>
		/// Only records; the real client starts the AppLovin SDK on Android.
		/// </summary>
		public void Initialize()
		{
			Engine.Record("ad", "AppLovin initialized");
		}

		public void SetHasUserConsent(bool hasUserConsent)
		{
			Engine.Record("ad", "consent AppLovin has user consent=" + hasUserConsent);
		}

		public void SetIsAgeRestrictedUser(bool isAgeRestrictedUser)
		{
			Engine.Record("ad", "consent AppLovin age restricted=" + isAgeRestrictedUser);
		}
	}
}

namespace GoogleMobileAds.Android.Mediation.IronSource
{
	public class IronSourceClient : IIronSourceClient
	{
		public static IronSourceClient Instance { get; } = new IronSourceClient();

		public void SetConsent(bool consent)
		{
			Engine.Record("ad", "consent IronSource consent=" + consent);
		}
	}
}

namespace GoogleMobileAds.Android.Mediation.Tapjoy
{
	public class TapjoyClient : ITapjoyClient
	{
		public static TapjoyClient Instance { get; } = new TapjoyClient();

		public void SetUserConsent(string consentString)
		{
			Engine.Record("ad", "consent Tapjoy user consent=" + consentString);
		}

		public void SubjectToGDPR(bool gdprApplicability)
		{
			Engine.Record("ad", "consent Tapjoy subject to GDPR=" + gdprApplicability);
		}
	}
}

namespace GoogleMobileAds.Android.Mediation.UnityAds
{
	public class UnityAdsClient : IUnityAdsClient
	{
		public static UnityAdsClient Instance { get; } = new UnityAdsClient();

		public void SetGDPRConsentMetaData(bool consent)
		{
			Engine.Record("ad", "consent UnityAds GDPR consent=" + consent);
		}
	}
}
