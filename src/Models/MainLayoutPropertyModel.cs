/*
 * Carries one string, PageClass, and has no logic of its own.
 */
namespace NFTMarket.Customer.Web.Client.Razor.Models;

public class MainLayoutPropertyModel
{
    public string PageClass { get; set; }
}
