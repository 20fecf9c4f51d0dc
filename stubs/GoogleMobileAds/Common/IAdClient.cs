/*
 * Declares the client-side contracts for loading ads through a loader and for reading a loaded
 * custom native template ad. After LoadAd, the loader reports through its two events, and the
 * template client gives access to the ad's assets by string key. It returns text or image bytes
 * for each key and reports clicks and impressions back.
 */
namespace GoogleMobileAds.Common
{
	using GoogleMobileAds.Api;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Ad loader client interface.
	/// </summary>
	public interface IAdLoaderClient
	{
		/// <summary>
		/// Handlers follow the EventHandler&lt;T&gt; shape, receiving the sender and the failure
		/// details in AdFailedToLoadEventArgs.
		/// </summary>
		event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

		/// <summary>
		/// Loads the ad.
		/// </summary>
		void LoadAd(AdRequest request);
	}

	/// <summary>
	/// Custom native template client interface.
	/// </summary>
	public interface ICustomNativeTemplateClient
	{
		/// <summary>
		/// Gets the template identifier.
		/// </summary>
		string GetTemplateId();

		/// <summary>
		/// Gets the image byte array.
		/// </summary>
		/// <returns>The image byte array.</returns>
		byte[] GetImageByteArray(string key);

		/// <summary>
		/// Gets the available asset names.
		/// </summary>
		/// <returns>The available asset names.</returns>
		List<string> GetAvailableAssetNames();

		/// <summary>
		/// Gets the text.
		/// </summary>
		/// <returns>The text.</returns>
		string GetText(string key);

		/// <summary>
		/// Performs the click.
		/// </summary>
		void PerformClick(string assetName);

		/// <summary>
		/// Records the impression.
		/// </summary>
		void RecordImpression();
	}
}
