using System.Globalization;
using NFTMarket.Customer.Web.Shared.Enums;
using NFTMarket.Customer.Web.Shared.Models.Api.Nfts;
using NFTMarket.Customer.Web.Shared.Models.Api.Profile;
using NFTMarket.Customer.Web.Shared.Models.Api.Search;

namespace MarketServer
{
    /// <summary>
    /// The marketplace's state, in memory, seeded from data.json. Requests run in parallel, so
    /// every public member that reads or changes NFTs or collections holds the lock.
    /// </summary>
    public partial class MarketStore
    {
        private readonly MarketData _data;
        private readonly object _lock = new();

        public MarketStore(string dataPath)
        {
            _data = MarketData.Load(dataPath);
        }

        /// <summary>
        /// The user of that name (any case), or null. Users never change, so no lock.
        /// </summary>
        public User? FindUser(string? name)
            => _data.Users.FirstOrDefault(u => Same(u.UserName, name));

        public List<WalletModel> Wallets(User user)
            => user.Wallets.Select(w => new WalletModel { Chain = w.Key, PublicKey = w.Value }).ToList();

        /// <summary>
        /// Toggles the user's favourite on an NFT; false when there is no such NFT.
        /// </summary>
        public bool ToggleNftFavorite(string guid, string user)
        {
            lock (_lock)
            {
                Nft? nft = _data.Nfts.FirstOrDefault(n => Same(n.Guid, guid));
                return nft != null && Toggle(nft.FavoritedBy, user);
            }
        }

        public bool ToggleCollectionFavorite(string guid, string user)
        {
            lock (_lock)
            {
                Collection? collection = _data.Collections.FirstOrDefault(c => Same(c.Guid, guid));
                return collection != null && Toggle(collection.FavoritedBy, user);
            }
        }

        public SearchResultModel Search(string text)
        {
            lock (_lock)
            {
                return new SearchResultModel
                {
                    Collections = _data.Collections.Where(c => Has(c.Name, text))
                        .Select(c => new SearchResultItemModel { Url = CollectionUrl(c), Icon = c.CoverImage, Name = c.Name, CreatorName = c.Owner })
                        .ToList(),
                    NFTs = _data.Nfts.Where(n => Has(n.Name, text))
                        .Select(n => new SearchResultItemModel { Url = NftUrl(n), Icon = PreviewUrl(n), Name = n.Name, CreatorName = n.Creator })
                        .ToList(),
                    Users = _data.Users.Where(u => Has(u.UserName, text) || Has(u.DisplayName, text))
                        .Select(u => new SearchResultUserModel { Url = $"/user/{u.UserName}", Avatar = u.Avatar, Username = u.UserName })
                        .ToList()
                };
            }
        }

        public NftMiniDetailModel? MiniDetail(string guid)
        {
            lock (_lock)
            {
                Nft? nft = _data.Nfts.FirstOrDefault(n => Same(n.Guid, guid));
                return nft == null ? null : new NftMiniDetailModel { Chain = nft.Chain, ContractAddress = ContractOf(nft), TokenId = nft.TokenId };
            }
        }

        private static bool Toggle(HashSet<string> set, string user)
        {
            if (!set.Remove(user))
            {
                set.Add(user);
            }
            return true;
        }

        private static bool Same(string? a, string? b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        private static bool Has(string? value, string text) => value != null && value.Contains(text, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// The user name, or the display name of that user, contains the text.
        /// </summary>
        private bool UserMatches(string userName, string text)
            => Has(userName, text) || Has(FindUser(userName)?.DisplayName, text);

        private Collection? CollectionOf(Nft nft) => _data.Collections.FirstOrDefault(c => Same(c.Guid, nft.Collection));

        private IEnumerable<Nft> ItemsOf(Collection collection) => _data.Nfts.Where(n => Same(n.Collection, collection.Guid));

        private string ContractOf(Nft nft) => nft.IsMinted ? _data.Chains[nft.Chain].Contract : "";

        /// <summary>
        /// Same paths as the NFT card: by chain, contract and token once minted, else by guid.
        /// </summary>
        private string NftUrl(Nft nft)
            => nft.IsMinted ? $"/detail/nft/{nft.Chain}/{ContractOf(nft)}/{nft.TokenId}" : $"/detail/nft/{nft.Guid}";

        private static string CollectionUrl(Collection collection) => $"/detail/collection/{collection.Guid}";

        /// <summary>
        /// Images show themselves; other media get the placeholder as poster.
        /// </summary>
        private static string PreviewUrl(Nft nft) => nft.Category == NftItemCategory.Image ? nft.MediaUrl : MarketData.Placeholder;

        /// <summary>
        /// The listing's price in USD: buyer's-choice listings are priced in USD, others in the
        /// chain's currency. Null when it has no fixed price.
        /// </summary>
        private decimal? PriceUsd(Nft nft)
        {
            Listing? listing = nft.Listing;
            if (listing is not { IsFixedPrice: true })
            {
                return null;
            }
            return nft.Chain == Blockchain.BuyersChoice ? listing.FixedPrice : listing.FixedPrice * _data.Chains[nft.Chain].UsdRate;
        }

        /// <summary>
        /// The listing's price in the currency of the chain it is bought on.
        /// </summary>
        private decimal PriceOn(Nft nft, Listing listing, Blockchain chain)
            => nft.Chain == Blockchain.BuyersChoice ? Math.Round(listing.FixedPrice / _data.Chains[chain].UsdRate, 7) : listing.FixedPrice;

        private decimal ToPrivezo(decimal usd) => Math.Round(usd / _data.PrivezoUsd, 6);

        private static string UsdFormat(decimal usd) => usd.ToString("C2", CultureInfo.GetCultureInfo("en-US"));

        /// <summary>
        /// Moves units of an NFT to or from a user; an owner with none left is dropped.
        /// </summary>
        private static void AddUnits(Nft nft, string user, int delta)
        {
            int units = nft.Owned(user) + delta;
            nft.Owners.Remove(nft.Owners.Keys.FirstOrDefault(k => Same(k, user)) ?? user);
            if (units > 0)
            {
                nft.Owners[user] = units;
            }
        }
    }
}
