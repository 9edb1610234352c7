/*
 * Renders the header's notifications button: a pulse-icon anchor toggles a menu with a fixed
 * header and a body that hosts the notification entries passed in by the parent. OnInitialized
 * turns the size and alignment parameters into class strings once. BuildRenderTree writes the
 * markup and captures the anchor and menu elements. Clicking the anchor sends the captured anchor
 * reference to the shared dropdown toggle.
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
    public class DropDownNotifications : PrivezoControlBase
    {
        [Parameter]
        public RenderFragment? DropDownMenu { get; set; }
        [Parameter]
        public DropDownMenuSize MenuSize { get; set; } = DropDownMenuSize.Normal;
        [Parameter]
        public DropDownMenuAlign MenuAlign { get; set; } = DropDownMenuAlign.Right;

        public ElementReference Element { get; set; }
        public ElementReference ElementButton { get; set; }

        protected string CssClass { get; set; }
        protected string CssMenuAlign { get; set; }

        /// <summary>
        /// Computed once before the first render; Small gives "btn btn-sm " with a trailing space,
        /// and Right alignment gives "dropdown-menu-end".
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
        /// Depends on ElementButton, which the capture at sequence 7 assigns during rendering.
        /// </summary>
        public async Task ToggleMenu()
        {
            await ComponentsProc.DropdownToggle(ElementButton);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "dropdown dropdown--v1");

            builder.OpenElement(2, "a");
            builder.AddAttribute(3, "class", "btn-action btn-notifications btn btn--white");
            builder.AddAttribute(4, "data-bs-toggle", "dropdown");
            builder.AddAttribute(5, "data-bs-auto-close", "outside");
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleMenu));
            builder.AddElementReferenceCapture(7, reference => ElementButton = reference);
            builder.AddMarkupContent(8, "<i class=\"icon icon-pulse\"></i>");
            builder.CloseElement();

            builder.AddMarkupContent(9, "\n    ");

            builder.OpenElement(10, "div");
            // The default Right alignment yields "dropdown-menu dropdown-menu--notifications
            // dropdown-menu-end".
            builder.AddAttribute(11, "class", "dropdown-menu dropdown-menu--notifications " + CssMenuAlign);
            builder.AddElementReferenceCapture(12, reference => Element = reference);
            // The header, including the See All link, is static markup with no handler attached
            // here.
            builder.AddMarkupContent(13, "<div class=\"notifications-header\"><span class=\"title\">Notifications</span>\n            <a class=\"see-all\">See All</a></div>\n        \n        ");

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "notifications-body");
            // DropDownMenu renders inside the body div, so a null fragment leaves an empty body
            // under the header.
            builder.AddContent(16, DropDownMenu);
            builder.CloseElement();

            builder.CloseElement();
            // Closes the menu div, then the outer dropdown div opened at sequence 0.
            builder.CloseElement();
        }
    }
}
