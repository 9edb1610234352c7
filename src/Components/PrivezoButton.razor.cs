/*
 * Renders a configurable button. On initialization it turns Theme, Size and the flag parameters
 * into one CSS class string unless CssClass is given, and it sets the HTML type from IsSubmit.
 * Clicks go through DoClick, which runs the OnClick callback while the IsProcessing flag inherited
 * from PrivezoControlBase is set. That flag flips the two inline-style properties and makes repeat
 * clicks be ignored until the callback ends. Attributes that match no parameter are gathered for
 * pass-through.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using NFTMarket.Customer.Web.Client.Razor.Globals.Enums;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public partial class PrivezoButton : PrivezoControlBase
    {
        #region [Params]
        /// <summary>
        /// Blazor collects every attribute the caller sets that matches no declared parameter into
        /// this dictionary, for example an id or aria-label.
        /// </summary>
        [Parameter(CaptureUnmatchedValues = true)]
        public IReadOnlyDictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }
        [Parameter]
        public bool IsActive { get; set; }
        [Parameter]
        public bool IsSubmit { get; set; }
        [Parameter]
        public string CssClass { get; set; }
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
        public EventCallback OnClick { get; set; }
        [Parameter]
        public bool IsThickerOutline { get; set; }
        [Parameter]
        public bool IsDisabled { get; set; }
        #endregion
        #region [Fields]
        /// <summary>
        /// Defaults to "button" because a plain button inside a form would otherwise submit it;
        /// OnInitializedAsync switches it to "submit" only when IsSubmit is true.
        /// </summary>
        private string BtnType { get; set; } = "button";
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
        /// Returns an inline style that hides its element while IsProcessing is true and an empty
        /// style otherwise; IsShowProcessing is its exact opposite, so exactly one of the two
        /// elements is visible at a time.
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
            if (IsSubmit)
            {
                BtnType = "submit";
            }

            // A non-blank CssClass replaces the whole computed list, so Theme, Size, IsActive,
            // IsBlock and IsThickerOutline are then ignored; this runs only at initialization, so
            // later parameter changes do not rebuild the class.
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
                        // A single entry holding two space-separated classes, which the join below
                        // emits as two classes.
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
                    css.Add("border-2");
                }

                // Each class gets a trailing space, so Primary, Small and IsActive give "btn
                // btn--primary active btn--sm " with one extra space at the end, which browsers
                // ignore in a class attribute.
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

        protected async Task DoClick()
        {
            // Without a bound delegate the click does nothing and the processing state is never
            // entered.
            if (OnClick.HasDelegate)
            {
                // Guards against re-entry: a second click that arrives while the first callback is
                // still awaited sees IsProcessing true and is dropped.
                if (!IsProcessing)
                {
                    IsProcessing = true;
                    // Re-renders before awaiting so the processing styles apply while the callback
                    // runs, not only after it ends.
                    StateHasChanged();

                    try
                    {
                        await OnClick.InvokeAsync();
                    }
                    finally
                    {
                        // Also when the callback throws, so the button takes clicks again.
                        IsProcessing = false;
                        StateHasChanged();
                    }
                }
            }
        }
        #endregion
    }
}
