/*
 * Holds one string that System.Text.Json reads from and writes to the lowercase JSON key value.
 */
using System.Text.Json.Serialization;

namespace NFTMarket.Customer.Web.Client.Razor.Models;

public class TagifyData
{
    [JsonPropertyName("value")]
    public string Value { get; set; }
}
