/*
 * Data shapes for the NFT and collection grids, their searches and a short token reference. The
 * only logic is NftItemGridSearchModel.IsSearch. Grid rows nest their current listing in
 * GridListingDetailModel. The item search is sent as a request body and also written to the
 * address through ToQuerystring.
 */
using NFTMarket.Customer.Web.Shared.Enums;

namespace NFTMarket.Customer.Web.Shared.Models.Api.Nfts
{
    /// <summary>
    /// One card of the collections grid, as the server sends it.
    /// </summary>
    public class NftCollectionGridModel
    {
        public string Guid { get; set; } = string.Empty;
        public string Url { get; set; } = string.Empty;
        public string CoverImageUrl { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string OwnerUserName { get; set; } = string.Empty;
        public string OwnerAvatar { get; set; } = string.Empty;
        /// <summary>
        /// Kept as text, so it is shown as received and is not used in arithmetic.
        /// </summary>
        public string CollectionValue { get; set; } = string.Empty;
        /// <summary>
        /// Nullable, unlike the item grid's Chain, so a collection row may carry no chain at all.
        /// </summary>
        public Blockchain? Chain { get; set; }
        public decimal PercentageChange { get; set; }
        public int Favorites { get; set; }
        public bool IsFavorited { get; set; }
        public bool IsFeatured { get; set; }
        public bool IsExclusive { get; set; }
        public bool IsOwner { get; set; }
        public bool IsVerified { get; set; }
        public bool IsMultiChain { get; set; }
    }

    /// <summary>
    /// Collection grid filters. Through ToQuerystring, a null Username or Chain is left out and
    /// IsExclusiveOnly is written only when true.
    /// </summary>
    public class NftCollectionGridSearchModel
    {
        /// <summary>
        /// The user whose collections are shown, set by the page rather than by a filter.
        /// </summary>
        public string? UsernameExplicit { get; set; }
        public string? Username { get; set; }
        public Blockchain? Chain { get; set; }
        public bool IsExclusiveOnly { get; set; }
        /// <summary>
        /// Starts empty rather than null, so tags can be added without a null check; an empty list
        /// writes no query pair.
        /// </summary>
        public List<string> Tags { get; set; } = new();
    }

    /// <summary>
    /// One card of the NFT grid; ListingDetail starts as an empty listing, so its members can be
    /// read without a null check.
    /// </summary>
    public class NftItemGridModel
    {
        public string Guid { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string CollectionName { get; set; } = string.Empty;
        public string ContractAddress { get; set; } = string.Empty;
        public string TokenId { get; set; } = string.Empty;
        public string CreatorName { get; set; } = string.Empty;
        public string CreatorAvatar { get; set; } = string.Empty;
        public string AltText { get; set; } = string.Empty;
        public string MediaUrl { get; set; } = string.Empty;
        public string MediaUrlPreview { get; set; } = string.Empty;
        public string FileType { get; set; } = string.Empty;
        public NftItemCategory Category { get; set; }
        /// <summary>
        /// Not nullable, so a row that has no chain value reads as Stellar, the enum's first
        /// member.
        /// </summary>
        public Blockchain Chain { get; set; }
        public int Views { get; set; }
        public int Favorites { get; set; }
        public int NumberOwned { get; set; }
        /// <summary>
        /// The USD price comes already formatted as text, while PricePrivezo stays a number.
        /// </summary>
        public string PriceUsdFormat { get; set; } = string.Empty;
        public decimal PricePrivezo { get; set; }
        public bool IsFavorited { get; set; }
        public bool IsFeatured { get; set; }
        public bool IsVerified { get; set; }
        public bool IsCurrentOwner { get; set; }
        public bool IsForSaleByYou { get; set; }
        public bool IsSellingEnabled { get; set; }
        public bool IsEditingEnabled { get; set; }
        public bool IsLordenoMinting { get; set; }
        public bool IsMintProcessing { get; set; }
        public bool IsPurchaseProcessing { get; set; }
        public GridListingDetailModel ListingDetail { get; set; } = new();

        /// <summary>
        /// The item's current listing.
        /// </summary>
        public class GridListingDetailModel
        {
            /// <summary>
            /// The listing's own guid, separate from the item's Guid above.
            /// </summary>
            public string Guid { get; set; } = string.Empty;
            public bool IsFixedPrice { get; set; }
            public decimal FixedPrice { get; set; }
            public bool IsCanBuy { get; set; }
            public bool IsCanOffer { get; set; }
        }
    }

