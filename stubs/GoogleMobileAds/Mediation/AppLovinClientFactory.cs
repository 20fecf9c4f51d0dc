/*
 * Gives callers the AppLovin mediation client through the shared IAppLovinClient interface, so
 * code outside the Android namespace never names the concrete class. The static AppLovinInstance
 * method does no work of its own: it returns AppLovinClient.Instance from the Android mediation
 * namespace directly. The empty constructor is never needed, because the accessor is static.
 */
namespace GoogleMobileAds.Mediation
{
    using GoogleMobileAds.Android.Mediation.AppLovin;
    using GoogleMobileAds.Common.Mediation.AppLovin;

    /// <summary>
    /// A client factory for creating the correct AppLovin client based on the target platform.
    /// </summary>
    public class AppLovinClientFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AppLovinClientFactory"/> class.
        /// </summary>
        public AppLovinClientFactory()
        { }

        // Disable the warning for elements declared snake case as that is how Android has implemented their AppLovin Mediation package.
        #pragma warning disable IDE1006
        /// <summary>
        /// Creates the correct client based on the target platform.
        /// </summary>
        /// <returns>Platform specific implementation of <see cref="IAppLovinClient"/></returns>
        public static IAppLovinClient AppLovinInstance()
        {
            // The result is whatever AppLovinClient.Instance yields; no client is built or
            // configured here.
            return AppLovinClient.Instance;
        }
        #pragma warning restore IDE1006
    }
}
