namespace NFTMarket.Customer.Web.Shared.Enums
{
    /// <summary>
    /// Stellar is first, so it is the default value. BuyersChoice is the buyer's-choice ("lata
    /// minting") chain; the other names of it are aliases of the same value.
    /// </summary>
    public enum Blockchain
    {
        Stellar,
        Ethereum,
        Polygon,
        BuyersChoice,
        LataMinting = BuyersChoice,
        LORDENO = BuyersChoice,
        Litentry = BuyersChoice,
        Privezo = BuyersChoice
    }

    public enum WalletLogin
    {
        Rabet,
        Freighter,
        XBull,
        WalletConnect,
        MetaMask
    }

    public enum ShareType
    {
        Nft,
        Website
    }

    public enum NftItemCategory
    {
        Image,
        Audio,
        Video,
        Document,
        PDF
    }

    public enum PrivezoNftItemsType
    {
        Explore,
        Category,
        Search,
        Collection,
        UserOwned,
        UserCreated
    }
}
