/*
 * Wraps ChildContent in a focusable span carrying Bootstrap tooltip attributes. After the first
 * render it passes that span to ComponentsProc.CreateTooltip, but only when TooltipText has
 * visible text.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using NFTMarket.Customer.Web.Client.Razor.Processors;
using System;
using System.Threading.Tasks;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public class PrivezoTooltip : ComponentBase
    {
        [Inject] IComponentsProcessor ComponentsProc { get; set; }
        [Parameter] public RenderFragment ChildContent  { get; set; }
        [Parameter] public string         TooltipText   { get; set; }
        [Parameter] public string         CssClass      { get; set; }
        

        public ElementReference bsTooltip { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "span");
            // A null CssClass gives "bstooltip-wrapper " with a trailing space, since string
            // concatenation treats null as empty.
            builder.AddAttribute(1, "class", "bstooltip-wrapper " + CssClass);
            builder.AddAttribute(2, "tabindex", "0");
            builder.AddAttribute(3, "data-bs-toggle", "tooltip");
            builder.AddAttribute(4, "title", TooltipText);
            builder.AddElementReferenceCapture(5, value => bsTooltip = value);
            builder.AddContent(6, ChildContent);
            builder.CloseElement();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Creation is attempted only once. If TooltipText is blank on the first render and set
            // later, only the title attribute updates and CreateTooltip is never called.
            if(firstRender)
            {
                if(!string.IsNullOrWhiteSpace(TooltipText))
                    await ComponentsProc.CreateTooltip(bsTooltip);
            }

            await base.OnAfterRenderAsync(firstRender);
        }
    }
}
