namespace GoogleMobileAds.Common
{
	using GoogleMobileAds.Api;

	/// <summary>
	/// Initialization status client interface.
	/// </summary>
	internal interface IInitializationStatusClient
	{
		/// <summary>
		/// Gets the status of the adapter with the given class name.
		/// </summary>
		AdapterStatus getAdapterStatusForClassName(string className);
	}
}
