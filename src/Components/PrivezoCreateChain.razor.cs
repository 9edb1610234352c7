/*
 * Code-behind for a create button tied to one blockchain. IsCollection chooses both the NFT or
 * collection label and the create route, and the login link returns to that route. Initialization
 * sets a display title from the Blockchain enum. After each render a tooltip is set up through the
 * components processor when tooltip text is given. Clicks go to OnClick, and IsProcessing blocks
 * repeat clicks while the handler runs.
 */
using Microsoft.AspNetCore.Components;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public partial class PrivezoCreateChain
    {

        #region Parameters

        [Parameter]
        public EventCallback OnClick { get; set; }
        [Parameter]
        public bool IsCollection { get; set; } = false;

        [Parameter]
        public string AddCss { get; set; } = string.Empty;

        [Parameter]
        public Shared.Enums.Blockchain Blockchain { get; set; }

        [Parameter]
        public string TooltipText { get; set; } = string.Empty;

        [Parameter]
        public bool IsSignedIn { get; set; } = false;

        [Parameter]
        public bool IsRecommended { get; set; } = false;
        [Parameter]
        public RenderFragment ChildContent { get; set; }
        #endregion

        #region Literals

        private string CreateText
        {
            get
            {
                if (!this.IsCollection)
                {
                    return "Create NFT";
                }
                else
                {
                    return "Create Collection";
                }
                
            }
        }

        private string Title { get; set; }

        private string RecommendedClass
        {
            get
            {
                if (IsRecommended)
                {
                    return "recommended";
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        #endregion

        #region Properties
        [Inject]
        protected Business.DataClients.IDataClient ApiDataClient { get; set; }

        public ElementReference Tooltip { get; set; }

        public string LoginLink
        {
            get
            {
                // Example: Blockchain Polygon with IsCollection true gives
                // "/login/Polygon?returnUrl=/create/collection".
                return $"/login/{Blockchain.ToString()}?returnUrl={RedirectUrl}";
            }
        }

        public string RedirectUrl
        {
            get
            {
                if (!this.IsCollection)
                {
                    return "/create/single";
                }
                else
                {
                    return "/create/collection";
                }
                
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Title is set once here, so a later change to the Blockchain parameter does not update
        /// it.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            switch (Blockchain)
            {
                case Shared.Enums.Blockchain.Stellar:
                    Title = "Stellar";
                    break;
                case Shared.Enums.Blockchain.Ethereum:
                    Title = "Ethereum";
                    break;
                case Shared.Enums.Blockchain.Polygon:
                    Title = "Polygon";
                    break;
                // Any enum value other than the three named chains falls through to this generic
                // label.
                default:
                    Title = "Buyer's Choice";
                    break;
            }

            await base.OnInitializedAsync();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // This runs after every render, not only the first, so CreateTooltip is called again
            // on each re-render while TooltipText is non-blank.
            if(!string.IsNullOrWhiteSpace(TooltipText))
            {
                await ComponentsProc.CreateTooltip(this.Tooltip);
            }
            

            await base.OnAfterRenderAsync(firstRender);
        }

        protected async Task DoClick()
        {
            // The IsProcessing check stops a second click from starting another invocation while
            // the first awaited callback is still running.
            if(OnClick.HasDelegate && !IsProcessing)
            {
                IsProcessing = true;
                // Re-rendering before the await lets the markup show the busy state while the
                // handler runs.
                this.StateHasChanged();

                await OnClick.InvokeAsync();

                // Reset after the callback completes; if OnClick throws, these lines are skipped
                // and IsProcessing stays true.
                this.IsProcessing = false;
                this.StateHasChanged();
            }
        }
        #endregion
    }
}
