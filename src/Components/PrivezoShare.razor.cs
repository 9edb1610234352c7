/*
 * Renders a share dropdown inside a tooltip. The menu has Twitter, Facebook and Telegram items
 * whose links open in a new window, plus a Copy Link item that sends the address to the clipboard
 * interop and then shows a success toast. The address comes from Url, which uses LinkToItem when
 * given and the current page otherwise. Every item calls CloseMenu through ddlShare, the dropdown
 * instance captured during rendering, so the menu has always rendered before any item handler
 * runs.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using NFTMarket.Customer.Web.Client.Razor.Processors;
using NFTMarket.Customer.Web.Shared.Enums;
using System;
using System.Threading.Tasks;
using static NFTMarket.Customer.Web.Client.Business.Processors.StringProcessor;
using NFTMarket.Customer.Web.Client.Razor.Globals.Enums;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public class PrivezoShare : ComponentBase
    {
        [Inject] public NavigationManager        NavManager       { get; set; }
        [Inject] public IInteropProcessor        InteropProcessor { get; set; }
        [Inject] public IComponentsProcessor     ComponentsProc   { get; set; }

        /// <summary>
        /// Optional address to share; null, empty or whitespace makes Url fall back to the page
        /// currently shown.
        /// </summary>
        [Parameter] public string LinkToItem { get; set; }
        [Parameter] public string Title { get; set; }
        /// <summary>
        /// Passed straight to the dropdown's button; the default applies when the parent sets
        /// nothing.
        /// </summary>
        [Parameter] public string CssClassButton { get; set; } = "dropdown-item";

        [Parameter] public ShareType ShareType  { get; set; }
        /// <summary>
        /// True replaces the "Share" tooltip text with an empty string.
        /// </summary>
        [Parameter] public bool      IsHideTooltip { get; set; }

        /// <summary>
        /// Set by the reference capture in BuildRenderTree once the dropdown has rendered; null
        /// before that.
        /// </summary>
        public PrivezoDropDownMenu ddlShare { get; set; }

        /// <summary>
        /// With no usable Title, the dropdown is told to show its icon alone.
        /// </summary>
        public bool   IsIconOnly => string.IsNullOrWhiteSpace(Title);
        public string Url        
        {
            get
            {                
                // A relative value is resolved against the app's base address, so a path like
                // "nft/5" becomes an absolute address under that base. An already absolute value
                // comes back in its absolute form.
                if (!string.IsNullOrWhiteSpace(LinkToItem))
                {
                    return NavManager.ToAbsoluteUri(LinkToItem).AbsoluteUri;
                }

                return NavManager.Uri;
            }
        }

        public string ToolTipText
        {
            get
            {
                // An empty tooltip text also makes PrivezoTooltip skip creating the tooltip.
                if(!IsHideTooltip)
                    return "Share";

                return string.Empty;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PrivezoTooltip>(0);
            builder.AddAttribute(1, "TooltipText", ToolTipText);
            // Sequence numbers keep rising from 0 to 42 through the nested fragments, so each call
            // site keeps one fixed number that the diff can match between renders.
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(tooltipBuilder =>
            {
                tooltipBuilder.OpenComponent<PrivezoDropDownMenu>(3);
                tooltipBuilder.AddAttribute(4, "Icon", "list-item-icon icon icon-network-communication-2");
                tooltipBuilder.AddAttribute(5, "IsIconOnly", IsIconOnly);
                tooltipBuilder.AddAttribute(6, "Title", Title);
                tooltipBuilder.AddAttribute(7, "IsHideArrow", true);
                tooltipBuilder.AddAttribute(8, "CssClassButton", CssClassButton);
                tooltipBuilder.AddAttribute(9, "DropDownMenu", (RenderFragment)(menuBuilder =>
                {
                    menuBuilder.OpenComponent<PrivezoDropDownItem>(10);
                    menuBuilder.AddAttribute(11, "IsLink", true);
                    menuBuilder.AddAttribute(12, "IsLinkNewWindow", true);
                    // The share links are built from Url as it stands at render time, using the
                    // StringProcessor helpers. The Twitter and Telegram helpers also get ShareType
                    // and an empty third argument.
                    menuBuilder.AddAttribute(13, "LinkUrl", SocialMediaTwitter(ShareType, Url, ""));
                    menuBuilder.AddAttribute(14, "OnClick", EventCallback.Factory.Create(this, CloseMenu));
                    menuBuilder.AddAttribute(15, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.AddMarkupContent(16, "<i class=\"icon icon-logo-twitter\"></i>\n                ");
                        itemBuilder.AddMarkupContent(17, "<span class=\"dropdown-text\">Share On Twitter</span>");
                    }));
                    menuBuilder.CloseComponent();
                    menuBuilder.AddMarkupContent(18, "\n            ");

                    menuBuilder.OpenComponent<PrivezoDropDownItem>(19);
                    menuBuilder.AddAttribute(20, "IsLink", true);
                    menuBuilder.AddAttribute(21, "IsLinkNewWindow", true);
                    menuBuilder.AddAttribute(22, "LinkUrl", SocialMediaFacebook(Url));
                    menuBuilder.AddAttribute(23, "OnClick", EventCallback.Factory.Create(this, CloseMenu));
                    menuBuilder.AddAttribute(24, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.AddMarkupContent(25, "<i class=\"icon icon-logo-facebook\"></i>\n                ");
                        itemBuilder.AddMarkupContent(26, "<span class=\"dropdown-text\">Share On Facebook</span>");
                    }));
                    menuBuilder.CloseComponent();
                    menuBuilder.AddMarkupContent(27, "\n            ");

                    menuBuilder.OpenComponent<PrivezoDropDownItem>(28);
                    menuBuilder.AddAttribute(29, "IsLink", true);
                    menuBuilder.AddAttribute(30, "IsLinkNewWindow", true);
                    menuBuilder.AddAttribute(31, "LinkUrl", SocialMediaTelegram(ShareType, Url, ""));
                    menuBuilder.AddAttribute(32, "OnClick", EventCallback.Factory.Create(this, CloseMenu));
                    menuBuilder.AddAttribute(33, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.AddMarkupContent(34, "<i class=\"icon icon-telegram\"></i>\n                ");
                        itemBuilder.AddMarkupContent(35, "<span class=\"dropdown-text\">Share On Telegram</span>");
                    }));
                    menuBuilder.CloseComponent();
                    menuBuilder.AddMarkupContent(36, "\n            ");

                    // The copy item sets no link attributes, so it acts only through its OnClick.
                    menuBuilder.OpenComponent<PrivezoDropDownItem>(37);
                    menuBuilder.AddAttribute(38, "OnClick", EventCallback.Factory.Create(this, CopyUrl));
                    menuBuilder.AddAttribute(39, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.AddMarkupContent(40, "<i class=\"icon icon-copy-2-2\"></i>\n                ");
                        itemBuilder.AddMarkupContent(41, "<span class=\"dropdown-text\">Copy Link</span>");
                    }));
                    menuBuilder.CloseComponent();
                }));
                // Stores the dropdown instance for CloseMenu; the lambda runs once the component
                // is attached, not during this method.
                tooltipBuilder.AddComponentReferenceCapture(42, value => ddlShare = (PrivezoDropDownMenu)value);
                tooltipBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Url is read again here at click time. The menu closes before the copy, and the toast is
        /// requested only after CopyClipboard completes; if that call throws, no toast is shown.
        /// </summary>
        private async Task CopyUrl()
        {
            await CloseMenu();
            await InteropProcessor.CopyClipboard(Url);
            await ComponentsProc.ShowToast(ToastType.Success, "The current link has been copied");
        }

        /// <summary>
        /// The click handler shared by all four items, each reaching the dropdown through the
        /// captured ddlShare.
        /// </summary>
        private async Task CloseMenu()
        {
            ddlShare.ToggleMenu();
        }
    }
}
