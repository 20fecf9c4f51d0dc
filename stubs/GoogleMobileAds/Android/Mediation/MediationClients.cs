// Stand-in for the Google Mobile Ads mediation adapters' Android clients
// (GoogleMobileAds.Android.Mediation.*): each keeps the consent it is given, readable, and records it.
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

		public bool Initialized { get; private set; }
		public bool? HasUserConsent { get; private set; }
		public bool? IsAgeRestrictedUser { get; private set; }

		public void Initialize()
		{
			Initialized = true;
			Engine.Record("ad", "AppLovin initialized");
		}

		public void SetHasUserConsent(bool hasUserConsent)
		{
			HasUserConsent = hasUserConsent;
			Engine.Record("ad", "consent AppLovin has user consent=" + hasUserConsent);
		}

		public void SetIsAgeRestrictedUser(bool isAgeRestrictedUser)
		{
			IsAgeRestrictedUser = isAgeRestrictedUser;
			Engine.Record("ad", "consent AppLovin age restricted=" + isAgeRestrictedUser);
		}
	}
}

namespace GoogleMobileAds.Android.Mediation.IronSource
{
	public class IronSourceClient : IIronSourceClient
	{
		public static IronSourceClient Instance { get; } = new IronSourceClient();

		public bool? Consent { get; private set; }

		public void SetConsent(bool consent)
		{
			Consent = consent;
			Engine.Record("ad", "consent IronSource consent=" + consent);
		}
	}
}

namespace GoogleMobileAds.Android.Mediation.Tapjoy
{
	public class TapjoyClient : ITapjoyClient
	{
		public static TapjoyClient Instance { get; } = new TapjoyClient();

		public string UserConsent { get; private set; }
		public bool? SubjectToGdpr { get; private set; }

		public void SetUserConsent(string consentString)
		{
			UserConsent = consentString;
			Engine.Record("ad", "consent Tapjoy user consent=" + consentString);
		}

		public void SubjectToGDPR(bool gdprApplicability)
		{
			SubjectToGdpr = gdprApplicability;
			Engine.Record("ad", "consent Tapjoy subject to GDPR=" + gdprApplicability);
		}
	}
}

namespace GoogleMobileAds.Android.Mediation.UnityAds
{
	public class UnityAdsClient : IUnityAdsClient
	{
		public static UnityAdsClient Instance { get; } = new UnityAdsClient();

		public bool? GDPRConsent { get; private set; }

		public void SetGDPRConsentMetaData(bool consent)
		{
			GDPRConsent = consent;
			Engine.Record("ad", "consent UnityAds GDPR consent=" + consent);
		}
	}
}
