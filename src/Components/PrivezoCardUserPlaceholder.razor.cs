/*
 * Renders Count skeleton artist cards as static placeholder-glow markup. Each card has a cover
 * box, an avatar, nickname and username bars, follower text and a small button.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public class PrivezoCardUserPlaceholder : ComponentBase
    {
        /// <summary>
        /// How many cards to draw; zero or less draws none.
        /// </summary>
        [Parameter] public int Count { get; set; }

        /// <summary>
        /// The markup carries no Blazor event handlers, so its anchors and button behave only as
        /// plain HTML.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Each pass adds one more tile-col div as a sibling of the previous one.
            for (int i = 0; i < Count; i++)
            {
                // Repeats the same static markup under sequence 0 each time. The &#8192; spaces
                // only size the glowing bars, for example two for the follower count.
                builder.AddMarkupContent(0, "<div class=\"tile-col\"><div class=\"tile artist-tile--v1 privezo-placeholder\"><div class=\"tile-media-preview-wrapper\"><div class=\"image-overlap-icon icon-top-right item-privezo-featured\"><i class=\"icon placeholder-glow\"></i></div>\n            <div class=\"placeholder-glow tile-media-preview rounded--10\"></div></div>\n        <div class=\"avatar-wrapper\"><div class=\"avatar placeholder-glow\"></div></div>\n\n        <div class=\"tile-content\"><div class=\"tile-content-top\"><div class=\"creator-nick placeholder-glow w-75 mx-auto\">\n                    &#8192;&#8192;&#8192;&#8192;</div></div>\n\n            <div class=\"tile-content-middle\"><a href=\"#\" class=\"creator-username placeholder-glow\">&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;\n                </a></div>\n\n            <div class=\"tile-content-bottom\"><div><span class=\"follower-count placeholder-glow\">&#8192;&#8192;</span>\n                    <span class=\"follower-title placeholder-glow\">&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;</span></div>\n                <div class=\"button-group\"><a href=\"#\" class=\"btn placeholder-glow btn--sm\">&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;</a></div></div></div></div></div>");
            }
        }
    }
}
