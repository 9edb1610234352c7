/*
 * Renders one NFT grid tile as a Blazor component whose render tree is built by hand. The top bar
 * holds the category icon, the featured badge, the view count and the favorite button. Below it
 * come a media preview chosen by category, then the title, creator, pricing and action buttons.
 * The Model parameter drives nearly every branch, and derived properties such as Url, PosterUrl
 * and CurrencyIcon are read again on each render. OnInitializedAsync picks the tile CSS class, the
 * first OnAfterRenderAsync hands the captured player element to video setup, and every render then
 * asks interop to size the tile.
 */
using NFTMarket.Customer.Web.Client.Business.DataClients;
using NFTMarket.Customer.Web.Client.Razor.Models;
using NFTMarket.Customer.Web.Shared.Enums;
using NFTMarket.Customer.Web.Shared.Models.Api;
using NFTMarket.Customer.Web.Shared.Models.Api.Nfts;
using Humanizer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Threading.Tasks;

namespace NFTMarket.Customer.Web.Client.Razor.Components;

public class PrivezoCardNft : PrivezoControlBase
{
    /// <summary>
    /// Emitted as a valueless attribute on every element so the scoped stylesheet selectors match.
    /// The same token is written into every literal markup string in this class, so renaming it
    /// means changing all of them together.
    /// </summary>
    private const string CssScope = "b-p717j4gpc6";

    /// <summary>
    /// Mute and play/pause buttons, marked with data-mute and data-play-pause. They are inserted
    /// into both the audio and the video player, ahead of the media link.
    /// </summary>
    private const string PlayerControlsMarkup = "<div class=\"icon-group image-overlap-icon icon-bottom-right\" b-p717j4gpc6><button class=\"single-item item-player-control item-player-control--sound\" type=\"button\" data-mute b-p717j4gpc6><i class=\"icon unmute-icon icon-sound\" b-p717j4gpc6></i>\n                        <i class=\"icon mute-icon icon-volume-mute\" b-p717j4gpc6></i></button>\n                    <button class=\"single-item item-player-control\" type=\"button\" data-play-pause b-p717j4gpc6><i class=\"icon play-icon icon-play_arrow\" b-p717j4gpc6></i>\n                        <i class=\"icon pause-icon icon-pause\" b-p717j4gpc6></i></button></div>\n                ";

    /// <summary>
    /// Used only by AddFavorite to post to the API.
    /// </summary>
    [Inject]
    protected IDataClient ApiDataClient { get; set; }

    /// <summary>
    /// Must be set before initialization, because OnInitializedAsync and most of the render code
    /// read its members directly.
    /// </summary>
    [Parameter]
    public NftItemGridModel Model { get; set; }

    /// <summary>
    /// Raised only from DoOnClickBuy. If the parent binds nothing, the Buy Now button still renders
    /// but a click does nothing.
    /// </summary>
    [Parameter]
    public EventCallback<DoBuyModel> OnClickBuy { get; set; }

    /// <summary>
    /// Preview mode makes images load eagerly, disables the favorite button for signed-in users and
    /// hides the dropdown menu.
    /// </summary>
    [Parameter]
    public bool IsPreview { get; set; } = false;

    /// <summary>
    /// Null-safe: a missing model and IsFavorited false both give an empty class, so no checked
    /// state is shown.
    /// </summary>
    public string ItemFavCss
    {
        get
        {
            if (Model?.IsFavorited == true)
                return "item-favorite--checked";
            return string.Empty;
        }
    }

    /// <summary>
    /// Value for the img loading attribute on the media image and the creator avatar. Previews load
    /// at once, while grid tiles defer loading until the image nears the viewport.
    /// </summary>
    public string ImageLoadingType
    {
        get
        {
            if (IsPreview)
                return "eager";
            return "lazy";
        }
    }

