/*
 * Registers the library's services on a host's collection and sets the static library name before
 * any script call. In WebAssembly a scoped service lives as long as the app, so the HttpClient,
 * the data client, the processors and the wallet services each act as one shared instance, as does
 * the singleton settings model. The wallet host provider resolves IMetamaskInterop, which in turn
 * needs the interop processor and settings registered here.
 */
using Blazored.LocalStorage;
using NFTMarket.Customer.Web.Client.Business.DataClients;
using NFTMarket.Customer.Web.Client.Business.Models;
using NFTMarket.Customer.Web.Client.Razor.Blockchains.Ethereum.Metamask.Interop;
using NFTMarket.Customer.Web.Client.Razor.Blockchains.Ethereum.Metamask.Ui;
using NFTMarket.Customer.Web.Client.Razor.Processors;

namespace NFTMarket.Customer.Web.Client.Example
{
    /// <summary>
    /// The library's real classes, as this host registers them.
    /// </summary>
    public static class ClientServices
    {
        /// <summary>
        /// Returns the same collection so that registrations can be chained.
        /// </summary>
        public static IServiceCollection AddMarketplaceClient(this IServiceCollection services, Uri baseAddress)
        {
            // The library's script puts its functions under this name (its script tag's data-library).
            InteropProcessor.LibraryName = "Privezo";

            // Relative urls passed to IDataClient resolve against baseAddress.
            services.AddScoped(_ => new HttpClient { BaseAddress = baseAddress });
            services.AddScoped<IDataClient, DataClient>();
            // A singleton because it carries navigation history and flags for the whole app.
            services.AddSingleton<IAppSettingsModel, AppSettingsModel>();
            services.AddScoped<IInteropProcessor, InteropProcessor>();
            services.AddScoped<IComponentsProcessor, ComponentsProcessor>();
            services.AddScoped<IMetamaskInterop, MetamaskInterop>();
            services.AddScoped<IEthereumHostProvider, MetamaskHostProvider>();
            services.AddBlazoredLocalStorage();
            services.AddLocalization();
            return services;
        }
    }
}
