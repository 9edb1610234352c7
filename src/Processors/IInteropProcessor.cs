/*
 * Declares the JSInterop calls: page helpers that take an ElementReference or a string, and wallet
 * calls that pass a transaction string out and get back a string, a flag or a JSON-RPC response.
 * JsRuntime exposes the runtime for calls not listed here.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Nethereum.JsonRpc.Client.RpcMessages;
using NFTMarket.Customer.Web.Client.Razor.Blockchains.Ethereum.Metamask;

namespace NFTMarket.Customer.Web.Client.Razor.Processors
{
    /// <summary>
    /// The script calls that components and ComponentsProcessor make; implemented by
    /// InteropProcessor.
    /// </summary>
    public interface IInteropProcessor
    {
        IJSRuntime JsRuntime { get; }
        string GetFunctionName(string name);
        Task<bool> IsInViewport(ElementReference elementToCheck);
        Task SetPageClass(string classToSet);
        Task SetTileSize(ElementReference elementToCheck);
        Task ToggleSidebarFilter();
        Task CopyClipboard(string text);
        Task CheckForInvalid(ElementReference elementToCheck);
        Task<bool> RabetIsInstalled();
        Task<bool> RabetIsUnlocked();
        Task<string> RabetSignAndSubmit(string xdr);
        Task<bool> FreighterIsInstalled();
        Task<string> FreighterSignAndSubmit(string xdr);
        Task<bool> XBullIsInstalled();
        Task<string> XBullSignAndSubmit(string xdr);
        Task<string> WalletConnectStellarSignAndSubmit(string xdr);
        Task<string> MetaMaskConnect();
        /// <summary>
        /// RpcResponseMessage is Nethereum's JSON-RPC response envelope, which holds either a
        /// result or an error.
        /// </summary>
        Task<RpcResponseMessage> MetaMaskSubmit(MetamaskRpcRequestMessage message);
        /// <summary>
        /// The chain id is passed as a string, not as a number.
        /// </summary>
        Task<bool> MetaMaskSwitchToChain(string chainId);
    }
}
