/*
 * Gives callers the Unity Ads mediation client through the shared IUnityAdsClient interface, so
 * calling code depends only on the common contract. The static UnityAdsInstance method does no
 * work of its own: it returns UnityAdsClient.Instance from the Android mediation namespace
 * directly. The empty constructor is never needed, because the accessor is static.
 */
namespace GoogleMobileAds.Mediation
{
    using GoogleMobileAds.Android.Mediation.UnityAds;
    using GoogleMobileAds.Common.Mediation.UnityAds;

    /// <summary>
    /// A client factory for creating the correct Unity Ads client based on the target platform.
    /// </summary>
    public class UnityAdsClientFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnityAdsClientFactory"/> class.
        /// </summary>
        public UnityAdsClientFactory()
        { }

        // Disable the warning for elements declared snake case as that is how Android has implemented their Unity Ads Mediation package.
        #pragma warning disable IDE1006
        /// <summary>
        /// Creates the correct client based on the target platform.
        /// </summary>
        /// <returns>Platform specific implementation of <see cref="IUnityAdsClient"/></returns>
        public static IUnityAdsClient UnityAdsInstance()
        {
            // The result is whatever UnityAdsClient.Instance yields; no client is built or
            // configured here.
            return UnityAdsClient.Instance;
        }
        #pragma warning restore IDE1006
    }
}
