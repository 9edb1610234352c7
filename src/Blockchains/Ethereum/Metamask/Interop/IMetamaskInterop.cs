/*
 * Declares an asynchronous interop contract whose members return strings, an installed flag and
 * Nethereum RPC responses for both standard and wallet-specific request messages.
 */
using System.Threading.Tasks;
using Nethereum.JsonRpc.Client.RpcMessages;

namespace NFTMarket.Customer.Web.Client.Razor.Blockchains.Ethereum.Metamask.Interop
{
    public interface IMetamaskInterop
    {
        Task<string> Connect();
        Task<bool> CheckMetamaskInstalled();
        Task<string> GetAddress();
        Task<RpcResponseMessage> SendRequest(RpcRequestMessage rpcRequestMessage);
        Task<RpcResponseMessage> SendMetaMaskRequest(MetamaskRpcRequestMessage rpcRequestMessage);
        Task<string> SignTransaction(string utf8Hex);
    }
}
