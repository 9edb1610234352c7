using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Components;

namespace NFTMarket.Customer.Web.Client.Business.DataClients
{
    /// <summary>
    /// IDataClient over the host's HttpClient. The identity travels with each request as the
    /// same-origin cookie, so nothing is added here.
    /// </summary>
    public class DataClient : IDataClient
    {
        private readonly HttpClient _http;
        private readonly NavigationManager _navManager;

        public DataClient(HttpClient http, NavigationManager navManager)
        {
            _http = http;
            _navManager = navManager;
        }

        public async Task<T?> Get<T>(string url, bool user = true)
            => await Read<T>(await _http.GetAsync(url), user);

        public async Task<T?> Post<T>(string url, bool user = true)
            => await Read<T>(await _http.PostAsync(url, null), user);

        public async Task<TResponse?> Post<TRequest, TResponse>(string url, TRequest model, bool user = true)
            => await Read<TResponse>(await _http.PostAsJsonAsync(url, model), user);

        /// <summary>
        /// A 401 to a user call sends the visitor to sign in and back; any failure or empty body
        /// gives default.
        /// </summary>
        private async Task<T?> Read<T>(HttpResponseMessage response, bool user)
        {
            using (response)
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized && user)
                {
                    string returnUrl = "/" + _navManager.ToBaseRelativePath(_navManager.Uri);
                    _navManager.NavigateTo($"/login?returnUrl={Uri.EscapeDataString(returnUrl)}");
                    return default;
                }

                if (!response.IsSuccessStatusCode)
                    return default;

                string json = await response.Content.ReadAsStringAsync();
                if (string.IsNullOrWhiteSpace(json))
                    return default;

                return JsonSerializer.Deserialize<T>(json, JsonSerializerOptions.Web);
            }
        }
    }
}
