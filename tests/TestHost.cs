using System.Net;
using Blazored.LocalStorage;
using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using NFTMarket.Customer.Web.Client.Business.DataClients;
using NFTMarket.Customer.Web.Client.Business.Models;
using NFTMarket.Customer.Web.Client.Razor.Processors;

namespace NFTMarket.Customer.Web.Client.Tests
{
    /// <summary>
    /// A bUnit context with the library's real classes registered as the example host registers
    /// them; script calls are answered by bUnit's loose JS runtime.
    /// </summary>
    public static class TestHost
    {
        public static BunitContext Create(HttpClient? http = null)
        {
            var ctx = new BunitContext();
            ctx.JSInterop.Mode = JSRuntimeMode.Loose;
            InteropProcessor.LibraryName = "Privezo";
            ctx.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
            ctx.Services.AddSingleton<IAppSettingsModel, AppSettingsModel>();
            ctx.Services.AddScoped<IInteropProcessor, InteropProcessor>();
            ctx.Services.AddScoped<IComponentsProcessor, ComponentsProcessor>();
            ctx.Services.AddScoped(_ => http ?? new HttpClient { BaseAddress = new Uri("http://localhost/") });
            ctx.Services.AddScoped<IDataClient, DataClient>();
            ctx.Services.AddLocalization();
            ctx.Services.AddBlazoredLocalStorage();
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
}
