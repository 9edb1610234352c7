/*
 * Calls a page-side JavaScript library from .NET: page and layout helpers, and the connect, sign
 * and sign-in steps of several wallets. Every method builds its function name with
 * GetFunctionName, which prefixes the static LibraryName, so that name must be set before the
 * first call and is shared by all instances. Wallet sign and sign-in calls, and MetaMaskSubmit,
 * also send the app settings' IsLiveNetwork flag; the WalletConnect ones send true instead. Only
 * MetaMaskSubmit serializes its request itself and turns a failed script call into an error
 * response rather than an exception.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Nethereum.JsonRpc.Client.RpcMessages;
using NFTMarket.Customer.Web.Client.Razor.Blockchains.Ethereum.Metamask;
using NFTMarket.Customer.Web.Client.Business.Models;

namespace NFTMarket.Customer.Web.Client.Razor.Processors
{
    public class InteropProcessor : IInteropProcessor
    {

        #region Constructors and Destructors

        /// <summary>
        /// The app settings are read only for IsLiveNetwork, at the time of each wallet call.
        /// </summary>
        public InteropProcessor(IJSRuntime jsRuntime, IAppSettingsModel appSettingsModel)
        {
            _appSettingsModel = appSettingsModel;
            JsRuntime = jsRuntime;
        }

        #endregion Constructors and Destructors

        #region Public Properties
        /// <summary>
        /// Public so ComponentsProcessor can send its own calls through this runtime.
        /// </summary>
        public IJSRuntime JsRuntime { get; set; }

        /// <summary>
        /// Static, so one value serves every instance, and it must be assigned from outside this
        /// class. GetFunctionName puts it in front of each name, e.g. "lib" turns
        /// "SiteProcessor.IsMobile" into "lib.SiteProcessor.IsMobile", which JSInterop resolves
        /// from the window object.
        /// </summary>
        public static string LibraryName;

        #endregion Public Properties

        #region Public Methods and Operators

        /// <summary>
        /// Throws before any script call when LibraryName is null, empty or whitespace; otherwise
        /// joins it and the name with a single dot.
        /// </summary>
        public string GetFunctionName(string name)
        {
            if (string.IsNullOrWhiteSpace(LibraryName))
            {
                throw new ArgumentNullException($"{nameof(LibraryName)} in {nameof(InteropProcessor)} must be set before using.");
            }

            return LibraryName + '.' + name;
        }

        /// <summary>
        /// Returns the script's boolean as is; the element must already be rendered for its
        /// reference to be usable.
        /// </summary>
        public async Task<bool> IsInViewport(ElementReference elementToCheck)
        {
            return await JsRuntime.InvokeAsync<bool>(GetFunctionName("SiteProcessor.IsInViewport"), elementToCheck);
        }

        public async Task InitReadMore()
        {
            await JsRuntime.InvokeVoidAsync(GetFunctionName("SiteProcessor.InitReadMore"));
        }

        public async Task<bool> IsMobile()
        {
            return await JsRuntime.InvokeAsync<bool>(GetFunctionName("SiteProcessor.IsMobile"));
        }

        public async Task TileResize()
        {
            await JsRuntime.InvokeVoidAsync(GetFunctionName("SiteProcessor.TileResize"));
        }

        public async Task SetTileSize(ElementReference elementToCheck) => await JsRuntime.InvokeVoidAsync(GetFunctionName("SiteProcessor.SetTileSize"), elementToCheck);

        public async Task ShowHeaderNav()
        {
            await JsRuntime.InvokeVoidAsync(GetFunctionName("SiteProcessor.ShowHeaderNav"));
        }

        public async Task LightBoxRefresh()
        {
            await JsRuntime.InvokeVoidAsync(GetFunctionName("SiteProcessor.LightBoxRefresh"));
        }

        /// <summary>
        /// Calls the script function SetLightDark and passes mode unchanged, with no check of its
        /// value.
        /// </summary>
        public async Task ToggleDarkMode(string mode)
        {
            await JsRuntime.InvokeVoidAsync(GetFunctionName("SiteProcessor.SetLightDark"), mode);
        }

        public async Task ScrollToTop()
        {
            await JsRuntime.InvokeVoidAsync(GetFunctionName("SiteProcessor.ScrollToTop"));
        }

        public async Task ToggleSidebarFilter()
        {
            await JsRuntime.InvokeVoidAsync(GetFunctionName("SiteProcessor.ToggleSidebarFilter"));
        }

        public async Task ToggleDashboardMenuDesktop() => await JsRuntime.InvokeVoidAsync(GetFunctionName("SiteProcessor.ToggleDashboardMenuDesktop"));

        public async Task ToggleDashboardMenuMobile() => await JsRuntime.InvokeVoidAsync(GetFunctionName("SiteProcessor.ToggleDashboardMenuMobile"));

        public async Task SetPageClass(string classToSet)
        {
            await JsRuntime.InvokeVoidAsync(GetFunctionName("SiteProcessor.SetPageClass"), classToSet);
        }

        public async Task InitializeScrollspy() => await JsRuntime.InvokeVoidAsync(GetFunctionName("SiteProcessor.InitScrollspy"));

        /// <summary>
        /// Focus, FocusFirstInput, RedirectTo, Reload and CopyClipboard sit directly under the
        /// library name, with no SiteProcessor prefix.
        /// </summary>
        public async Task Focus(ElementReference elementToCheck) => await JsRuntime.InvokeVoidAsync(GetFunctionName("Focus"), elementToCheck);


        public async Task FocusFirstInput(ElementReference elementToCheck) => await JsRuntime.InvokeVoidAsync(GetFunctionName("FocusFirstInput"), elementToCheck);

        /// <summary>
        /// Navigation happens in the script, not through NavigationManager.
        /// </summary>
        public async Task RedirectTo(string url) => await JsRuntime.InvokeVoidAsync(GetFunctionName("RedirectTo"), url);

        public async Task Reload() => await JsRuntime.InvokeVoidAsync(GetFunctionName("Reload"));

        public async Task CopyClipboard(string text) => await JsRuntime.InvokeVoidAsync(GetFunctionName("CopyClipboard"), text);

        public async Task CheckForInvalid(ElementReference elementToCheck)
        => await this.JsRuntime.InvokeVoidAsync(GetFunctionName("SiteProcessor.CheckForInvalid"), elementToCheck);

        #endregion Public Methods and Operators

        #region Methods

        /// <summary>
        /// Calls the same MetamaskProcessor.Connect as MetaMaskConnect but discards the string it
        /// returns.
        /// </summary>
        public async Task OpenMetamaskEthereum() => await JsRuntime.InvokeVoidAsync(GetFunctionName("MetamaskProcessor.Connect"));

        /// <summary>
        /// The Rabet, Freighter and XBull groups share one shape. IsInstalled returns a bool and
        /// Connect a string, while Sign and SignIn pass their string with IsLiveNetwork.
        /// </summary>
        public async Task<bool> RabetIsInstalled() => await JsRuntime.InvokeAsync<bool>(GetFunctionName("RabetProcessor.IsInstalled"));

        public async Task<bool> RabetIsUnlocked() => await JsRuntime.InvokeAsync<bool>(GetFunctionName("RabetProcessor.IsUnlocked"));

        public async Task<string> RabetConnect() => await JsRuntime.InvokeAsync<string>(GetFunctionName("RabetProcessor.Connect"));

        /// <summary>
        /// Sends the XDR string together with IsLiveNetwork read at call time, and returns whatever
        /// string the script resolves to.
        /// </summary>
        public async Task<string> RabetSignAndSubmit(string xdr) => await JsRuntime.InvokeAsync<string>(GetFunctionName("RabetProcessor.Sign"), xdr, _appSettingsModel.IsLiveNetwork);
        /// <summary>
        /// Sign-in passes the message rather than an XDR, with the same network flag.
        /// </summary>
        public async Task<string> RabetSignIn(string message) => await JsRuntime.InvokeAsync<string>(GetFunctionName("RabetProcessor.SignIn"), message, _appSettingsModel.IsLiveNetwork);


        public async Task<bool> FreighterIsInstalled() => await JsRuntime.InvokeAsync<bool>(GetFunctionName("FreighterProcessor.IsInstalled"));

        public async Task<string> FreighterConnect() => await JsRuntime.InvokeAsync<string>(GetFunctionName("FreighterProcessor.Connect"));

        public async Task<string> FreighterSignAndSubmit(string xdr) => await JsRuntime.InvokeAsync<string>(GetFunctionName("FreighterProcessor.Sign"), xdr, _appSettingsModel.IsLiveNetwork);

        public async Task<string> FreighterSignIn(string message) => await JsRuntime.InvokeAsync<string>(GetFunctionName("FreighterProcessor.SignIn"), message, _appSettingsModel.IsLiveNetwork);

        public async Task<bool> XBullIsInstalled() => await JsRuntime.InvokeAsync<bool>(GetFunctionName("XBullProcessor.IsInstalled"));

        public async Task<string> XBullConnect() => await JsRuntime.InvokeAsync<string>(GetFunctionName("XBullProcessor.Connect"));

        public async Task<string> XBullSignAndSubmit(string xdr) => await JsRuntime.InvokeAsync<string>(GetFunctionName("XBullProcessor.Sign"), xdr, _appSettingsModel.IsLiveNetwork);

        public async Task<string> XBullSignIn(string message) => await JsRuntime.InvokeAsync<string>(GetFunctionName("XBullProcessor.SignIn"), message, _appSettingsModel.IsLiveNetwork);

        /// <summary>
        /// Passes a fixed true, not IsLiveNetwork, as do both WalletConnect signing calls below.
        /// </summary>
        public async Task OpenWalletConnectStellar() => await JsRuntime.InvokeVoidAsync(GetFunctionName("WalletConnProc.Connect"), true);

        public async Task<string> WalletConnectStellarGetPublicKey() => await JsRuntime.InvokeAsync<string>(GetFunctionName("WalletConnProc.ReadPublicKey"));

        public async Task<string> WalletConnectStellarSignAndSubmit(string xdr) => await JsRuntime.InvokeAsync<string>(GetFunctionName("WalletConnProc.SignStellar"), xdr, true);

        public async Task<string> WalletConnectStellarSignIn(string message) => await JsRuntime.InvokeAsync<string>(GetFunctionName("WalletConnProc.SignInStellar"), message, true);

        public async Task<bool> MetaMaskIsInstalled() => await JsRuntime.InvokeAsync<bool>(GetFunctionName("MetamaskProcessor.IsInstalled"));

        public async Task<string> MetaMaskConnect() => await JsRuntime.InvokeAsync<string>(GetFunctionName("MetamaskProcessor.Connect"));

        /// <param name="message">
        ///     The raw transaction message to use for the communication to MetaMask process via window.ethereum.
        ///     See <see href="https://docs.metamask.io/guide/json-rpc-api.html#ethereum-json-rpc-methods"/>
        ///     See <see href="https://docs.metamask.io/guide/json-rpc-api.html#chain-ids"/>
        /// </param>
        /// <returns>
        ///     <see cref="RpcResponseMessage"/>
        /// </returns>
        public async Task<RpcResponseMessage> MetaMaskSubmit(MetamaskRpcRequestMessage message)
        {
            // Stays null when the script returns null, empty or whitespace, so callers must check
            // for null as well as for an error in the response.
            RpcResponseMessage response = null;
            // Serialized before the try, so a failure here throws to the caller instead of
            // becoming an error response.
            string json = JsonConvert.SerializeObject(message);
            try
            {
                // The script answers with the JSON reply as a string, which Newtonsoft parses back
                // into the response type.
                string retval = await JsRuntime.InvokeAsync<string>(GetFunctionName("MetamaskProcessor.Send"), json, _appSettingsModel.IsLiveNetwork);
                if (!string.IsNullOrWhiteSpace(retval))
                {
                    response = JsonConvert.DeserializeObject<RpcResponseMessage>(retval);
                }
            }
            catch (Exception ex)
            {
                // The call failed, the user refused or the reply is no JSON: an error response
                // tells the caller so, and why.
                response = new RpcResponseMessage(message.Id, new RpcError { Message = ex.Message });
            }

            return response;
        }

        public async Task<string> MetaMaskSignIn(string message) => await JsRuntime.InvokeAsync<string>(GetFunctionName("MetamaskProcessor.SignIn"), message, _appSettingsModel.IsLiveNetwork);

        /// <summary>
        /// Passes the chain id string unchanged and returns the script's boolean.
        /// </summary>
        public async Task<bool> MetaMaskSwitchToChain(string chainId) => await JsRuntime.InvokeAsync<bool>(GetFunctionName("MetamaskProcessor.SwitchToChain"), chainId);


        #endregion

        #region Fields

        private readonly IAppSettingsModel _appSettingsModel;

        #endregion Fields

    }
}
