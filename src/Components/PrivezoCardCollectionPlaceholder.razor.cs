/*
 * Renders Count identical skeleton tiles shaped like a collection card, built from
 * placeholder-glow boxes and bars. They carry no data, events or state, so the output depends only
 * on Count.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public class PrivezoCardCollectionPlaceholder : ComponentBase
    {
        /// <summary>
        /// Number of tiles to draw.
        /// </summary>
        [Parameter] public int Count { get; set; }

        /// <summary>
        /// Each tile goes in as one raw HTML block, so it is written to the DOM as given and is not
        /// split into elements that the diff can update one by one.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Zero or any negative Count means the body never runs and nothing is rendered. Three
            // passes give three sibling tile-col divs at this component's position, with no
            // wrapper element of its own.
            for (int i = 0; i < Count; i++)
            {
                // Every tile uses sequence 0 because the markup never changes, so the diff has
                // nothing to track between loop passes. The repeated &#8192; entities are
                // fixed-width spaces that give each glowing bar its width, so changing how many
                // there are changes the bar length.
                builder.AddMarkupContent(0, "<div class=\"tile-col\"><div class=\"tile collection-tile--v1 privezo-placeholder\"><div class=\"tile-media-preview-wrapper\"><div class=\"image-overlap-icon icon-top-right\"><i class=\"icon placeholder-glow border-0\"></i></div>\n                <a href=\"#\" class=\"tile-media-preview\"><div class=\"img-fluid media-preview-item placeholder-glow w-100 h-100\"></div></a></div>\n            \n            <div class=\"tile-content-wrapper\"><div class=\"tile-content-top\"><span class=\"placeholder-glow placeholder-xs\">&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;</span></div>\n                \n\n                <div class=\"tile-content-bottom\"><a class=\"avatar-wrapper\" href=\"#\"><div class=\"placeholder-glow avatar\"></div></a>\n                    <div class=\"content\"><div class=\"content-left\"><div class=\"item-collector\"><span href=\"#\" class=\"collector-name placeholder-glow placeholder-xs\">&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;</span>\n                                <i class=\"icon placeholder-solid\"></i></div>\n                            <div class=\"price-value\"><span href=\"#\" class=\"collector-name placeholder-glow placeholder-xs\">&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;</span>&#8192;\n                                <i class=\"icon placeholder-solid\"></i></div></div>\n                        \n                        <div class=\"placeholder-glow\">&#8192;&#8192;&#8192;&#8192;&#8192;&#8192;\n                        </div></div></div></div></div></div>");
            }
        }
    }
}
