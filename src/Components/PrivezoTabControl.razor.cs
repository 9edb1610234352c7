/*
 * Renders a tab header and a collapsible content pane and cascades itself so nested components can
 * reach it. Pages register through AddPage; the first one registered becomes ActivePage, and
 * clicking a header button makes that page active. The pane shows ChildContent as a whole.
 * ToggleMenu flips the collapsed styling and hands the element captured from the pane to
 * IComponentsProcessor.AccordionToggle to run the collapse.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using NFTMarket.Customer.Web.Client.Razor.Processors;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public partial class PrivezoTabControl : ComponentBase
    {
        [Inject]
        private IComponentsProcessor ComponentsProc { get; set; }

        [Parameter]
        public RenderFragment Controls { get; set; }

        /// <summary>
        /// Both references are filled during rendering by AddElementReferenceCapture, so they hold
        /// values only after the first render.
        /// </summary>
        public ElementReference ElementButton { get; set; }
        public ElementReference Element { get; set; }

        /// <summary>
        /// The content starts shown ("collapse show" below).
        /// </summary>
        private bool IsShown { get; set; } = true;

        private string CollapsedCss { get; set; } = string.Empty;
        /// <summary>
        /// The flag and CSS class are updated here, but the showing and hiding is carried out by
        /// AccordionToggle on the captured pane element.
        /// </summary>
        public async Task ToggleMenu()
        {
            IsShown = !IsShown;
            CollapsedCss = IsShown ? string.Empty : "collapsed";
            await ComponentsProc.AccordionToggle(Element);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Cascades this instance so nested components can take it as a parameter of type
            // PrivezoTabControl.
            builder.OpenComponent<CascadingValue<PrivezoTabControl>>(0);
            // Passing this as the cascaded value lets descendants call AddPage on this instance.
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(inner =>
            {
                inner.OpenElement(3, "div");
                inner.AddAttribute(4, "class", "tabs-wrapper");

                inner.OpenElement(5, "div");
                inner.AddAttribute(6, "class", "tab-header-wrapper");
                inner.OpenElement(7, "div");
                inner.AddAttribute(8, "class", "tabs-header list-group");
                inner.AddAttribute(9, "role", "tablist");
                // One header button per registered page, in registration order; the list starts
                // empty, so no buttons appear until pages add themselves.
                foreach (var page in Content)
                {
                    inner.OpenElement(10, "button");
                    inner.AddAttribute(11, "type", "button");
                    inner.AddAttribute(12, "class", GetButtonClass(page));
                    // The lambda captures the loop's own page, so each button activates the page
                    // it was rendered for.
                    inner.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ActivatePage(page)));
                    inner.AddContent(14, page.Title);
                    inner.CloseElement();
                }
                inner.CloseElement();
                inner.AddMarkupContent(15, "\n");

                inner.OpenElement(16, "button");
                inner.AddAttribute(17, "class", "collapsible-button " + CollapsedCss);
                inner.AddAttribute(18, "type", "button");
                inner.AddAttribute(19, "data-bs-toggle", "collapse");
                inner.AddAttribute(20, "aria-expanded", "false");
                inner.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleMenu));
                inner.AddElementReferenceCapture(22, value => ElementButton = value);
                inner.AddMarkupContent(23, "<i class=\"icon icon-up-arrow\"></i>");
                inner.CloseElement();
                inner.CloseElement();
                inner.AddMarkupContent(24, "\n");

                inner.OpenElement(25, "div");
                inner.AddAttribute(26, "class", "accordion-collapse collapse show");
                // This is the element that ToggleMenu passes to AccordionToggle; it starts with
                // "collapse show", which matches IsShown starting true.
                inner.AddElementReferenceCapture(27, value => Element = value);
                inner.OpenElement(28, "div");
                inner.AddAttribute(29, "class", "tab-content");
                inner.OpenElement(30, "div");
                inner.AddAttribute(31, "class", "tab-pane fade show active");
                inner.AddAttribute(32, "role", "tabpanel");
                // All child content goes into one active pane whichever page is active; ActivePage
                // only changes the button styling here.
                inner.AddContent(33, ChildContent);
                inner.CloseElement();
                inner.CloseElement();
                inner.CloseElement();

                inner.CloseElement();
            }));
            builder.CloseComponent();
        }
    }

    public partial class PrivezoTabControl
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Registered pages in insertion order; nothing removes entries, and adding the same page
        /// twice renders two buttons.
        /// </summary>
        private List<PrivezoTabContent> Content = new List<PrivezoTabContent>();

        public string CssClass { get; set; }

        public PrivezoTabContent ActivePage { get; set; }

        /// <summary>
        /// Re-renders after each registration so the new header button appears; the first page
        /// added becomes the active page.
        /// </summary>
        internal void AddPage(PrivezoTabContent privezoTabContent)
        {
            Content.Add(privezoTabContent);
            if (Content.Count == 1)
                ActivePage = privezoTabContent;
            StateHasChanged();
        }

        /// <summary>
        /// Compares by reference, so only the exact instance stored in ActivePage gets the "active"
        /// class.
        /// </summary>
        string GetButtonClass(PrivezoTabContent page)
        {
            return page == ActivePage ? "single-list-item active" : "single-list-item";
        }

        /// <summary>
        /// Only changes ActivePage; the re-render that follows the onclick event callback refreshes
        /// the button classes.
        /// </summary>
        void ActivatePage(PrivezoTabContent Content)
        {
            ActivePage = Content;
        }
    }
}
