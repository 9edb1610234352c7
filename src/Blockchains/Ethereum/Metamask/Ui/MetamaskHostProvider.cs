/*
 * Enabling connects through the interop and caches the returned account in SelectedAccount; the
 * availability check passes straight through. The cache starts null, so the first enable that
 * returns an account raises SelectedAccountChanged, and later enables raise it only when the
 * account changes.
 */
using NFTMarket.Customer.Web.Client.Razor.Blockchains.Ethereum.Metamask.Interop;

namespace NFTMarket.Customer.Web.Client.Razor.Blockchains.Ethereum.Metamask.Ui
{
    /// <summary>
    /// IEthereumHostProvider over the MetaMask interop; raises SelectedAccountChanged when the
    /// enabled account differs from the one it last saw.
    /// </summary>
    public class MetamaskHostProvider : IEthereumHostProvider
    {
        private readonly IMetamaskInterop _metamaskInterop;

        public MetamaskHostProvider(IMetamaskInterop metamaskInterop)
        {
            _metamaskInterop = metamaskInterop;
        }

        public string? SelectedAccount { get; private set; }

        public event Func<string, Task>? SelectedAccountChanged;

        public async Task<bool> CheckProviderAvailabilityAsync() => await _metamaskInterop.CheckMetamaskInstalled();

        public async Task<string> EnableProviderAsync()
        {
            string account = await _metamaskInterop.Connect();
            if (account != SelectedAccount)
            {
                // Set before the handlers run, so a handler that reads SelectedAccount sees the
                // new account.
                SelectedAccount = account;
                if (SelectedAccountChanged != null)
                {
                    // With several subscribers, Invoke runs each in turn but returns only the last
                    // one's task, so only that task is awaited.
                    await SelectedAccountChanged.Invoke(account);
                }
            }

            return account;
        }
    }
}
