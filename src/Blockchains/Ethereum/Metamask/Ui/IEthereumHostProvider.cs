namespace NFTMarket.Customer.Web.Client.Razor.Blockchains.Ethereum.Metamask.Ui
{
    /// <summary>
    /// The browser's Ethereum wallet as PrivezoMetamask sees it.
    /// </summary>
    public interface IEthereumHostProvider
    {
        event Func<string, Task> SelectedAccountChanged;
        Task<bool> CheckProviderAvailabilityAsync();
        Task<string> EnableProviderAsync();
    }
}
