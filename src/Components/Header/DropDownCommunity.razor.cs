/*
 * Renders a navigation list item whose anchor shows a title and toggles a nested list of menu
 * items supplied by the parent. OnInitialized computes size and alignment class strings from the
 * parameters once. BuildRenderTree emits the markup and captures references to the anchor and the
 * list. The anchor's click passes the captured anchor to the shared dropdown toggle.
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
    public class DropDownCommunity : PrivezoControlBase
    {
        [Parameter]
        public RenderFragment? DropDownMenu { get; set; }
        [Parameter]
        public DropDownMenuSize MenuSize { get; set; } = DropDownMenuSize.Normal;
        [Parameter]
        public DropDownMenuAlign MenuAlign { get; set; } = DropDownMenuAlign.Right;
        [Parameter]
        public string? Title { get; set; } = "Action";

        public ElementReference Element { get; set; }
        public ElementReference ElementButton { get; set; }

        protected string CssClass { get; set; }
        protected string CssMenuAlign { get; set; }

        /// <summary>
        /// Runs once per instance; Right maps to "dropdown-menu-right" here rather than the "-end"
        /// class the other header dropdowns use, and Large gives "btn btn-lg ".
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
                case DropDownMenuAlign.Right: CssMenuAlign = "dropdown-menu-right"; break;
            }
        }

        /// <summary>
        /// Uses the reference captured at sequence 8, so it works only after the anchor has
        /// rendered.
        /// </summary>
        public async Task ToggleMenu()
        {
            await ComponentsProc.DropdownToggle(ElementButton);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "li");
            builder.AddAttribute(1, "class", "nav-item dropdown dropdown--v1");

            builder.OpenElement(2, "a");
            builder.AddAttribute(3, "class", "nav-link dropdown-toggle");
            builder.AddAttribute(4, "href", "#");
            builder.AddAttribute(5, "data-bs-toggle", "dropdown");
            builder.AddAttribute(6, "data-bs-auto-close", "outside");
            builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleMenu));
            builder.AddElementReferenceCapture(8, reference => ElementButton = reference);
            // Title defaults to "Action"; if a parent sets it to null the anchor renders with no
            // text.
            builder.AddContent(9, Title);
            builder.CloseElement();

            builder.AddMarkupContent(10, "\n    ");

            builder.OpenElement(11, "ul");
            builder.AddAttribute(12, "class", "dropdown-menu dropdown-menu-nav");
            builder.AddElementReferenceCapture(13, reference => Element = reference);
            // The fragment is placed directly inside the ul, so any li elements it contains become
            // direct children of the list; a null fragment leaves the list empty.
            builder.AddContent(14, DropDownMenu);
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
