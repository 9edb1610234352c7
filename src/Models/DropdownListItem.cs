/*
 * Holds three strings, Text, Icon and Value, with no logic of its own.
 */
namespace NFTMarket.Customer.Web.Client.Razor.Models;

public class DropdownListItem
{
    public string Text { get; set; }
    public string Icon { get; set; }
    public string Value { get; set; }

}
