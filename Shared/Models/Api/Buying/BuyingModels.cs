using NFTMarket.Customer.Web.Shared.Enums;

namespace NFTMarket.Customer.Web.Shared.Models.Api.Buying
{
    /// <summary>
    /// Both the request and the answer of the can-buy check, and the model of the checkout form.
    /// </summary>
    public class CanBuyCheckRequestModel
    {
        public string ListingGuid { get; set; } = string.Empty;
        public string NftGuid { get; set; } = string.Empty;
        public string NftName { get; set; } = string.Empty;
        public string NftCreator { get; set; } = string.Empty;
        public Blockchain Chain { get; set; }
        public string ChainId { get; set; } = string.Empty;
        /// <summary>
        /// The chain the buyer chose to mint on, for a buyer's-choice listing.
        /// </summary>
        public Blockchain? BuyersChoiceChain { get; set; }
        public bool IsOriginalBuyersChoice { get; set; }
        public bool IsLataMinting { get; set; }
        public bool IsCanBuy { get; set; }
        public bool IsNavigateToSignIn { get; set; }
        /// <summary>
        /// Set when the answer carries a message to show; the purchase then stops.
        /// </summary>
        public string? ResultUiMessageType { get; set; }
        public string ResultUiMessage { get; set; } = string.Empty;
        public int QuantityAvailable { get; set; }
        public int QuantityRequested { get; set; }
        public decimal Price { get; set; }
        public string CurrencyFormat { get; set; } = string.Empty;
        public decimal PriceUsd { get; set; }
        public string PriceUsdFormat { get; set; } = string.Empty;
        public decimal PricePrivezo { get; set; }
        public string SocialMediaMessage { get; set; } = string.Empty;
    }

    public class BuyersChoiceChainsModel
    {
        public List<Blockchain> Chains { get; set; } = new();
    }

    /// <summary>
    /// The purchase transaction the wallet is to sign.
    /// </summary>
    public class BuyTransactionToSignModel
    {
        public bool IsSuccess { get; set; }
        public string TransactionHash { get; set; } = string.Empty;
        public string ChainId { get; set; } = string.Empty;
        public string FromWalletAddress { get; set; } = string.Empty;
        public string ContractAddress { get; set; } = string.Empty;
        public string Value { get; set; } = string.Empty;
    }

    public class CompletePurchaseModel
    {
        public string ListingGuid { get; set; } = string.Empty;
        public string TransactionHash { get; set; } = string.Empty;
    }
}
