/*
 * Declares the one call that passes a GDPR consent flag to Unity Ads mediation as metadata.
 */
namespace GoogleMobileAds.Common.Mediation.UnityAds
{
	using GoogleMobileAds.Api;

	public interface IUnityAdsClient
	{
		#region Consent Info

		/// <summary>
		/// Sets the GDPR consent meta data.
		/// </summary>
		/// <param name="consent">If set to <c>true</c> consent.</param>
		void SetGDPRConsentMetaData(bool consent);

		#endregion
	}
}
