/*
 * Wraps the wallet's script calls behind IMetamaskInterop. Connecting gives the selected account,
 * and GetAddress reuses that call. The installed check and signing call named script functions
 * through the interop processor, and JSON-RPC requests go out as requests that carry an empty
 * sender. The class keeps no state of its own; the settings model only supplies the network flag
 * for signing.
 */
using Microsoft.JSInterop;
using Nethereum.JsonRpc.Client.RpcMessages;
using NFTMarket.Customer.Web.Client.Business.Models;
using NFTMarket.Customer.Web.Client.Razor.Processors;

namespace NFTMarket.Customer.Web.Client.Razor.Blockchains.Ethereum.Metamask.Interop
{
    /// <summary>
    /// Reaches the wallet through the library's MetamaskProcessor script functions.
    /// </summary>
    public class MetamaskInterop : IMetamaskInterop
    {
        private readonly IInteropProcessor _interopProcessor;
        private readonly IAppSettingsModel _appSettingsModel;

        public MetamaskInterop(IInteropProcessor interopProcessor, IAppSettingsModel appSettingsModel)
        {
            _interopProcessor = interopProcessor;
            _appSettingsModel = appSettingsModel;
        }

        public async Task<string> Connect() => await _interopProcessor.MetaMaskConnect();

        /// <summary>
        /// Resolves to whatever the IsInstalled script function answers, with no caching, so each
        /// call asks the browser again.
        /// </summary>
        public async Task<bool> CheckMetamaskInstalled() => await _interopProcessor.JsRuntime.InvokeAsync<bool>(_interopProcessor.GetFunctionName("MetamaskProcessor.IsInstalled"));

        /// <summary>
        /// Connect answers the selected account once the wallet is enabled.
        /// </summary>
        public async Task<string> GetAddress() => await Connect();

        /// <summary>
        /// Rewraps the request with the same id, method and raw parameters and an empty From, so
        /// callers of the general RPC path need not name an account.
        /// </summary>
        public async Task<RpcResponseMessage> SendRequest(RpcRequestMessage rpcRequestMessage)
            => await SendMetaMaskRequest(new MetamaskRpcRequestMessage(rpcRequestMessage.Id, rpcRequestMessage.Method, string.Empty, rpcRequestMessage.RawParameters));

        public async Task<RpcResponseMessage> SendMetaMaskRequest(MetamaskRpcRequestMessage rpcRequestMessage) => await _interopProcessor.MetaMaskSubmit(rpcRequestMessage);

        /// <summary>
        /// utf8Hex goes through unchanged, along with the live-network flag, so the script signs
        /// for the network that configuration chose.
        /// </summary>
        public async Task<string> SignTransaction(string utf8Hex) => await _interopProcessor.JsRuntime.InvokeAsync<string>(_interopProcessor.GetFunctionName("MetamaskProcessor.SignIn"), utf8Hex, _appSettingsModel.IsLiveNetwork);
    }
}
