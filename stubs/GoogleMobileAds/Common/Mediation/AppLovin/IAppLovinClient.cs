/*
 * Declares the calls a platform client passes on to the AppLovin mediation SDK: one starts it, and
 * two set the user's consent and age-restriction flags.
 */
namespace GoogleMobileAds.Common.Mediation.AppLovin
{

	/// <summary>
	/// Both flags are plain booleans that are only written, so callers must settle the user's
	/// status first; nothing here reads the values back.
	/// </summary>
	public interface IAppLovinClient
	{
		#region Initialization and Consent Info

		/// <summary>
		/// Initializes the global AppLovin SDK.
		/// </summary>
		void Initialize();

		/// <summary>
		/// Sets whether or not the user has granted consent.
		/// </summary>
		/// <param name="hasUserConsent">If <c>true</c> has user consent.</param>
		/// <see cref="https://developers.google
		/// .com/admob/unity/mediation/applovin#eu_user_consent_requirements"/>
		void SetHasUserConsent(bool hasUserConsent);

		/// <summary>
		/// Sets whether or not the user is age-restricted for purposes of the
		/// United States Children's Online Privacy Protection Act (COPPA).
		/// </summary>
		/// <param name="isAgeRestrictedUser">If <c>true</c> is age restricted
		/// user.</param>
		/// <see
		/// cref="https://developers.google.com/admob/unity/mediation/applovin#coppa_support"/>
		void SetIsAgeRestrictedUser(bool isAgeRestrictedUser);

		#endregion
	}
}
