/*
 * Renders a link styled as a button, building its CSS class string at initialization from Theme,
 * Size and the flag parameters the same way PrivezoButton does, with a caller-supplied CssClass
 * taking precedence. It has no click handling; navigation comes from Href and HrefTarget. The
 * processing style properties read the flag inherited from PrivezoControlBase, but nothing in this
 * class sets it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using NFTMarket.Customer.Web.Client.Razor.Globals.Enums;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public partial class PrivezoButtonLink : PrivezoControlBase
    {
        #region [Params]
        [Parameter]
        public RenderFragment ChildContent { get; set; }
        [Parameter]
        public bool IsActive { get; set; }
        [Parameter]
        public string CssClass { get; set; }
        [Parameter]
        public string Href { get; set; }
        /// <summary>
        /// Defaults to "_self", the standard target that opens the link in the current browsing
        /// context rather than a new tab.
        /// </summary>
        [Parameter]
        public string HrefTarget { get; set; } = "_self";
        [Parameter]
        public bool IsBlock { get; set; }
        [Parameter]
        public Theme Theme { get; set; }
        [Parameter]
        public ButtonSize Size { get; set; }
        [Parameter]
        public string IconForce { get; set; }
        [Parameter]
        public string Text { get; set; }
        [Parameter]
        public bool IsThickerOutline { get; set; }
        [Parameter]
        public bool IsDisabled { get; set; }
        #endregion
        #region [Properties]
        /// <summary>
        /// True only when nested content was passed between the component's tags.
        /// </summary>
        private bool IsContent
        {
            get
            {
                return ChildContent != null;
            }
        }

        private string CssClassLocal { get; set; }

        /// <summary>
        /// Inline style that hides its element while IsProcessing is true and is empty otherwise,
        /// the reverse of IsShowProcessing.
        /// </summary>
        private string IsHideProcessing
        {
            get
            {
                if (!IsProcessing)
                {
                    return string.Empty;
                }
                else
                {
                    return "display: none;";
                }
            }
        }

        /// <summary>
        /// Spinner visibility, mirroring PrivezoButton; the link markup renders no spinner.
        /// </summary>
        private string IsShowProcessing
        {
            get
            {
                if (IsProcessing)
                {
                    return string.Empty;
                }
                else
                {
                    return "display: none;";
                }
            }
        }
        #endregion

        #region [Methods]
        protected override async Task OnInitializedAsync()
        {
            // A non-blank CssClass is used verbatim and skips every Theme, Size and flag mapping;
            // the result is computed once here, so later parameter changes leave it as first set.
            if (string.IsNullOrWhiteSpace(CssClass))
            {
                var css = new List<string> { "btn" };

                switch (Theme)
                {
                    case Theme.Primary:
                        css.Add("btn--primary");
                        break;
                    case Theme.Success:
                        css.Add("btn--success");
                        break;
                    case Theme.Warning:
                        css.Add("btn--warning");
                        break;
                    case Theme.Danger:
                        css.Add("btn--danger");
                        break;
                    case Theme.GrayLight:
                        css.Add("btn--gray-light");
                        break;
                    case Theme.GrayDark:
                        css.Add("btn--gray");
                        break;
                    case Theme.White:
                        css.Add("btn--white");
                        break;
                    case Theme.DarkOutline:
                        css.Add("btn--outline-dark");
                        break;
                    case Theme.GrayOutline:
                        css.Add("btn--outline-gray");
                        break;
                    case Theme.GrayWithOutline:
                        // GrayWithOutline adds a single entry containing two classes: the gray
                        // fill plus the gray outline.
                        css.Add("btn--gray btn--outline-gray");
                        break;
                    case Theme.WithIcon:
                        css.Add("btn--icon");
                        break;
                    case Theme.None:
                    default:
                        break;
                }

                if (IsActive)
                {
                    css.Add("active");
                }

                // Classes are appended in a fixed order: base, theme, active, block, size, then
                // outline.
                if (IsBlock)
                {
                    css.Add("btn-block");
                }

                switch (Size)
                {
                    case ButtonSize.ExtraSmall:
                        css.Add("btn--xs");
                        break;
                    case ButtonSize.Small:
                        css.Add("btn--sm");
                        break;
                    case ButtonSize.Medium:
                        css.Add("btn--md");
                        break;
                    case ButtonSize.Large:
                        css.Add("btn--lg");
                        break;
                    case ButtonSize.ExtraLarge:
                        css.Add("btn--xl");
                        break;
                    case ButtonSize.Default:
                    default:
                        break;
                }

                if (IsThickerOutline)
                {
                    // IsThickerOutline only adds the border-2 class and applies with any theme,
                    // including themes that have no outline.
                    css.Add("border-2");
                }

                // Joins with a trailing space after each entry, so Theme.None with Size.Default
                // yields just "btn ".
                var sb = new StringBuilder();
                foreach (var item in css)
                {
                    sb.Append($"{item} ");
                }

                CssClassLocal = sb.ToString();
            }
            else
            {
                CssClassLocal = this.CssClass;
            }
        }
        #endregion
    }
}
