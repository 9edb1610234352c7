namespace NFTMarket.Customer.Web.Shared.Models.Api
{
    public class ActionResultModel
    {
        public bool IsSuccess { get; set; }
    }

    /// <summary>
    /// A result that carries one string value.
    /// </summary>
    public class SingleResultModel : ActionResultModel
    {
        public string Single { get; set; } = string.Empty;
    }

    /// <summary>
    /// One page of a grid: the items and the total count of the whole search.
    /// </summary>
    public class GridResultModel<T>
    {
        public List<T> Items { get; set; } = new();
        public int Total { get; set; }
    }

    /// <summary>
    /// An uploaded temp file. It is read with default JSON options, so its names stay PascalCase.
    /// </summary>
    public class TempFileModel
    {
        public string Url { get; set; } = string.Empty;
        public string Blob { get; set; } = string.Empty;
    }
}
