/*
 * Profile shapes: a wallet's public key paired with the chain it belongs to, and the image and
 * display name shown for a user.
 */
using NFTMarket.Customer.Web.Shared.Enums;

namespace NFTMarket.Customer.Web.Shared.Models.Api.Profile
{
    public class WalletModel
    {
        public Blockchain Chain { get; set; }
        public string PublicKey { get; set; } = string.Empty;
    }

    public class UserProfileModel
    {
        public string ImageUrlProfile { get; set; } = string.Empty;
        public string DisplayName { get; set; } = string.Empty;
    }
}
