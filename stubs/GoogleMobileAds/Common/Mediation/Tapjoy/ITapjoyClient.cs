/*
 * Declares how consent reaches Tapjoy mediation: a consent string, plus a separate flag for
 * whether GDPR applies.
 */
#region

using GoogleMobileAds.Api;

#endregion

namespace GoogleMobileAds.Common.Mediation.Tapjoy
{
	public interface ITapjoyClient
	{
		#region Consent Info

		/// <summary>
		/// Informs Tapjoy SDK of user's consent.
		/// </summary>
		void SetUserConsent(string consentString);

		/// <summary>
		/// Informs Tapjoy SDK whether the user's request is subject to GDPR.
		/// </summary>
		void SubjectToGDPR(bool gdprApplicability);

		#endregion
	}
}
