/*
 * Backs a collection card. From a NftCollectionGridModel it derives a favorite CSS class and a
 * chain icon class. AddFavorite posts the collection's Guid to the favorites endpoint through the
 * injected data client. Only a successful response changes the model: it flips IsFavorited and
 * moves the Favorites count by one in the matching direction, so the card updates without a
 * reload.
 */
using Humanizer;
using Microsoft.AspNetCore.Components;
using NFTMarket.Customer.Web.Client.Business.DataClients;
using NFTMarket.Customer.Web.Shared.Enums;
using NFTMarket.Customer.Web.Shared.Models.Api;
using NFTMarket.Customer.Web.Shared.Models.Api.Nfts;
using System;
using System.Threading.Tasks;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public partial class PrivezoCardCollection : PrivezoControlBase
    {
        [Inject]
        protected IDataClient ApiDataClient { get; set; }

        [Parameter] 
        public NftCollectionGridModel Model { get; set; }

        public string ItemFavCss
        {
            get
            {
                // Yields the checked class only when the model exists and IsFavorited is true; a
                // null model gives an empty string.
                return Model?.IsFavorited == true ? "item-favorite--checked" : string.Empty;
            }
        }
        public ElementReference Element { get; set; }

        public string CurrencyIcon
        {
            get
            {
                var icon = string.Empty;
                if (Model != null)
                {
                    // Multi-chain collections get one shared icon whatever their Chain; a null
                    // model or a chain not listed below gives an empty string.
                    if (Model.IsMultiChain)
                    {
                        icon = "icon-multi-chain-collection";
                    }
                    else
                    {
                        switch (Model.Chain)
                        {
                            case Blockchain.Stellar:
                                icon = "icon-stellar icon-stellar-color";
                                break;
                            case Blockchain.Ethereum:
                                icon = "icon-eth icon-eth-color";
                                break;
                            case Blockchain.Polygon:
                                icon = "icon-polygon icon-polygon-color";
                                break;
                            case Blockchain.Litentry:
                                icon = "icon-lata-minting icon-lata-minting-color";
                                break;
                            default:
                                break;
                        }
                    }

                }
                return icon;
            }
        }

        private void MenuItemClicked(string what)
        {

        }

        private async Task AddFavorite()
        {
            try
            {
                var fullPath = $"api/nftcollections/addfav?id={Model.Guid}";

                var body = await ApiDataClient.Post<ActionResultModel>(fullPath, false);

                // A null body or IsSuccess false leaves the model untouched; on success a
                // favorited card with 5 favorites becomes unfavorited with 4, and an unfavorited
                // card with 5 becomes favorited with 6.
                if (body != null && body.IsSuccess)
                {
                    if (Model.IsFavorited)
                    {
                        Model.IsFavorited = !Model.IsFavorited;
                        Model.Favorites -= 1;
                    }
                    else
                    {
                        Model.IsFavorited = !Model.IsFavorited;
                        Model.Favorites += 1;
                    }
                }

            }
            catch (Exception)
            {
            }
        }
    }
}
