/*
 * Shows an "Already Signed In" notice naming the Chain parameter and, once known, the wallet used
 * on that chain. The first render has no wallet because loggedInWallet starts null. After it,
 * OnAfterRenderAsync calls UpdateMessage, which reads the wallet for the chain from browser local
 * storage and re-renders so the " using ..." text appears.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Humanizer;
using NFTMarket.Customer.Web.Shared.Enums;
using Blazored.LocalStorage;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public class PrivezoAlreadySignedIn : ComponentBase
    {
        [Inject]
        private ILocalStorageService LocalStorage { get; set; }

        [Parameter]
        public Blockchain Chain { get; set; }

        /// <summary>
        /// Read by BuildRenderTree and written only by UpdateMessage; HasValue decides whether any
        /// wallet text is added at all.
        /// </summary>
        private WalletLogin? loggedInWallet = null;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "body-inner-items");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "content--not-found");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "body-content-item");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "content-inner");
            builder.AddMarkupContent(8, "<h2 class=\"area-title\">Already Signed In</h2>\n                ");
            builder.OpenElement(9, "p");
            builder.AddAttribute(10, "class", "description");
            builder.AddMarkupContent(11, "\n                    You are already signed in to ");
            builder.AddContent(12, Chain.Humanize());

            if (loggedInWallet.HasValue)
            {
                // MetaMask gets a fixed span with that exact spelling; every other wallet shows
                // the Humanizer text for its enum value.
                if (loggedInWallet == WalletLogin.MetaMask)
                {
                    builder.AddMarkupContent(13, "<span> using MetaMask</span>");
                }
                else
                {
                    builder.OpenElement(14, "span");
                    builder.AddContent(15, " using ");
                    builder.AddContent(16, loggedInWallet.Value.Humanize());
                    builder.CloseElement();
                }
            }

            // These five closes balance the p and the four divs opened above, innermost first. The
            // span in the else branch is already closed inside that branch.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Storage is read only after the first render, so a later change to Chain does not
            // refresh the wallet unless a caller invokes the public UpdateMessage again.
            if (firstRender)
                await UpdateMessage();

            await base.OnAfterRenderAsync(firstRender);
        }

        public async Task UpdateMessage()
        {
            // Chains without a case here, and a chain with no stored wallet, leave loggedInWallet
            // null, and no wallet name is shown.
            switch (Chain)
            {
                case Blockchain.Stellar:
                    loggedInWallet = await LocalStorage.GetItemAsync<WalletLogin?>("StellActiveWallet");
                    break;
                case Blockchain.Ethereum:
                    loggedInWallet = await LocalStorage.GetItemAsync<WalletLogin?>("EthActiveWallet");
                    break;
                case Blockchain.Polygon:
                    loggedInWallet = await LocalStorage.GetItemAsync<WalletLogin?>("PolyActiveWallet");
                    break;
            }

            // After-render work does not trigger a render by itself, so without this call the
            // wallet read above would not appear until something else re-rendered.
            StateHasChanged();
        }
    }
}
