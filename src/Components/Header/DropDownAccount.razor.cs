/*
 * Renders the header's account button as a dropdown: a profile-icon anchor toggles a menu that
 * holds a chain selector component and whatever list items the parent passes in. OnInitialized
 * derives CSS class strings from the size and alignment parameters before the first render.
 * BuildRenderTree emits the markup and captures element references. The anchor's click handler
 * uses the captured button reference to toggle the menu through the shared component helpers.
 */
using NFTMarket.Customer.Web.Client.Razor.Globals.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Text;

namespace NFTMarket.Customer.Web.Client.Razor.Components.Header
{
    public class DropDownAccount : PrivezoControlBase
    {
        [Parameter]
        public RenderFragment? DropDownMenu { get; set; }
        [Parameter]
        public DropDownMenuSize MenuSize { get; set; } = DropDownMenuSize.Normal;
        [Parameter]
        public DropDownMenuAlign MenuAlign { get; set; } = DropDownMenuAlign.Right;
        [Parameter]
        public string WalletAddress { get; set; }

        public ElementReference Element { get; set; }
        public ElementReference ElementButton { get; set; }

        protected string CssClass { get; set; }
        protected string CssMenuAlign { get; set; }

        /// <summary>
        /// Runs once per instance, so changing MenuSize or MenuAlign later does not rebuild these
        /// strings. Each class is followed by a space, so Small yields "btn btn-sm " and Normal
        /// yields "btn ".
        /// </summary>
        protected override void OnInitialized()
        {
            List<string> cssClasses = new() { "btn" };

            switch (MenuSize)
            {
                case DropDownMenuSize.Small: cssClasses.Add("btn-sm"); break;
                case DropDownMenuSize.Large: cssClasses.Add("btn-lg"); break;
            }

            StringBuilder builder = new();
            foreach (string cssClass in cssClasses) builder.Append($"{cssClass} ");

            CssClass = builder.ToString();

            switch (MenuAlign)
            {
                case DropDownMenuAlign.Left: CssMenuAlign = string.Empty; break;
                case DropDownMenuAlign.Right: CssMenuAlign = "dropdown-menu-end"; break;
            }
        }

        /// <summary>
        /// ElementButton is only filled once the capture in BuildRenderTree has run, so this relies
        /// on the anchor having been rendered, which holds whenever it is invoked from that
        /// anchor's click.
        /// </summary>
        public async Task ToggleMenu()
        {
            await ComponentsProc.DropdownToggle(ElementButton);
        }

        /// <summary>
        /// The toast is shown only after the clipboard call has completed.
        /// </summary>
        private async Task CopyWalletAddress()
        {
            await InteropProc.CopyClipboard(WalletAddress);
            await ComponentsProc.ShowToast(ToastType.Info, "Address copied");
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "dropdown dropdown--v1");

            builder.OpenElement(2, "a");
            builder.AddAttribute(3, "class", "btn-action btn-user-dropdown btn btn--white");
            builder.AddAttribute(4, "data-bs-toggle", "dropdown");
            builder.AddAttribute(5, "data-bs-auto-close", "outside");
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleMenu));
            builder.AddElementReferenceCapture(7, reference => ElementButton = reference);
            builder.AddMarkupContent(8, "<i class=\"icon icon-profile\"></i>");
            builder.CloseElement();

            builder.AddMarkupContent(9, "\n    ");

            builder.OpenElement(10, "div");
            // With the default Right alignment this yields "dropdown-menu dropdown-menu--user
            // dropdown-menu-end"; Left appends an empty string, leaving a trailing space.
            builder.AddAttribute(11, "class", "dropdown-menu dropdown-menu--user " + CssMenuAlign);
            builder.AddElementReferenceCapture(12, reference => Element = reference);

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "wallet-id");
            builder.OpenComponent<PrivezoDropDownMenuChains>(15);
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(16, "\n        ");

            builder.OpenElement(17, "ul");
            builder.AddAttribute(18, "class", "navbar-nav");
            builder.AddContent(19, DropDownMenu);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
