/*
 * Holds a listing GUID string and an IsBuyersChoice flag, with no logic.
 */
namespace NFTMarket.Customer.Web.Client.Razor.Models;


public class DoBuyModel
{
    public string ListingGuid { get; set; }
    public bool IsBuyersChoice { get; set; }
}
