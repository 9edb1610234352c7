using System.Globalization;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using NFTMarket.Customer.Web.Shared.Enums;
using NFTMarket.Customer.Web.Shared.Models.Api;
using NFTMarket.Customer.Web.Shared.Models.Api.Buying;
using NFTMarket.Customer.Web.Shared.Models.Create;

namespace MarketServer
{
    /// <summary>
    /// The purchase steps, in the checkout's order: canbuy, then for an item not minted yet
    /// getminthash and savemint (EVM) or savestellarbc (Stellar buyer's choice), then getbuyhash
    /// and completebuy. Transactions are checked the way the wallet stand-in signs them:
    /// Stellar: tx + "." + sha256hex(address + "|" + tx); EVM: "0x" + sha256hex(chainId + "|" + lower(address) + "|" + data),
    /// with the id of the chain that the wallet sent it on.
    /// </summary>
    public partial class MarketStore
    {
        /// <summary>
        /// A mint handed out by getminthash, keyed by the new NFT's guid, waiting to be saved.
        /// </summary>
        private record PendingMint(string SourceListing, Blockchain Chain, string User, string From, string HashToSign, DateTime Issued);

        /// <summary>
        /// A buy transaction handed out by getbuyhash, keyed by listing and buyer.
        /// </summary>
        private record IssuedBuy(string Transaction, string From, Blockchain Chain, DateTime Issued);

        /// <summary>
        /// How long an issued mint or buy can still be completed. One that is not completed by then
        /// (the wallet refused, the buyer closed the checkout) lapses, and the item can be bought again.
        /// </summary>
        public TimeSpan IssuedLifetime { get; set; } = TimeSpan.FromMinutes(2);

