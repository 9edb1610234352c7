using System.Text.Json;
using System.Text.Json.Serialization;
using NFTMarket.Customer.Web.Shared.Enums;

namespace MarketServer
{
    /// <summary>
    /// The shape of data.json, and the server's state once loaded.
    /// </summary>
    public class MarketData
    {
        public const string Placeholder = "/img/placeholder.svg";

        public decimal PrivezoUsd { get; set; }
        public Dictionary<Blockchain, ChainInfo> Chains { get; set; } = new();
        public List<User> Users { get; set; } = new();
        public List<Collection> Collections { get; set; } = new();
        public List<Nft> Nfts { get; set; } = new();

        public static MarketData Load(string path)
        {
            JsonSerializerOptions options = new(JsonSerializerDefaults.Web);
            options.Converters.Add(new JsonStringEnumConverter());
            return JsonSerializer.Deserialize<MarketData>(File.ReadAllText(path), options)!;
        }
    }

    public class ChainInfo
    {
        public string Currency { get; set; } = "";
        public decimal UsdRate { get; set; }
        public string ChainId { get; set; } = "";
        public string Contract { get; set; } = "";
    }

    public class User
    {
        public string UserName { get; set; } = "";
        public string DisplayName { get; set; } = "";
        public string Avatar { get; set; } = MarketData.Placeholder;
        public string CoverPhoto { get; set; } = MarketData.Placeholder;
        public bool IsVerified { get; set; }
        public bool IsFeatured { get; set; }
        public Dictionary<Blockchain, string> Wallets { get; set; } = new();
    }

    public class Collection
    {
        public string Guid { get; set; } = "";
        public string Name { get; set; } = "";
        public string Owner { get; set; } = "";
        public string CoverImage { get; set; } = MarketData.Placeholder;
        public bool IsFeatured { get; set; }
        public bool IsExclusive { get; set; }
        public List<string> Tags { get; set; } = new();
        public DateTime CreatedDate { get; set; }
        public int Views { get; set; }
        public HashSet<string> FavoritedBy { get; set; } = new();
        public decimal PercentageChange { get; set; }
    }

    /// <summary>
    /// An NFT. Without a TokenId it is not minted yet (buyer's choice or lata-minted).
    /// </summary>
    public class Nft
    {
        public string Guid { get; set; } = "";
        public string Name { get; set; } = "";
        public string? Collection { get; set; }
        public NftItemCategory Category { get; set; }
        public string FileType { get; set; } = "svg+xml";
        public string MediaUrl { get; set; } = MarketData.Placeholder;
        public Blockchain Chain { get; set; }
        public string TokenId { get; set; } = "";
        public string Creator { get; set; } = "";
        public Dictionary<string, int> Owners { get; set; } = new();
        public DateTime CreatedDate { get; set; }
        public int Views { get; set; }
        public HashSet<string> FavoritedBy { get; set; } = new();
        public List<string> Tags { get; set; } = new();
        public bool IsFeatured { get; set; }
        public bool IsExclusive { get; set; }
        public bool HasUnlockableContent { get; set; }
        public Listing? Listing { get; set; }

        public bool IsMinted => TokenId != "";
        public int Owned(string? user)
            => Owners.Where(o => string.Equals(o.Key, user, StringComparison.OrdinalIgnoreCase)).Sum(o => o.Value);
    }

    /// <summary>
    /// A sale offer of some units of an NFT by one seller.
    /// </summary>
    public class Listing
    {
        public string Guid { get; set; } = "";
        public string Seller { get; set; } = "";
        public bool IsFixedPrice { get; set; }
        public decimal FixedPrice { get; set; }
        public int Quantity { get; set; }
        public bool IsOpenForOffers { get; set; }
        public bool IsLataMinting { get; set; }
        public DateTime? DurationEnd { get; set; }
    }
}
