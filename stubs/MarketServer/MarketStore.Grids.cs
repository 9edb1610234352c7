using NFTMarket.Customer.Web.Shared.Enums;
using NFTMarket.Customer.Web.Shared.Models.Api;
using NFTMarket.Customer.Web.Shared.Models.Api.Nfts;

namespace MarketServer
{
    /// <summary>
    /// The NFT and collection grids: filter on every field of the search that is set, sort on
    /// "Field asc|desc" (unknown or empty: newest first), and return the page that starts at count.
    /// </summary>
    public partial class MarketStore
    {
        public const int PageSize = 12;

        public GridResultModel<NftItemGridModel> NftGrid(NftItemGridSearchModel search, string? sort, int count, string? user)
        {
            lock (_lock)
            {
                DropLapsed();
                IEnumerable<Nft> items = _data.Nfts;
                if (!string.IsNullOrWhiteSpace(search.UsernameExplicit))
                {
                    string name = search.UsernameExplicit;
                    items = search.UserItemsType switch
                    {
                        PrivezoNftItemsType.UserOwned => items.Where(n => n.Owned(name) > 0),
                        PrivezoNftItemsType.UserCreated => items.Where(n => Same(n.Creator, name)),
                        _ => items.Where(n => n.Owned(name) > 0 || Same(n.Creator, name))
                    };
                }
                if (!string.IsNullOrWhiteSpace(search.Name))
                    items = items.Where(n => Has(n.Name, search.Name));
                if (!string.IsNullOrWhiteSpace(search.CollectionName))
                    items = items.Where(n => Has(CollectionOf(n)?.Name, search.CollectionName));
                if (!string.IsNullOrWhiteSpace(search.Username))
                    items = items.Where(n => UserMatches(n.Creator, search.Username) || n.Owners.Keys.Any(o => UserMatches(o, search.Username)));
                if (search.Category.HasValue)
                    items = items.Where(n => n.Category == search.Category);
                if (search.Chain.HasValue)
                    items = items.Where(n => n.Chain == search.Chain);
                if (search.Tags is { Count: > 0 })
                    items = items.Where(n => search.Tags.All(t => n.Tags.Contains(t, StringComparer.OrdinalIgnoreCase)));
                if (search.IsExclusiveOnly)
                    items = items.Where(n => n.IsExclusive);
                if (search.IsBuyNow)
                    items = items.Where(n => n.Listing is { IsFixedPrice: true, Quantity: > 0 });
                if (search.IsOpenForOffers)
                    items = items.Where(n => n.Listing is { IsOpenForOffers: true, Quantity: > 0 });
                if (search.IsVerifiedUsersOnly)
                    items = items.Where(n => FindUser(n.Creator)?.IsVerified == true);
                if (search.IsUnlockableContent)
                    items = items.Where(n => n.HasUnlockableContent);
                // The range is in the listing's own currency (the client asks for a chain first).
                if (search.PriceRangeMin.HasValue)
                    items = items.Where(n => n.Listing is { IsFixedPrice: true } l && l.FixedPrice >= search.PriceRangeMin);
                if (search.PriceRangeMax.HasValue)
                    items = items.Where(n => n.Listing is { IsFixedPrice: true } l && l.FixedPrice <= search.PriceRangeMax);

                List<Nft> found = Sort(items, sort, field => field.ToLowerInvariant() switch
                {
                    "createddate" or "datecreated" => n => n.CreatedDate,
                    "fixedprice" => n => PriceUsd(n),
                    "durationend" => n => n.Listing?.DurationEnd,
                    "views" => n => n.Views,
                    "favorites" => n => n.FavoritedBy.Count,
                    _ => null
                }).ToList();

                return new GridResultModel<NftItemGridModel>
                {
                    Items = found.Skip(Math.Max(count, 0)).Take(PageSize).Select(n => ToGridModel(n, user)).ToList(),
                    Total = found.Count
                };
            }
        }

        public GridResultModel<NftCollectionGridModel> CollectionGrid(NftCollectionGridSearchModel search, string? sort, int count, string? user)
        {
            lock (_lock)
            {
                IEnumerable<Collection> items = _data.Collections;
                if (!string.IsNullOrWhiteSpace(search.UsernameExplicit))
                    items = items.Where(c => Same(c.Owner, search.UsernameExplicit));
                if (!string.IsNullOrWhiteSpace(search.Username))
                    items = items.Where(c => UserMatches(c.Owner, search.Username));
                if (search.Chain.HasValue)
                    items = items.Where(c => ItemsOf(c).Any(n => n.Chain == search.Chain));
                if (search.IsExclusiveOnly)
                    items = items.Where(c => c.IsExclusive);
                if (search.Tags is { Count: > 0 })
                    items = items.Where(c => search.Tags.All(t => c.Tags.Contains(t, StringComparer.OrdinalIgnoreCase)));

                List<Collection> found = Sort(items, sort, field => field.ToLowerInvariant() switch
                {
                    "createddate" or "datecreated" => c => c.CreatedDate,
                    "views" => c => c.Views,
                    "favorites" => c => c.FavoritedBy.Count,
                    _ => null
                }).ToList();

                return new GridResultModel<NftCollectionGridModel>
                {
                    Items = found.Skip(Math.Max(count, 0)).Take(PageSize).Select(c => ToGridModel(c, user)).ToList(),
                    Total = found.Count
                };
            }
        }