    /// <summary>
    /// MediaUrlPreview wins whenever it has non-whitespace text. Only otherwise does the category
    /// pick a built-in placeholder: Document and PDF share one icon, and any unlisted category
    /// falls back to the audio graphic.
    /// </summary>
    public string PosterUrl
    {
        get
        {
            string result = string.Empty;

            if (!string.IsNullOrWhiteSpace(Model.MediaUrlPreview))
            {
                result = Model.MediaUrlPreview;
            } else
            {
                switch (Model.Category)
                {
                    case NftItemCategory.Audio:
                        result = "img/internal/audio/audio-beat-1.svg";
                        break;
                    // Video tiles get no poster image. Their source URL carries the media fragment
                    // "#t=0.001" (added where the source is rendered), which starts playback just
                    // past zero so a frame from the clip is shown instead.
                    case NftItemCategory.Video:
                        result = string.Empty;
                        break;
                    case NftItemCategory.Document:
                        result = "/img/internal/pdficon.png";
                        break;
                    case NftItemCategory.PDF:
                        result = "/img/internal/pdficon.png";
                        break;
                    default:
                        result = "img/internal/audio/audio-beat-1.svg";
                        break;
                }
            }

            return result;
        } 
    }


    public ElementReference Element { get; set; }

    public string Url
    {
        get 
        {
            // LORDENO items and items still minting are addressed by Guid. Only the remaining
            // items use the chain, contract and token path.
            if (Model.Chain == Blockchain.LORDENO || Model.IsLordenoMinting || Model.IsMintProcessing)
                return $"/detail/nft/{Model.Guid}";

            // Chain.ToString gives the enum member name, so an Ethereum item becomes
            // "/detail/nft/Ethereum/{ContractAddress}/{TokenId}" with the model values filled in.
            return $"/detail/nft/{Model.Chain.ToString()}/{Model.ContractAddress}/{Model.TokenId}";
        }
    }

    /// <summary>
    /// Creator profile link used by both the avatar and the name. CreatorName is inserted as is.
    /// </summary>
    public string UrlUser
    {
        get
        { 
            return $"/user/{Model.CreatorName}"; 
        }
    }

