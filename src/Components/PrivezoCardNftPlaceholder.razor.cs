/*
 * Renders Count copies of a skeleton NFT card made only of placeholder-glow classes. Each card has
 * icon groups for view and favourite counters, a media box, title and creator bars, a button and a
 * dropdown icon. Nothing in the card is bound to data or handled by Blazor, so Count is the only
 * input.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;


namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public class PrivezoCardNftPlaceholder : ComponentBase
    {
        /// <summary>
        /// Tile count, read only by the loop below.
        /// </summary>
        [Parameter] public int Count { get; set; }

        /// <summary>
        /// Every tile is inserted as a raw HTML string. The browser receives it as written, and
        /// Blazor does not track its inner elements separately.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The loop runs zero times for zero or any negative Count, leaving no output.
            // Otherwise n passes give n tile-col divs side by side where this component sits.
            for (int i = 0; i < Count; i++)
            {
                // All tiles share sequence 0; the markup is the same each time, so reusing the
                // number is harmless. The runs of &#8192; spaces set the width of each placeholder
                // bar, so their count has to follow the real tile's text lengths.
                builder.AddMarkupContent(0, "<div class=\"tile-col\"><div class=\"tile user-tile--v1 privezo-placeholder\"><div class=\"nft-info-icons\"><div class=\"icon-group\"><div class=\"single-item\"><i class=\"icon placeholder-glow\"></i></div>\n                 <div class=\"single-item\"><i class=\"icon placeholder-glow\"></i></div></div>\n              \n              <div class=\"icon-group\"><div class=\"single-item item-view-counter\"><i class=\"icon placeholder-glow\"></i>\n                    <span class=\"counter-value placeholder-glow\"> &#8192;&#8192;&#8192;&#8192;&#8192;</span></div>\n                 \n                 <button class=\"single-item item-favorite\"><i class=\"icon placeholder-glow\"></i>\n                   <span class=\"counter-value placeholder-glow\"> &#8192;&#8192;&#8192;&#8192;</span></button></div></div>\n           \n           <div class=\"tile-media-preview-wrapper\"><a href=\"#\" class=\"tile-media-preview\"><div class=\"placeholder-glow w-100 h-100 rounded--10\"></div></a></div>\n           \n\n           <div class=\"tile-content\"><div class=\"tile-content-inner\"><div class=\"tile-content-top\"><a href=\"#\" class=\"item-title placeholder-glow\">&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;</a></div>\n                 \n\n                 <div class=\"tile-content-middle\"><a class=\"avatar-wrapper\" href=\"#\"><div class=\"avatar placeholder-glow\"></div></a>\n                    <div class=\"item-collector\"><a href=\"#\" class=\"collector-name placeholder-glow\">&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;</a></div></div></div>\n              \n              <div class=\"tile-content-bottom\"><div class=\"button-group\"><button class=\"btn placeholder-glow\">&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;</button></div>\n                 \n                 <div class=\"dropdown dropdown--default\"><i class=\"icon placeholder-glow\"></i></div></div></div></div></div>");
            }
        }
    }
}