    /// <summary>
    /// The NFT grid's search. It is the POST body of the grid request and is also written to the
    /// address with ToQuerystring.
    /// </summary>
    public class NftItemGridSearchModel
    {
        /// <summary>
        /// ToQuerystring writes each property that has a setter under its camel-cased name, so
        /// IsSearch is never written. For example, Chain Polygon, IsBuyNow true and Tags "art" and
        /// "3d" give the pairs chain=Polygon, isBuyNow=true, tags=art and tags=3d, while null or
        /// false values give nothing.
        /// </summary>
        public string? Name { get; set; }
        public string? CollectionName { get; set; }
        /// <summary>
        /// Counts toward IsSearch. UsernameExplicit does not, so a page-set user alone leaves
        /// IsSearch false.
        /// </summary>
        public string? Username { get; set; }
        /// <summary>
        /// The user whose items are shown, set by the page rather than by a filter.
        /// </summary>
        public string? UsernameExplicit { get; set; }
        /// <summary>
        /// Null means no filter, and then the value is left out of the query. None of these three
        /// counts toward IsSearch.
        /// </summary>
        public NftItemCategory? Category { get; set; }
        public Blockchain? Chain { get; set; }
        public PrivezoNftItemsType? UserItemsType { get; set; }
        public List<string> Tags { get; set; } = new();
        /// <summary>
        /// IsExclusiveOnly, IsBuyNow and IsOpenForOffers make IsSearch true. IsUnlockableContent
        /// and IsVerifiedUsersOnly do not, so they can be set while IsSearch is false.
        /// </summary>
        public bool IsExclusiveOnly { get; set; }
        public bool IsBuyNow { get; set; }
        public bool IsOpenForOffers { get; set; }
        public bool IsUnlockableContent { get; set; }
        public bool IsVerifiedUsersOnly { get; set; }
        /// <summary>
        /// Either bound alone makes IsSearch true. Values are written in the invariant culture, so
        /// 12.5 becomes priceRangeMin=12.5 whatever the browser's locale.
        /// </summary>
        public decimal? PriceRangeMin { get; set; }
        public decimal? PriceRangeMax { get; set; }

        /// <summary>
        /// True when a filter that the grid shows as a removable pill is set: curation, status,
        /// price range, collection, user or tags.
        /// </summary>
        public bool IsSearch =>
            IsExclusiveOnly || IsBuyNow || IsOpenForOffers
            || PriceRangeMin.HasValue || PriceRangeMax.HasValue
            || !string.IsNullOrWhiteSpace(CollectionName) || !string.IsNullOrWhiteSpace(Username)
            || (Tags != null && Tags.Count > 0);
    }

    /// <summary>
    /// Names one token by its chain, contract address and token id.
    /// </summary>
    public class NftMiniDetailModel
    {
        public Blockchain Chain { get; set; }
        public string ContractAddress { get; set; } = string.Empty;
        public string TokenId { get; set; } = string.Empty;
    }

    /// <summary>
    /// One user card; the two flags mark featured and verified artists.
    /// </summary>
    public class UserGridModel
    {
        public string UserName { get; set; } = string.Empty;
        public string DisplayName { get; set; } = string.Empty;
        public string Avatar { get; set; } = string.Empty;
        public string CoverPhoto { get; set; } = string.Empty;
        public bool IsFeaturedArtist { get; set; }
        public bool IsVerifiedArtist { get; set; }
    }
}
