/*
 * Code-behind for one dropdown menu entry that renders either as a link, optionally opening in a
 * new window, or as a button whose click is forwarded to OnClick.
 */
using Microsoft.AspNetCore.Components;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public partial class PrivezoDropDownItem
    {
        #region Parameters

        [Parameter]
        public RenderFragment ChildContent { get; set; }


        [Parameter]
        public string CssClassButton { get; set; } = "dropdown-item";


        [Parameter]
        public bool IsLink { get; set; } = false;

        [Parameter]
        public bool IsLinkNewWindow { get; set; } = false;

        [Parameter]
        public string LinkUrl { get; set; }

        [Parameter]
        public EventCallback OnClick { get; set; }
        #endregion

        #region Methods
        protected async Task DoClick()
        {
            // Without a bound handler the click does nothing.
            if (OnClick.HasDelegate)
            {
                await this.OnClick.InvokeAsync();
            }
        }
        #endregion
    }
}
