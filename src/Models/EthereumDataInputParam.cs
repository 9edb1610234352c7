/*
 * Holds the from, to, data and value strings of an Ethereum call. Both the Newtonsoft and the
 * System.Text.Json attributes map each property to the same lowercase key, so either serializer
 * gives identical JSON.
 */
using System.Text.Json.Serialization;
using Newtonsoft.Json;

namespace NFTMarket.Customer.Web.Client.Razor.Models;

public class EthereumDataInputParam
{
    [JsonProperty("from")]
    [JsonPropertyName("from")]
    public string From { get; set; }

    [JsonProperty("to")]
    [JsonPropertyName("to")]
    public string To { get; set; }

    [JsonProperty("data")]
    [JsonPropertyName("data")]
    public string Data { get; set; }

    [JsonProperty("value")]
    [JsonPropertyName("value")]
    public string Value { get; set; }
}
