/*
 * Holds app-wide state: IsLiveNetwork, read once from configuration; IsMobile, which callers set;
 * and a bounded list of visited addresses that callers trim with NavigationEnsureSize before they
 * append.
 */
using Microsoft.Extensions.Configuration;

namespace NFTMarket.Customer.Web.Client.Business.Models
{
    public class AppSettingsModel : IAppSettingsModel
    {
        private const int NavigationMaxSize = 20;

        public AppSettingsModel(IConfiguration configuration)
        {
            // A missing or unparsable value gives false, so the test network is chosen unless
            // configuration says "true".
            IsLiveNetwork = bool.TryParse(configuration["IsLiveNetwork"], out bool isLive) && isLive;
        }

        public List<string> NavigationHistory { get; } = new();

        public void NavigationEnsureSize()
        {
            // Called before each entry is added, so one slot is left free for it.
            int excess = NavigationHistory.Count - (NavigationMaxSize - 1);
            // Example: with 25 entries, excess is 25 - 19 = 6, so 19 remain and the next add
            // brings the count to 20.
            if (excess > 0)
                NavigationHistory.RemoveRange(0, excess);
        }

        public bool NavigationCanNavigateBack => NavigationHistory.Count > 1;

        public bool IsMobile { get; set; }

        public bool IsLiveNetwork { get; }
    }
}
