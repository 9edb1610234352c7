namespace NFTMarket.Customer.Web.Shared.Models.Api.Search
{
    /// <summary>
    /// The quick search's answer, one list per kind.
    /// </summary>
    public class SearchResultModel
    {
        public List<SearchResultItemModel> Collections { get; set; } = new();
        public List<SearchResultItemModel> NFTs { get; set; } = new();
        public List<SearchResultUserModel> Users { get; set; } = new();
    }

    /// <summary>
    /// A collection or an NFT found by the quick search.
    /// </summary>
    public class SearchResultItemModel
    {
        public string Url { get; set; } = string.Empty;
        public string Icon { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string CreatorName { get; set; } = string.Empty;
    }

    public class SearchResultUserModel
    {
        public string Url { get; set; } = string.Empty;
        public string Avatar { get; set; } = string.Empty;
        public string Username { get; set; } = string.Empty;
    }
}