        /// <summary>
        /// Sorts on the key the field names; items without a value come last either way.
        /// </summary>
        private static IEnumerable<T> Sort<T>(IEnumerable<T> items, string? sort, Func<string, Func<T, IComparable?>?> keyOf)
        {
            string[] parts = (sort ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
            Func<T, IComparable?>? key = parts.Length > 0 ? keyOf(parts[0]) : null;
            bool isDescending = parts.Length > 1 && Same(parts[1], "desc");
            if (key == null)
            {
                key = keyOf("CreatedDate")!;
                isDescending = true;
            }

            IOrderedEnumerable<T> nullsLast = items.OrderBy(i => key(i) is null);
            return isDescending ? nullsLast.ThenByDescending(key) : nullsLast.ThenBy(key);
        }

        /// <summary>
        /// The card's view of an NFT for the signed-in user (or nobody).
        /// </summary>
        private NftItemGridModel ToGridModel(Nft nft, string? user)
        {
            Listing? listing = nft.Listing;
            User? creator = FindUser(nft.Creator);
            decimal? usd = PriceUsd(nft);
            bool isSeller = listing != null && Same(listing.Seller, user);
            int owned = nft.Owned(user);

            return new NftItemGridModel
            {
                Guid = nft.Guid,
                Name = nft.Name,
                CollectionName = CollectionOf(nft)?.Name ?? "",
                ContractAddress = ContractOf(nft),
                TokenId = nft.TokenId,
                CreatorName = nft.Creator,
                CreatorAvatar = creator?.Avatar ?? MarketData.Placeholder,
                AltText = nft.Name,
                MediaUrl = nft.MediaUrl,
                MediaUrlPreview = nft.Category == NftItemCategory.Image ? "" : MarketData.Placeholder,
                FileType = nft.FileType,
                Category = nft.Category,
                Chain = nft.Chain,
                Views = nft.Views,
                Favorites = nft.FavoritedBy.Count,
                NumberOwned = owned,
                PriceUsdFormat = usd.HasValue ? UsdFormat(usd.Value) : "",
                PricePrivezo = usd.HasValue ? ToPrivezo(usd.Value) : 0,
                IsFavorited = user != null && nft.FavoritedBy.Contains(user),
                IsFeatured = nft.IsFeatured,
                IsVerified = creator?.IsVerified == true,
                IsCurrentOwner = owned > 0,
                IsForSaleByYou = isSeller,
                IsSellingEnabled = true,
                IsEditingEnabled = isSeller,
                IsLordenoMinting = !nft.IsMinted,
                IsMintProcessing = listing != null && _mints.Values.Any(m => Same(m.SourceListing, listing.Guid)),
                IsPurchaseProcessing = listing != null && user != null && _buys.ContainsKey(BuyKey(listing.Guid, user)),
                ListingDetail = listing == null ? new() : new()
                {
                    Guid = listing.Guid,
                    IsFixedPrice = listing.IsFixedPrice,
                    FixedPrice = listing.FixedPrice,
                    IsCanBuy = listing.IsFixedPrice && !isSeller,
                    IsCanOffer = listing.IsOpenForOffers && !isSeller
                }
            };
        }

        private NftCollectionGridModel ToGridModel(Collection collection, string? user)
        {
            User? owner = FindUser(collection.Owner);
            List<Nft> nfts = ItemsOf(collection).ToList();
            List<Blockchain> chains = nfts.Select(n => n.Chain).Distinct().ToList();
            // Its value: what its listed units cost, in USD.
            decimal value = nfts.Sum(n => (PriceUsd(n) ?? 0) * (n.Listing?.Quantity ?? 0));

            return new NftCollectionGridModel
            {
                Guid = collection.Guid,
                // The card puts it after /detail/collection/.
                Url = collection.Guid,
                CoverImageUrl = collection.CoverImage,
                Name = collection.Name,
                OwnerUserName = collection.Owner,
                OwnerAvatar = owner?.Avatar ?? MarketData.Placeholder,
                CollectionValue = UsdFormat(value),
                Chain = chains.Count == 1 ? chains[0] : null,
                IsMultiChain = chains.Count > 1,
                PercentageChange = collection.PercentageChange,
                Favorites = collection.FavoritedBy.Count,
                IsFavorited = user != null && collection.FavoritedBy.Contains(user),
                IsFeatured = collection.IsFeatured,
                IsExclusive = collection.IsExclusive,
                IsOwner = Same(collection.Owner, user),
                IsVerified = owner?.IsVerified == true
            };
        }
    }
}
