/*
 * Holds one share link per network, each an empty string until it is set.
 */
namespace NFTMarket.Customer.Web.Shared.Models
{
    public class SocialLinksModel
    {
        public string Twitter { get; set; } = string.Empty;
        public string Facebook { get; set; } = string.Empty;
        public string Telegram { get; set; } = string.Empty;
    }
}
