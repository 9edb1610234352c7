namespace NFTMarket.Customer.Web.Client.Business.Models
{
    /// <summary>
    /// App-wide settings and state, one instance for the app.
    /// </summary>
    public interface IAppSettingsModel
    {
        /// <summary>
        /// Visited addresses, oldest first; the current page is the last entry.
        /// </summary>
        List<string> NavigationHistory { get; }

        /// <summary>
        /// Drops the oldest entries so that one more entry still fits the fixed size.
        /// </summary>
        void NavigationEnsureSize();

        /// <summary>
        /// True when there is an entry before the current one.
        /// </summary>
        bool NavigationCanNavigateBack { get; }

        bool IsMobile { get; set; }

        /// <summary>
        /// Whether wallets work on the live network rather than the test network.
        /// </summary>
        bool IsLiveNetwork { get; }
    }
}