    /// <summary>
    /// CSS classes for the chain icon drawn by AddChainTooltip. A null model, or a chain without a
    /// case, gives an empty string. For Polygon the final class list becomes "icon icon-polygon
    /// icon-polygon-color icon-blockchain".
    /// </summary>
    public string CurrencyIcon
    {
        get
        {
            string result = string.Empty;

            if (Model != null)
            {
                switch (Model.Chain)
                {
                    case Blockchain.Stellar:
                        result = "icon-stellar icon-stellar-color";
                        break;
                    case Blockchain.Ethereum:
                        result = "icon-eth icon-eth-color";
                        break;
                    case Blockchain.Polygon:
                        result = "icon-polygon icon-polygon-color";
                        break;
                    case Blockchain.LORDENO:
                        result = "icon-lordeno-minting icon-lordeno-minting-color";
                        break;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Captured while an audio tile renders and passed to CreateVideo after the first render;
    /// PlayerVideo plays the same role for video tiles. Each stays default when its category is not
    /// rendered.
    /// </summary>
    public ElementReference PlayerAudio { get; set; }

    public ElementReference PlayerVideo { get; set; }

    /// <summary>
    /// Captured on the preview wrapper div and passed to SetTileSize after every render.
    /// </summary>
    public ElementReference DivMediaPreview { get; set; }

    /// <summary>
    /// Suffix for the root div's class list. It stays null for categories other than Audio and
    /// Video, which leaves only the base classes.
    /// </summary>
    public string AdditionalCss { get; set; }

    #region Init

    /// <summary>
    /// Sets the category class before the first render, so the root div carries it from the start.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {

        switch (Model.Category)
        {
            case NftItemCategory.Audio:
                AdditionalCss = "user-tile-type--audio";
                break;
            case NftItemCategory.Video:
                AdditionalCss = "user-tile-type--video";
                break;
        }
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Element references are only filled in once the render tree has reached the browser, which is
    /// why player setup and tile sizing run here and not during initialization. Player setup runs
    /// once, on the first render, for whichever player the category produced.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender == true)
        {
            switch (Model.Category)
            {
                case NftItemCategory.Audio:
                    await ComponentsProc.CreateVideo(PlayerAudio);
                    AdditionalCss = "user-tile-type--audio";
                    break;

                case NftItemCategory.Video:
                    await ComponentsProc.CreateVideo(PlayerVideo);
                    AdditionalCss = "user-tile-type--video";
                    break;
            }

        }

        // Runs after every render, not only the first, so the tile is measured again whenever the
        // component re-renders.
        await InteropProc.SetTileSize(DivMediaPreview);

        await base.OnAfterRenderAsync(firstRender);
    }

    #endregion

    #region Layout

    /// <summary>
    /// Sequence numbers are fixed per source position so the diff can match frames between renders.
    /// Helper methods take a base number and add offsets to it. Each call site picks a base whose
    /// range does not overlap its neighbours in the same builder.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // A null AdditionalCss is concatenated as empty, leaving only the base classes and a
        // trailing space.
        builder.AddAttribute(1, "class", "tile user-tile--v1 " + AdditionalCss);
        builder.AddAttribute(2, CssScope);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "nft-info-icons");
        builder.AddAttribute(5, CssScope);
        BuildTypeIcons(builder);
        builder.AddMarkupContent(23, "\n    \n    ");
        BuildCounters(builder);
        builder.CloseElement();

        builder.AddMarkupContent(58, "\n\n\n");
        BuildMediaPreview(builder);
        builder.AddMarkupContent(143, "\n\n\n\n\n");
        BuildContent(builder);

        builder.CloseElement();
    }

    /// <summary>
    /// Category icon plus an optional featured badge. Audio, Video and Document each have their own
    /// icon, while PDF and every other category fall to the default image icon.
    /// </summary>
    private void BuildTypeIcons(RenderTreeBuilder builder)
    {
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "icon-group");
        builder.AddAttribute(8, CssScope);

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "single-item item-nft-type");
        builder.AddAttribute(11, CssScope);
        switch (Model.Category)
        {
            case NftItemCategory.Audio:
                builder.AddMarkupContent(13, "<i class=\"icon icon-music\" b-p717j4gpc6></i>");
                break;
            case NftItemCategory.Video:
                builder.AddMarkupContent(14, "<i class=\"icon icon-video-player\" b-p717j4gpc6></i>");
                break;
            case NftItemCategory.Document:
                builder.AddMarkupContent(15, "<i class=\"icon icon-document-2\" b-p717j4gpc6></i>");
                break;
            default:
                builder.AddMarkupContent(12, "<i class=\"icon icon-image\" b-p717j4gpc6></i>");
                break;
        }
        builder.CloseElement();

