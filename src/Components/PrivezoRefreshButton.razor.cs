/*
 * Renders a small outline refresh button; a click runs the OnRefreshClick callback supplied by the
 * parent.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Threading.Tasks;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public class PrivezoRefreshButton : ComponentBase
    {
        [Parameter] public EventCallback OnRefreshClick { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "class", "btn btn--xs btn--outline-gray btn--oval refresh-btn");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RefreshData));
            builder.AddMarkupContent(3, "<i class=\"list-item-icon icon icon-refresh-02\"></i>");
            builder.CloseElement();
        }

        private async Task RefreshData()
        {
            // Without a parent handler, HasDelegate is false and a click does nothing. Otherwise
            // the parent's callback is awaited, and Blazor then re-renders the parent that owns
            // it.
            if (OnRefreshClick.HasDelegate)
            {
                await OnRefreshClick.InvokeAsync();
            }
        }
    }
}
