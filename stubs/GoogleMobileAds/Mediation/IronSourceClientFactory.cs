/*
 * Gives callers the IronSource mediation client through the shared IIronSourceClient interface, so
 * calling code depends only on the common contract. The static IronSourceInstance method does no
 * work of its own: it returns IronSourceClient.Instance from the Android mediation namespace
 * directly. The empty constructor is never needed, because the accessor is static.
 */
namespace GoogleMobileAds.Mediation
{
    using GoogleMobileAds.Android.Mediation.IronSource;
    using GoogleMobileAds.Common.Mediation.IronSource;

    /// <summary>
    /// A client factory for creating the correct IronSource client based on the target platform.
    /// </summary>
    public class IronSourceClientFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IronSourceClientFactory"/> class.
        /// </summary>
        public IronSourceClientFactory()
        { }

        // Disable the warning for elements declared snake case as that is how Android has implemented their IronSource Mediation package.
        #pragma warning disable IDE1006
        /// <summary>
        /// Creates the correct client based on the target platform.
        /// </summary>
        /// <returns>Platform specific implementation of <see cref="IIronSourceClient"/></returns>
        public static IIronSourceClient IronSourceInstance()
        {
            // The result is whatever IronSourceClient.Instance yields; no client is built or
            // configured here.
            return IronSourceClient.Instance;
        }
        #pragma warning restore IDE1006
    }
}
