namespace NFTMarket.Customer.Web.Client.Razor.ResourceFiles
{
    /// <summary>
    /// Marker type for IStringLocalizer&lt;Resource&gt;; the strings are in Resource.resx.
    /// </summary>
    public class Resource
    {
    }
}
