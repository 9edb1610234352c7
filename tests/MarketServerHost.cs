extern alias server;

using System.Net.Http.Json;
using Bunit;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using NFTMarket.Customer.Web.Shared.Models.Api;
using NFTMarket.Customer.Web.Shared.Models.Api.Nfts;

namespace NFTMarket.Customer.Web.Client.Tests
{
    /// <summary>
    /// The marketplace server stand-in, in process and fresh for each test (purchases and
    /// favourites change its state), signing every request in as <paramref name="signedInUser"/>
    /// ("" for nobody).
    /// </summary>
    public sealed class MarketServerHost(string signedInUser = "buyer") : IDisposable
    {
        private readonly WebApplicationFactory<server::Program> _factory = new WebApplicationFactory<server::Program>()
            .WithWebHostBuilder(b => b.UseSetting("SignedInUser", signedInUser));

        /// <summary>
        /// A client of the server; its base address http://localhost/ is bUnit's base URI too.
        /// </summary>
        public HttpClient Client() => _factory.CreateClient();

        /// <summary>
        /// The grid's one item of that name, as the server shows it to the signed-in user.
        /// </summary>
        public async Task<NftItemGridModel> GridItem(string name)
        {
            var response = await Client().PostAsJsonAsync("api/nftitems?count=0", new NftItemGridSearchModel { Name = name });
            return (await response.Content.ReadFromJsonAsync<GridResultModel<NftItemGridModel>>())!.Items.Single();
        }

        public server::MarketServer.MarketStore Store => _factory.Services.GetRequiredService<server::MarketServer.MarketStore>();

        /// <summary>
        /// A bUnit context wired as the host wires the library, talking to this server; bUnit's
        /// authorization is signed in as the same user, as the host's sign-in stand-in would be.
        /// </summary>
        public BunitContext Context()
        {
            BunitContext ctx = TestHost.Create(Client());
            if (signedInUser != "")
            {
                ctx.AddAuthorization().SetAuthorized(signedInUser);
            }
            return ctx;
        }

        public void Dispose() => _factory.Dispose();
    }
}
