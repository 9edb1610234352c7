using System.Net;
using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using NFTMarket.Customer.Web.Client.Example;

namespace NFTMarket.Customer.Web.Client.Tests
{
    /// <summary>
    /// A bUnit context with the library's classes registered as the example host registers them;
    /// script calls are answered by bUnit's loose JS runtime, and bUnit's authorization stands in
    /// for the sign-in.
    /// </summary>
    public static class TestHost
    {
        public static BunitContext Create(HttpClient? http = null)
        {
            var ctx = new BunitContext();
            ctx.JSInterop.Mode = JSRuntimeMode.Loose;
            ctx.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
            ctx.Services.AddMarketplaceClient(new Uri("http://localhost/"));
            if (http != null)
            {
                ctx.Services.AddScoped(_ => http);
            }
            ctx.AddAuthorization();
            ctx.AddBunitPersistentComponentState();
            return ctx;
        }
    }

    /// <summary>
    /// Answers every request with one status, for the data client's error paths.
    /// </summary>
    public class StatusHandler(HttpStatusCode status) : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            => Task.FromResult(new HttpResponseMessage(status));
    }

    /// <summary>
    /// Fails every request a moment after it is sent, as a lost connection does.
    /// </summary>
    public class OfflineHandler : HttpMessageHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            await Task.Delay(50, cancellationToken);
            throw new HttpRequestException("offline");
        }
    }
}
