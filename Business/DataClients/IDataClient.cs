namespace NFTMarket.Customer.Web.Client.Business.DataClients
{
    /// <summary>
    /// JSON calls to the marketplace API. <c>user</c> marks calls made for the signed-in user:
    /// when the server answers 401 to one of them, the visitor is sent to sign in.
    /// Every call gives default when the server does not answer with content.
    /// </summary>
    public interface IDataClient
    {
        Task<T?> Get<T>(string url, bool user = true);

        /// <summary>
        /// Posts without a body.
        /// </summary>
        Task<T?> Post<T>(string url, bool user = true);

        Task<TResponse?> Post<TRequest, TResponse>(string url, TRequest model, bool user = true);
    }
}
