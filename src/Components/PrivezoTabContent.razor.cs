using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    /// <summary>
    /// One tab page; it registers with the cascading PrivezoTabControl and renders only while it
    /// is the active page.
    /// </summary>
    public class PrivezoTabContent : ComponentBase
    {
        [CascadingParameter] private PrivezoTabControl Parent { get; set; }

        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public string Title { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Compared by reference, so each tab instance is told apart even when titles repeat.
            if (Parent.ActivePage == this)
            {
                builder.AddContent(0, ChildContent);
            }
        }

        protected override void OnInitialized()
        {
            // Fails early so a tab placed outside a tab control gives a clear message instead of a
            // null dereference while rendering.
            if (Parent == null)
                throw new ArgumentNullException("Parent", "TabContent must exist within a TabControl");

            base.OnInitialized();

            // Registration order follows initialisation order, which is the order the tabs appear
            // in the markup.
            Parent.AddPage(this);
        }
    }
}