        private readonly Dictionary<string, PendingMint> _mints = new(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, IssuedBuy> _buys = new(StringComparer.OrdinalIgnoreCase);

        private static string BuyKey(string listingGuid, string user) => $"{listingGuid}|{user}";

        public CanBuyCheckRequestModel CanBuy(CanBuyCheckRequestModel model, User? user)
        {
            lock (_lock)
            {
                if (FindListed(model.ListingGuid) is not { Listing: { } listing } nft)
                {
                    return Refuse(model, "This item is no longer for sale.");
                }

                bool isBuyersChoice = nft.Chain == Blockchain.BuyersChoice;
                model.NftGuid = nft.Guid;
                model.NftName = nft.Name;
                model.NftCreator = FindUser(nft.Creator)?.DisplayName ?? nft.Creator;
                // A buyer's-choice item is bought on the chain the buyer chose.
                model.Chain = isBuyersChoice ? model.BuyersChoiceChain ?? nft.Chain : nft.Chain;
                model.BuyersChoiceChain = isBuyersChoice ? model.BuyersChoiceChain : null;
                model.IsOriginalBuyersChoice = isBuyersChoice;
                model.IsLataMinting = !nft.IsMinted;
                model.QuantityAvailable = listing.Quantity;
                model.IsNavigateToSignIn = user == null;

                if (user == null)
                    return Refuse(model, "Sign in to buy this item.");
                if (Same(listing.Seller, user.UserName))
                    return Refuse(model, "This item is yours.");
                if (!listing.IsFixedPrice)
                    return Refuse(model, "This item is not for sale at a fixed price.");
                if (isBuyersChoice && !BuyersChoiceChains(nft).Contains(model.Chain))
                    return Refuse(model, model.BuyersChoiceChain == null ? "Choose a chain to mint this item on." : $"This item can't be minted on {model.Chain}.");
                if (!user.Wallets.ContainsKey(model.Chain))
                    return Refuse(model, $"Add a {model.Chain} wallet to your profile to buy this item.");

                ChainInfo chain = _data.Chains[model.Chain];
                model.ChainId = chain.ChainId;
                model.Price = PriceOn(nft, listing, model.Chain);
                model.CurrencyFormat = $"#,0.#######' {chain.Currency}'";
                model.PriceUsd = PriceUsd(nft) ?? 0;
                model.PriceUsdFormat = UsdFormat(model.PriceUsd);
                model.PricePrivezo = ToPrivezo(model.PriceUsd);
                model.SocialMediaMessage = $"I just bought {nft.Name} by {model.NftCreator}!";
                model.IsCanBuy = true;
                model.ResultUiMessageType = null;
                model.ResultUiMessage = "";
                return model;
            }
        }

        /// <summary>
        /// The chains a buyer's-choice listing can be minted on: those the creator has a wallet on.
        /// </summary>
        public BuyersChoiceChainsModel BuyersChoiceChains(string listingGuid)
        {
            lock (_lock)
            {
                return new BuyersChoiceChainsModel
                {
                    Chains = FindListed(listingGuid) is { } nft ? BuyersChoiceChains(nft) : new()
                };
            }
        }

        public NftSaveResultModel? GetMintHash(CanBuyCheckRequestModel model, User user)
        {
            lock (_lock)
            {
                if (FindListed(model.ListingGuid) is not { Listing: { } listing } nft || nft.IsMinted || !listing.IsFixedPrice
                    || Same(listing.Seller, user.UserName))
                {
                    return null;
                }

                Blockchain chain = nft.Chain == Blockchain.BuyersChoice ? model.BuyersChoiceChain ?? model.Chain : nft.Chain;
                if (nft.Chain == Blockchain.BuyersChoice && !BuyersChoiceChains(nft).Contains(chain)
                    || !user.Wallets.TryGetValue(chain, out string? from))
                {
                    return null;
                }

                string nftGuid = Guid.NewGuid().ToString();
                string hash = Transaction(chain, new { op = "mint", nft = nftGuid, listing = listing.Guid, to = from });
                _mints[nftGuid] = new PendingMint(listing.Guid, chain, user.UserName, from, hash, DateTime.UtcNow);

                return new NftSaveResultModel
                {
                    NftGuiId = nftGuid,
                    BuyersChoiceGuid = listing.Guid,
                    FromWalletAddress = from,
                    ContractAddress = _data.Chains[chain].Contract,
                    HashToSign = hash
                };
            }
        }

        /// <summary>
        /// Saves a mint from getminthash: on EVM chains (savemint) only with the wallet's hash
        /// over HashToSign; a Stellar buyer's choice (savestellarbc) signs nothing.
        /// </summary>
        public NftSaveMintResultModel SaveMint(NftMintedResultModel model, User user, bool isStellar)
        {
            lock (_lock)
            {
                DropLapsed();
                if (!_mints.TryGetValue(model.NftGuid, out PendingMint? mint) || mint.User != user.UserName
                    || !Same(mint.SourceListing, model.BuyersChoiceGuid)
                    || (mint.Chain == Blockchain.Stellar) != isStellar
                    || !isStellar && model.TransactionHash != Signature(mint.Chain, mint.From, mint.HashToSign)
                    || FindListed(mint.SourceListing) is not { Listing: { } listing } source)
                {
                    return new NftSaveMintResultModel();
                }

                _mints.Remove(model.NftGuid);
                Nft minted = Mint(source, listing, mint.Chain, model.NftGuid);
                return new NftSaveMintResultModel { IsSuccess = true, ListingGuid = minted.Listing!.Guid, NftGuid = minted.Guid };
            }
        }

        public BuyTransactionToSignModel GetBuyHash(CanBuyCheckRequestModel model, User user)
        {
            lock (_lock)
            {
                if (FindListed(model.ListingGuid) is not { Listing: { } listing } nft || !nft.IsMinted || !listing.IsFixedPrice
                    || Same(listing.Seller, user.UserName) || !user.Wallets.TryGetValue(nft.Chain, out string? from))
                {
                    return new BuyTransactionToSignModel();
                }

                ChainInfo chain = _data.Chains[nft.Chain];
                string seller = FindUser(listing.Seller)?.Wallets.GetValueOrDefault(nft.Chain) ?? "";
                string tx = Transaction(nft.Chain, new
                {
                    op = "buy", listing = listing.Guid, nft = nft.Guid, from, to = seller,
                    amount = listing.FixedPrice, asset = chain.Currency, nonce = Guid.NewGuid()
                });
                _buys[BuyKey(listing.Guid, user.UserName)] = new IssuedBuy(tx, from, nft.Chain, DateTime.UtcNow);

                return new BuyTransactionToSignModel
                {
                    IsSuccess = true,
                    TransactionHash = tx,
                    FromWalletAddress = from,
                    ContractAddress = chain.Contract,
                    ChainId = chain.ChainId,
                    Value = nft.Chain == Blockchain.Stellar ? listing.FixedPrice.ToString(CultureInfo.InvariantCulture) : Wei(listing.FixedPrice)
                };
            }
        }

        /// <summary>
        /// Records the sale when the signed transaction is the one issued for this listing and
        /// buyer: one unit moves to the buyer. Single holds the NFT's guid, or why it failed. The
        /// issued buy is used up either way.
        /// </summary>
        public SingleResultModel CompleteBuy(CompletePurchaseModel model, User user)
        {
            lock (_lock)
            {
                DropLapsed();
                if (!_buys.Remove(BuyKey(model.ListingGuid, user.UserName), out IssuedBuy? buy)
                    || model.TransactionHash != Signature(buy.Chain, buy.From, buy.Transaction))
                {
                    return new SingleResultModel { Single = "The transaction is not the one issued for this purchase." };
                }
                if (FindListed(model.ListingGuid) is not { Listing: { } listing } nft)
                {
                    return new SingleResultModel { Single = "This item is no longer for sale." };
                }

                TakeOne(nft, listing);
                AddUnits(nft, user.UserName, 1);
                return new SingleResultModel { IsSuccess = true, Single = nft.Guid };
            }
        }

        /// <summary>
        /// Drops the mints and buys issued longer than IssuedLifetime ago. Call it under the lock.
        /// </summary>
        private void DropLapsed()
        {
            DateTime lapsed = DateTime.UtcNow - IssuedLifetime;
            foreach (string key in _mints.Where(m => m.Value.Issued <= lapsed).Select(m => m.Key).ToList())
                _mints.Remove(key);
            foreach (string key in _buys.Where(b => b.Value.Issued <= lapsed).Select(b => b.Key).ToList())
                _buys.Remove(key);
        }

        /// <summary>
        /// The NFT listed under that guid (a listing ends when its last unit goes).
        /// </summary>
        private Nft? FindListed(string? listingGuid)
            => _data.Nfts.FirstOrDefault(n => n.Listing != null && Same(n.Listing.Guid, listingGuid));

        private List<Blockchain> BuyersChoiceChains(Nft nft)
        {
            User? creator = FindUser(nft.Creator);
            return nft.Chain != Blockchain.BuyersChoice || creator == null
                ? new()
                : _data.Chains.Keys.Where(creator.Wallets.ContainsKey).ToList();
        }

        /// <summary>
        /// Takes one unit out of a listing (and from its seller); an empty listing ends.
        /// </summary>
        private static void TakeOne(Nft nft, Listing listing)
        {
            listing.Quantity--;
            AddUnits(nft, listing.Seller, -1);
            if (listing.Quantity < 1)
            {
                nft.Listing = null;
            }
        }

        /// <summary>
        /// Mints one unit of the source on the chain: a new NFT with a token id, listed by the same
        /// seller at the same price (in that chain's currency), quantity one.
        /// </summary>
        private Nft Mint(Nft source, Listing listing, Blockchain chain, string guid)
        {
            int tokenId = _data.Nfts.Where(n => n.Chain == chain && n.IsMinted).Select(n => int.Parse(n.TokenId)).DefaultIfEmpty(0).Max() + 1;
            Nft minted = new()
            {
                Guid = guid,
                Name = source.Name,
                Collection = source.Collection,
                Category = source.Category,
                FileType = source.FileType,
                MediaUrl = source.MediaUrl,
                Chain = chain,
                TokenId = tokenId.ToString(CultureInfo.InvariantCulture),
                Creator = source.Creator,
                Owners = { [listing.Seller] = 1 },
                CreatedDate = DateTime.UtcNow,
                Tags = new(source.Tags),
                IsFeatured = source.IsFeatured,
                IsExclusive = source.IsExclusive,
                HasUnlockableContent = source.HasUnlockableContent,
                Listing = new Listing
                {
                    Guid = Guid.NewGuid().ToString(),
                    Seller = listing.Seller,
                    IsFixedPrice = true,
                    FixedPrice = PriceOn(source, listing, chain),
                    Quantity = 1
                }
            };
            TakeOne(source, listing);
            _data.Nfts.Add(minted);
            return minted;
        }

        private static CanBuyCheckRequestModel Refuse(CanBuyCheckRequestModel model, string message)
        {
            model.IsCanBuy = false;
            model.ResultUiMessageType = "Warning";
            model.ResultUiMessage = message;
            return model;
        }

        /// <summary>
        /// An unsigned transaction: for Stellar base64 of its JSON, for EVM its JSON as hex data.
        /// </summary>
        private static string Transaction(Blockchain chain, object content)
        {
            byte[] json = JsonSerializer.SerializeToUtf8Bytes(content);
            return chain == Blockchain.Stellar ? Convert.ToBase64String(json) : "0x" + Convert.ToHexStringLower(json);
        }

        /// <summary>
        /// What the wallet stand-in answers when it signs the transaction for that address on that
        /// chain.
        /// </summary>
        private string Signature(Blockchain chain, string address, string transaction)
            => chain == Blockchain.Stellar
                ? transaction + "." + Sha256Hex(address + "|" + transaction)
                : "0x" + Sha256Hex(_data.Chains[chain].ChainId + "|" + address.ToLowerInvariant() + "|" + transaction);

        private static string Sha256Hex(string text) => Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(text)));

        private static string Wei(decimal amount)
        {
            string hex = new BigInteger(amount * 1_000_000_000_000_000_000m).ToString("x").TrimStart('0');
            return "0x" + (hex.Length == 0 ? "0" : hex);
        }
    }
}
