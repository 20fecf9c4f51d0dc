/*
 * Gives callers the Tapjoy mediation client through the shared ITapjoyClient interface, so calling
 * code depends only on the common contract. The static TapjoyInstance method does no work of its
 * own: it returns TapjoyClient.Instance from the Android mediation namespace directly. The empty
 * constructor is never needed, because the accessor is static.
 */
namespace GoogleMobileAds.Mediation
{
    using GoogleMobileAds.Android.Mediation.Tapjoy;
    using GoogleMobileAds.Common.Mediation.Tapjoy;

    /// <summary>
    /// A client factory for creating the correct Tapjoy client based on the target platform.
    /// </summary>
    public class TapjoyClientFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TapjoyClientFactory"/> class.
        /// </summary>
        public TapjoyClientFactory()
        { }

        // Disable the warning for elements declared snake case as that is how Android has implemented their Tapjoy Mediation package.
        #pragma warning disable IDE1006
        /// <summary>
        /// Creates the correct client based on the target platform.
        /// </summary>
        /// <returns>Platform specific implementation of <see cref="ITapjoyClient"/></returns>
        public static ITapjoyClient TapjoyInstance()
        {
            // The result is whatever TapjoyClient.Instance yields; no client is built or
            // configured here.
            return TapjoyClient.Instance;
        }
        #pragma warning restore IDE1006
    }
}
