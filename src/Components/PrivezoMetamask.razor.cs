/*
 * Shows MetaMask connection state inside one div: the selected account when one is known, a
 * Connect button when the provider is available but no account is selected, or a disabled install
 * prompt otherwise. After the first render it subscribes to account changes, stores the result of
 * CheckProviderAvailabilityAsync and re-renders. The Connect button stores the account returned by
 * EnableProviderAsync.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using NFTMarket.Customer.Web.Client.Razor.Blockchains.Ethereum.Metamask.Ui;
using System.Threading.Tasks;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public class PrivezoMetamask : ComponentBase, IDisposable
    {
        [Inject]
        private IEthereumHostProvider _metamaskHostProvider { get; set; }

        /// <summary>
        /// False until the first-render check finishes, so the install prompt is what shows first,
        /// even where MetaMask is present.
        /// </summary>
        private bool MetamaskAvailable { get; set; }
        private string SelectedAccount { get; set; }
        
        protected string AuthenticatedAccount { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");

            // Exactly one of the three blocks renders. Availability picks between the first two
            // blocks and the third, and a null or empty SelectedAccount picks between the first
            // two.
            if (MetamaskAvailable && !string.IsNullOrEmpty(SelectedAccount))
            {
                builder.AddContent(1, SelectedAccount);
            }

            if (MetamaskAvailable && string.IsNullOrEmpty(SelectedAccount))
            {
                builder.OpenElement(2, "button");
                builder.AddAttribute(3, "type", "button");
                builder.AddAttribute(4, "class", "btn btn-success");
                builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EnableEthereumAsync));
                builder.AddContent(6, "Connect Metamask");
                builder.CloseElement();
            }

            if (!MetamaskAvailable)
            {
                builder.AddMarkupContent(7, "<button class=\"btnMetamask\" disabled>Please Install Metamask</button>");
            }

            builder.CloseElement();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Subscribed before the availability check so an account change during the check
                // is not missed. Dispose removes the handler.
                _metamaskHostProvider.SelectedAccountChanged += MetamaskHostProvider_SelectedAccountChanged;
                MetamaskAvailable = await _metamaskHostProvider.CheckProviderAvailabilityAsync();
                
                StateHasChanged();
            }
        }

        /// <summary>
        /// Runs when the provider raises SelectedAccountChanged. Storing the account switches the
        /// view from the Connect button to the account text.
        /// </summary>
        private async Task MetamaskHostProvider_SelectedAccountChanged(string account)
        {
            SelectedAccount = account;
            
            
            StateHasChanged();
        }

        public void Dispose()
        {
            _metamaskHostProvider.SelectedAccountChanged -= MetamaskHostProvider_SelectedAccountChanged;
        }

        /// <summary>
        /// Bound through EventCallback with this component as receiver, so Blazor re-renders after
        /// the await completes and the returned account shows.
        /// </summary>
        protected async Task EnableEthereumAsync()
        {
            SelectedAccount = await _metamaskHostProvider.EnableProviderAsync();
        }
    }
}
