/*
 * Declares the single call that passes user consent to ironSource mediation.
 */
namespace GoogleMobileAds.Common.Mediation.IronSource
{
	using GoogleMobileAds.Api;

	public interface IIronSourceClient
	{
		/// <summary>
		/// Sets the consent.
		/// </summary>
		void SetConsent(bool consent);
	}
}
