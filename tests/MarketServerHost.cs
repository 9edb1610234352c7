extern alias server;

using Bunit;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;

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
