/*
 * Renders a preview of an NFT being created, wrapped in a progress indicator that shows while
 * IsPreviewingNft is true. Until Step3 has a blob name, it emits a fixed placeholder. Once a blob
 * name is set, it builds a grid model from the creation steps and the user profile and passes it
 * to PrivezoCardNft. The render tree is built by hand, so each call site keeps a fixed sequence
 * number that the diff relies on.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using NFTMarket.Customer.Web.Shared.Models.Api.Nfts;
using NFTMarket.Customer.Web.Shared.Models.Api.Profile;
using NFTMarket.Customer.Web.Shared.Models.Create;
using NFTMarket.Customer.Web.Shared.Enums;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public class PrivezoNftItemPreview : ComponentBase
    {
        /// <summary>
        /// Placeholder markup, emitted verbatim as raw markup while no asset has been uploaded.
        /// </summary>
        private const string EmptyPreviewMarkup =
            "<div class=\"tile tile-small user-tile--v1\">" +
                "<div class=\"tile-images\">" +
                    "<div class=\"tile-image-lg\">" +
                        "<span class=\"image-wrapper\">" +
                            "<div class=\"instruct\">Upload your asset to preview</div>" +
                        "</span>" +
                    "</div>" +
                "</div> " +
                "<div class=\"tile-content\">" +
                    "<div class=\"tile-content-top justify-content-start\"></div>" +
                "</div>" +
            "</div>";

        [Parameter]
        public CreateSingleModel Model { get; set; }
        [Parameter]
        public bool IsPreviewingNft { get; set; }
        [Parameter]
        public UserProfileModel ModelUserProfile { get; set; }

        /// <summary>
        /// A new model is built on every read, so it always reflects the current Model.
        /// Model.Step1, Model.Step3 and ModelUserProfile must be non-null when it is read.
        /// </summary>
        public NftItemGridModel PreviewModel
        {
            get
            {
                return new NftItemGridModel
                {
                    Category = Model.Step3.Category,
                    Chain = Model.Step1.Blockchain ?? Blockchain.LataMinting,
                    Name = Model.Step3.NftName,
                    CollectionName = Model.CollectionName,
                    FileType = Model.Step3.NftFileType,
                    MediaUrl = Model.Step3.NftUrl,
                    CreatorAvatar = ModelUserProfile.ImageUrlProfile,
                    CreatorName = ModelUserProfile.DisplayName,
                    IsCurrentOwner = true,
                    ListingDetail = new NftItemGridModel.GridListingDetailModel
                    {
                        IsCanBuy = true
                    }
                };
            }
        }

        /// <summary>
        /// Maps the chosen chain to icon CSS classes. Any value not listed, including null, yields
        /// an empty string.
        /// </summary>
        public string ChainCss
        {
            get
            {
                switch (Model.Step1.Blockchain)
                {
                    case Blockchain.Stellar:
                        return "icon-stellar icon-stellar-color";
                    case Blockchain.Ethereum:
                        return "icon-eth icon-eth-color";
                    case Blockchain.Polygon:
                        return "icon-polygon icon-polygon-color";
                    case Blockchain.LataMinting:
                        return "icon-lata-minting icon-lata-minting-color";
                    default:
                        return string.Empty;
                }
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<HxProgressIndicator>(0);
            builder.AddAttribute(1, "InProgress", IsPreviewingNft);
            // Sequence 9 is this attribute's own fixed slot. The numbers 2 to 8 belong to frames
            // inside the child fragment.
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(2, "div");
                content.AddAttribute(3, "class", "item-preview");
                content.AddMarkupContent(4, "<div class=\"title\">Preview</div>");

                // A null, empty or whitespace-only blob name such as " " counts as no upload, so
                // the placeholder shows and PreviewModel is never read.
                if (string.IsNullOrWhiteSpace(Model.Step3.NftBlobName))
                {
                    content.AddMarkupContent(5, EmptyPreviewMarkup);
                }
                else
                {
                    content.OpenComponent<PrivezoCardNft>(6);
                    content.AddAttribute(7, "Model", PreviewModel);
                    content.AddAttribute(8, "IsPreview", true);
                    content.CloseComponent();
                }

                // Closes the item-preview div; the progress indicator is closed below.
                content.CloseElement();
            }));
            // Closes the HxProgressIndicator opened first, after its attributes and child content
            // are added.
            builder.CloseComponent();
        }
    }
}
