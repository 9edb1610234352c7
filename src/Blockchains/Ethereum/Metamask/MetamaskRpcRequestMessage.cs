using Nethereum.JsonRpc.Client.RpcMessages;
using Newtonsoft.Json;

namespace NFTMarket.Customer.Web.Client.Razor.Blockchains.Ethereum.Metamask
{
    /// <summary>
    /// A JSON-RPC request that also names the sending account, as the wallet expects.
    /// </summary>
    public class MetamaskRpcRequestMessage : RpcRequestMessage
    {
        public MetamaskRpcRequestMessage(object id, string method, string from, params object[] parameterList) : base(id, method, parameterList)
        {
            From = from;
        }

        [JsonProperty("from")]
        public string From { get; private set; }
    }
}
