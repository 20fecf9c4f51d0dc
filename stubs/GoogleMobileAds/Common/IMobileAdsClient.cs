namespace GoogleMobileAds.Common
{
	using System;
	using GoogleMobileAds.Api;

	// The interface that defines the communication interface that an mobile ads 
	// client needs to implement.
	public interface IMobileAdsClient
	{
		/// <summary>
		/// Sets up the Google mobile ads SDK by providing the AdMob app ID.
		/// </summary>
		/// <param name="appId">AdMob app ID. The publisher has to be provided and
		/// valid.</param>
		void Initialize(string appId);

		/// <summary>
		/// Sets up the Google mobile ads SDK.
		/// </summary>
		/// <param name="initCompleteAction">Callback to execute when the GMA SDK has
		/// successfully initialized. Also executes if the SDK has previously been
		/// initialized.</param>
		void Initialize(Action<InitializationStatus> initCompleteAction);

		/// <summary>
		/// Sets the volume for app-level audio control.
		/// </summary>
		void SetApplicationVolume(float volume);

		/// <summary>
		/// Sets the whether app audio is muted at app-level.
		/// </summary>
		void SetApplicationMuted(bool muted);

		/// <summary>
		/// Sets whether the app running on iOS requires pausing when the app
		/// moves to the background (that is, whether the audio output is shared with
		/// other apps or system audio).
		/// </summary>
		void SetiOSAppPauseOnBackground(bool pause);
	}
}