        // The badge is wrapped in PrivezoTooltip. Its content is a render fragment with its own
        // builder and its own sequence numbering.
        if (Model.IsFeatured)
        {
            builder.OpenComponent<PrivezoTooltip>(18);
            builder.AddAttribute(19, "TooltipText", "Privezo Featured");
            builder.AddAttribute(20, "CssClass", "single-item item-privezo-featured");
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(content =>
                content.AddMarkupContent(22, "<i class=\"icon icon-privezo-featured privezo-featured-icon\" b-p717j4gpc6></i>")));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// View counter followed by the favorite button. AuthorizeView chooses which of its two
    /// fragments renders, based on the authentication state.
    /// </summary>
    private void BuildCounters(RenderTreeBuilder builder)
    {
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "icon-group");
        builder.AddAttribute(26, CssScope);

        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "single-item item-view-counter");
        builder.AddAttribute(29, CssScope);
        builder.AddMarkupContent(30, "<i class=\"icon icon-remove_red_eye\" b-p717j4gpc6></i>\n            ");
        builder.OpenElement(31, "span");
        builder.AddAttribute(32, "class", "counter-value");
        builder.AddAttribute(33, CssScope);
        builder.AddContent(34, Model.Views);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(35, "\n        \n\n        ");

        builder.OpenComponent<AuthorizeView>(36);
        // Both fragments ignore the AuthenticationState argument and differ only in the flag. The
        // flag decides whether the button can be disabled and what a click does.
        builder.AddAttribute(37, "Authorized", (RenderFragment<AuthenticationState>)(context => content => AddFavoriteButton(content, 38, true)));
        builder.AddAttribute(48, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => content => AddFavoriteButton(content, 49, false)));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Uses ten consecutive numbers from the base. For base 38 the button is 38, disabled 39, class
    /// 40, onclick 41, scope 42, icon 43, span 44 to 46 and count 47. The count comes from the
    /// model, which AddFavorite changes in place.
    /// </summary>
    private void AddFavoriteButton(RenderTreeBuilder builder, int sequence, bool isAuthorized)
    {
        builder.OpenElement(sequence, "button");
        // Only signed-in users see a disabled state, when they own the item or in preview. The
        // signed-out button never gets the attribute, so it stays clickable.
        if (isAuthorized)
            builder.AddAttribute(sequence + 1, "disabled", Model.IsCurrentOwner || IsPreview);
        builder.AddAttribute(sequence + 2, "class", "single-item item-favorite " + ItemFavCss);
        // The flag picks the handler: signed-in clicks run AddFavorite, and signed-out clicks run
        // the inherited NavigateToLogin.
        builder.AddAttribute(sequence + 3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, isAuthorized ? new Func<Task>(AddFavorite) : new Func<Task>(NavigateToLogin)));
        builder.AddAttribute(sequence + 4, CssScope);
        builder.AddMarkupContent(sequence + 5, "<i class=\"icon favorite-icon\" b-p717j4gpc6></i>\n                    ");
        builder.OpenElement(sequence + 6, "span");
        builder.AddAttribute(sequence + 7, "class", "counter-value");
        builder.AddAttribute(sequence + 8, CssScope);
        builder.AddContent(sequence + 9, Model.Favorites);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Wraps the preview in a div captured as DivMediaPreview, then renders by category. Audio and
    /// video get a video-privezo player with controls, documents and PDFs get an image link to the
    /// placeholder, and everything else gets an image link to MediaUrl itself.
    /// </summary>
    private void BuildMediaPreview(RenderTreeBuilder builder)
    {
        builder.OpenElement(59, "div");
        builder.AddAttribute(60, "class", "tile-media-preview-wrapper");
        builder.AddAttribute(61, CssScope);
        builder.AddElementReferenceCapture(62, value => DivMediaPreview = value);

        switch (Model.Category)
        {
            case NftItemCategory.Audio:
                // Audio plays through a video element so the poster graphic can fill the tile. The
                // reference captured on the outer video-privezo element is what CreateVideo
                // receives.
                builder.OpenElement(73, "video-privezo");
                builder.AddAttribute(74, "data-visible-autoplay-false");
                builder.AddAttribute(75, CssScope);
                builder.AddElementReferenceCapture(76, value => PlayerAudio = value);
                builder.AddMarkupContent(77, PlayerControlsMarkup);
                builder.OpenElement(78, "a");
                builder.AddAttribute(79, "href", Url);
                builder.AddAttribute(80, "class", "tile-media-preview tile-media-preview--audio");
                builder.AddAttribute(81, CssScope);
                builder.OpenElement(82, "video");
                builder.AddAttribute(83, "src", Model.MediaUrl);
                builder.AddAttribute(84, "poster", PosterUrl);
                builder.AddAttribute(85, "class", "media-preview-item img-fluid");
                builder.AddAttribute(86, "loop");
                builder.AddAttribute(87, "controlsList", "nodownload");
                builder.AddAttribute(88, "playsinline");
                builder.AddAttribute(89, "disablePictureInPicture");
                builder.AddAttribute(90, "disableRemotePlayback");
                builder.AddAttribute(91, CssScope);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                break;

            case NftItemCategory.Video:
            {
                // FileType is appended as the MIME subtype, so "mp4" gives "video/mp4" for the
                // source element.
                var mediaType = "video/" + Model.FileType;
                builder.OpenElement(92, "video-privezo");
                builder.AddAttribute(93, "data-visible-autoplay-false");
                builder.AddAttribute(94, CssScope);
                builder.AddElementReferenceCapture(95, value => PlayerVideo = value);
                builder.AddMarkupContent(96, PlayerControlsMarkup);
                builder.OpenElement(97, "a");
                builder.AddAttribute(98, "href", Url);
                builder.AddAttribute(99, "class", "tile-media-preview tile-media-preview--video");
                builder.AddAttribute(100, CssScope);
                builder.OpenElement(101, "video");
                builder.AddAttribute(102, "class", "media-preview-item img-fluid");
                builder.AddAttribute(103, "loop");
                builder.AddAttribute(104, "controlsList", "nodownload noremoteplayback");
                builder.AddAttribute(105, "playsinline");
                builder.AddAttribute(106, "disablePictureInPicture");
                builder.AddAttribute(107, "poster", PosterUrl);
                builder.AddAttribute(108, CssScope);
                builder.OpenElement(109, "source");
                builder.AddAttribute(110, "type", mediaType);
                builder.AddAttribute(111, "src", Model.MediaUrl + "#t=0.001");
                builder.AddAttribute(112, CssScope);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                break;
            }

            case NftItemCategory.Document:
            case NftItemCategory.PDF:
                // Base 113 uses 113 to 122. The default case's base 63 uses 63 to 72, just below
                // the audio player's 73.
                AddImageLink(builder, 113, PosterUrl);
                break;

            default:
                AddImageLink(builder, 63, Model.MediaUrl);
                break;
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Emits a link to the item detail page that wraps an image, using ten numbers from the base.
    /// </summary>
    private void AddImageLink(RenderTreeBuilder builder, int sequence, string source)
    {
        builder.OpenElement(sequence, "a");
        builder.AddAttribute(sequence + 1, "href", Url);
        builder.AddAttribute(sequence + 2, "class", "tile-media-preview");
        builder.AddAttribute(sequence + 3, CssScope);
        builder.OpenElement(sequence + 4, "img");
        builder.AddAttribute(sequence + 5, "loading", ImageLoadingType);
        builder.AddAttribute(sequence + 6, "class", "img-fluid media-preview-item");
        builder.AddAttribute(sequence + 7, "src", source);
        builder.AddAttribute(sequence + 8, "alt", Model.AltText);
        builder.AddAttribute(sequence + 9, CssScope);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The title link, creator and pricing sit inside the inner div. The bottom bar, holding either
    /// a status or the buttons plus the menu, sits after it.
    /// </summary>
    private void BuildContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(144, "div");
        builder.AddAttribute(145, "class", "tile-content");
        builder.AddAttribute(146, CssScope);

        builder.OpenElement(147, "div");
        builder.AddAttribute(148, "class", "tile-content-inner");
        builder.AddAttribute(149, CssScope);

        builder.OpenElement(150, "div");
        builder.AddAttribute(151, "class", "tile-content-top");
        builder.AddAttribute(152, CssScope);
        builder.OpenElement(153, "a");
        builder.AddAttribute(154, "href", Url);
        builder.AddAttribute(155, "class", "item-title");
        builder.AddAttribute(156, CssScope);
        builder.AddContent(157, Model.Name);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(158, "\n        \n\n        ");
        BuildCreator(builder);
        builder.AddMarkupContent(185, "\n        \n        ");
        BuildPricing(builder);

        builder.CloseElement();

        builder.AddMarkupContent(236, "\n    \n    ");
        BuildBottom(builder);

        builder.CloseElement();
    }

    /// <summary>
    /// Avatar and name both link to UrlUser. The verified badge follows the name only when
    /// Model.IsVerified is set.
    /// </summary>
    private void BuildCreator(RenderTreeBuilder builder)
    {
        builder.OpenElement(159, "div");
        builder.AddAttribute(160, "class", "tile-content-middle");
        builder.AddAttribute(161, CssScope);

        builder.OpenElement(162, "a");
        builder.AddAttribute(163, "class", "avatar-wrapper");
        builder.AddAttribute(164, "href", UrlUser);
        builder.AddAttribute(165, CssScope);
        builder.OpenElement(166, "img");
        builder.AddAttribute(167, "loading", ImageLoadingType);
        builder.AddAttribute(168, "class", "avatar");
        builder.AddAttribute(169, "src", Model.CreatorAvatar);
        builder.AddAttribute(170, "alt", "avatar");
        builder.AddAttribute(171, CssScope);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(172, "\n            ");

        builder.OpenElement(173, "div");
        builder.AddAttribute(174, "class", "item-collector");
        builder.AddAttribute(175, CssScope);
        builder.OpenElement(176, "a");
        builder.AddAttribute(177, "href", UrlUser);
        builder.AddAttribute(178, "class", "collector-name");
        builder.AddAttribute(179, CssScope);
        builder.AddContent(180, Model.CreatorName);
        builder.CloseElement();

        if (Model.IsVerified)
        {
            builder.OpenComponent<PrivezoTooltip>(181);
            builder.AddAttribute(182, "TooltipText", "Privezo Verified");
            builder.AddAttribute(183, "ChildContent", (RenderFragment)(content =>
                content.AddMarkupContent(184, "<i class=\"icon-color collector-verified icon icon-verify-sign verified-icon\" b-p717j4gpc6></i>")));
            builder.CloseComponent();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Fixed-price listings show a main price, the chain icon and approximate conversions. Anything
    /// else, including a null ListingDetail, shows just the chain icon.
    /// </summary>
    private void BuildPricing(RenderTreeBuilder builder)
    {
        builder.OpenElement(186, "div");
        builder.AddAttribute(187, "class", "tile-content-pricing");
        builder.AddAttribute(188, CssScope);

        if (Model.ListingDetail?.IsFixedPrice == true)
        {
            builder.OpenElement(189, "div");
            builder.AddAttribute(190, "class", "prices");
            builder.AddAttribute(191, CssScope);

            builder.OpenElement(192, "div");
            builder.AddAttribute(193, "class", "price-value");
            builder.AddAttribute(194, CssScope);
            // LORDENO listings show the USD price in the main slot and skip the approximate USD
            // line below. Other chains show the fixed price there and USD underneath.
            if (Model.Chain != Blockchain.LORDENO)
            {
                builder.OpenElement(195, "span");
                builder.AddAttribute(196, "class", "value-blockchain");
                builder.AddAttribute(197, CssScope);
                builder.AddContent(198, Model.ListingDetail.FixedPrice);
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(199, "span");
                builder.AddAttribute(200, "class", "value-blockchain");
                builder.AddAttribute(201, CssScope);
                builder.AddContent(202, Model.PriceUsdFormat);
                builder.CloseElement();
            }
            AddChainTooltip(builder, 203);
            builder.CloseElement();

            builder.AddMarkupContent(209, "\n                    ");

            builder.OpenElement(210, "div");
            builder.AddAttribute(211, "class", "price-value-2");
            builder.AddAttribute(212, CssScope);
            if (Model.Chain != Blockchain.LORDENO)
            {
                builder.OpenElement(213, "span");
                builder.AddAttribute(214, "class", "value-usd");
                builder.AddAttribute(215, CssScope);
                // The approximate USD value is followed by a comma so the currency line after it
                // reads as a list.
                builder.AddMarkupContent(216, "≈ ");
                builder.AddContent(217, Model.PriceUsdFormat);
                builder.AddContent(218, ", ");
                builder.CloseElement();
            }
            builder.OpenElement(219, "span");
            builder.AddAttribute(220, "class", "value-lordeno");
            builder.AddAttribute(221, CssScope);
            builder.AddMarkupContent(222, "≈ <i class=\"icon icon-privezo-currency\" b-p717j4gpc6></i>");
            // The custom format groups thousands and keeps up to six decimals without trailing
            // zeros. Under an en-US culture, 1234.5 gives "1,234.5" and 0.25 gives ".25", since
            // "#" drops a lone leading zero.
            builder.AddContent(223, Model.PricePrivezo.ToString("#,#.######"));
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(224, "div");
            builder.AddAttribute(225, "class", "prices");
            builder.AddAttribute(226, CssScope);
            builder.OpenElement(227, "div");
            builder.AddAttribute(228, "class", "price-value");
            builder.AddAttribute(229, CssScope);
            AddChainTooltip(builder, 230);
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Humanizer turns the chain enum name into the tooltip text, and the icon classes come from
    /// CurrencyIcon. Six numbers are used from the base, so bases 203 and 230 end at 208 and 235.
    /// </summary>
    private void AddChainTooltip(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenComponent<PrivezoTooltip>(sequence);
        builder.AddAttribute(sequence + 1, "TooltipText", Model.Chain.Humanize());
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(sequence + 3, "i");
            content.AddAttribute(sequence + 4, "class", "icon " + CurrencyIcon + " icon-blockchain");
            content.AddAttribute(sequence + 5, CssScope);
            content.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Mint processing shows "Minting". Otherwise purchase processing shows "Purchasing". Only when
    /// neither is set do the action buttons render. The menu is added in every one of these cases,
    /// except in preview.
    /// </summary>
    private void BuildBottom(RenderTreeBuilder builder)
    {
        builder.OpenElement(237, "div");
        builder.AddAttribute(238, "class", "tile-content-bottom");
        builder.AddAttribute(239, CssScope);

        if (Model.IsMintProcessing)
            builder.AddMarkupContent(240, StatusMarkup("Minting"));
        else if (Model.IsPurchaseProcessing)
            builder.AddMarkupContent(241, StatusMarkup("Purchasing"));
        else
            BuildButtons(builder);

        if (!IsPreview)
            BuildMenu(builder);

        builder.CloseElement();
    }

    /// <summary>
    /// The text goes into raw markup without encoding, so it must be fixed text; both callers pass
    /// literals.
    /// </summary>
    private static string StatusMarkup(string text)
    {
        return "<div class=\"minting-status\" b-p717j4gpc6><span class=\"text\" b-p717j4gpc6>" + text
            + "</span>\n                 <div class=\"circle-half-loader\" b-p717j4gpc6><div class=\"loader\" b-p717j4gpc6></div></div></div>";
    }

    /// <summary>
    /// Owners holding at least one copy can see list or edit. Non-owners can see buy and offer when
    /// selling is enabled and the listing allows them.
    /// </summary>
    private void BuildButtons(RenderTreeBuilder builder)
    {
        builder.OpenElement(242, "div");
        builder.AddAttribute(243, "class", "button-group");
        builder.AddAttribute(244, CssScope);

        bool isOwning = Model.NumberOwned > 0 && Model.IsCurrentOwner;

        // IsForSaleByYou splits the owner case: the list button shows when it is false and the
        // edit button when it is true, so at most one of them appears. Both lead to the same
        // listing editor path.
        if (isOwning && !Model.IsForSaleByYou && Model.IsSellingEnabled)
            AddLinkButton(builder, 245, "/edit/nft/list/" + Model.Guid, "list-sale-btn btn", Localizer["ListForSale"].Value);

        if (isOwning && Model.IsForSaleByYou && Model.IsEditingEnabled)
            AddLinkButton(builder, 253, "/edit/nft/list/" + Model.Guid, "edit-listing-btn btn", Localizer["EditListing"].Value);

        // Buy and offer are checked independently, so a listing that allows both shows both
        // buttons.
        bool canTrade = !Model.IsCurrentOwner && Model.IsSellingEnabled;

        if (canTrade && Model.ListingDetail?.IsCanBuy == true)
        {
            builder.OpenElement(261, "button");
            builder.AddAttribute(262, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(DoOnClickBuy)));
            builder.AddAttribute(263, "class", "buy-btn btn");
            builder.AddAttribute(264, CssScope);
            builder.OpenElement(265, "span");
            builder.AddAttribute(266, "class", "btn-text");
            builder.AddAttribute(267, CssScope);
            builder.AddContent(268, Localizer["BuyNow"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        // The offer button is only a link to the item detail page.
        if (canTrade && Model.ListingDetail?.IsCanOffer == true)
            AddLinkButton(builder, 269, Url, "make-offer-btn btn", Localizer["MakeAnOffer"].Value);

        builder.CloseElement();
    }

    /// <summary>
    /// A link styled as a button, using eight numbers from the base. Bases 245, 253 and 269 end at
    /// 252, 260 and 276, just below the menu's 277.
    /// </summary>
    private void AddLinkButton(RenderTreeBuilder builder, int sequence, string href, string cssClass, string text)
    {
        builder.OpenElement(sequence, "a");
        builder.AddAttribute(sequence + 1, "href", href);
        builder.AddAttribute(sequence + 2, "class", cssClass);
        builder.AddAttribute(sequence + 3, CssScope);
        builder.OpenElement(sequence + 4, "span");
        builder.AddAttribute(sequence + 5, "class", "btn-text");
        builder.AddAttribute(sequence + 6, CssScope);
        builder.AddContent(sequence + 7, text);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Ellipsis dropdown holding a single share item. It shares this tile's detail Url with its
    /// tooltip hidden.
    /// </summary>
    private void BuildMenu(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PrivezoDropDownMenuEllipse>(277);
        builder.AddAttribute(278, "DropDownMenu", (RenderFragment)(menu =>
        {
            menu.OpenComponent<PrivezoDropDownItem>(279);
            menu.AddAttribute(280, "OnClick", EventCallback.Factory.Create(this, new Action(() => MenuItemClicked("24 hours"))));
            menu.AddAttribute(281, "CssClassButton", "dropdown-item-dropdown");
            menu.AddAttribute(282, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<PrivezoShare>(283);
                item.AddAttribute(284, "Title", Localizer["Share"].Value);
                item.AddAttribute(285, "IsHideTooltip", true);
                item.AddAttribute(286, "ShareType", ShareType.Nft);
                item.AddAttribute(287, "LinkToItem", Url);
                item.CloseComponent();
            }));
            menu.CloseComponent();
        }));
        builder.CloseComponent();
    }

    #endregion

    /// <summary>
    /// The only caller is the Buy Now button, which renders only when ListingDetail exists and
    /// allows buying. IsBuyersChoice is true exactly for LORDENO items.
    /// </summary>
    private async Task DoOnClickBuy()
    {
        if (OnClickBuy.HasDelegate)
        {
            var dto = new DoBuyModel
            {
                ListingGuid = Model.ListingDetail.Guid,
                IsBuyersChoice = this.Model.Chain == Blockchain.LORDENO
            };
            await OnClickBuy.InvokeAsync(dto);
        }
    }

    private void MenuItemClicked(string what)
    {
        
    }

    /// <summary>
    /// Posts the item Guid to the add-favorite endpoint. On a non-null, successful result it flips
    /// IsFavorited and moves the count one step to match: a favorited item with 5 favorites becomes
    /// unfavorited with 4. One call path serves both directions, with the local change following
    /// the previous IsFavorited value. On any other outcome the model is left as it was.
    /// </summary>
    private async Task AddFavorite()
    {
        if (Model != null)
        {
            try
            {
                var url = "api/nftitems/addfav" + "?id=" + this.Model.Guid;

                ActionResultModel result = await this.ApiDataClient.Post<ActionResultModel>(url, false);

                if (result != null && result.IsSuccess)
                {
                    if (this.Model.IsFavorited)
                    {
                        this.Model.IsFavorited = !this.Model.IsFavorited;
                        Model.Favorites--;
                    }
                    else
                    {
                        this.Model.IsFavorited = !this.Model.IsFavorited;
                        ++Model.Favorites;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
