using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.JSInterop;
using NFTMarket.Customer.Web.Client.Business.DataClients;
using NFTMarket.Customer.Web.Client.Business.Models;
using NFTMarket.Customer.Web.Client.Example;
using NFTMarket.Customer.Web.Client.Razor.Blockchains.Ethereum.Metamask.Interop;
using NFTMarket.Customer.Web.Client.Razor.Blockchains.Ethereum.Metamask.Ui;
using NFTMarket.Customer.Web.Client.Razor.Processors;
using NFTMarket.Customer.Web.Client.SignIn;

WebAssemblyHostBuilder builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");

builder.Services.AddScoped(_ => new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) });
builder.Services.AddScoped<IDataClient, DataClient>();
builder.Services.AddSingleton<IAppSettingsModel, AppSettingsModel>();
builder.Services.AddScoped<IInteropProcessor, InteropProcessor>();
builder.Services.AddScoped<IComponentsProcessor, ComponentsProcessor>();
builder.Services.AddScoped<IMetamaskInterop, MetamaskInterop>();
builder.Services.AddScoped<IEthereumHostProvider, MetamaskHostProvider>();
builder.Services.AddBlazoredLocalStorage();
builder.Services.AddLocalization();
builder.Services.AddAuthorizationCore();
builder.Services.AddCascadingAuthenticationState();
builder.Services.AddScoped<AuthenticationStateProvider, StandInAuthenticationStateProvider>();

// The library's script puts its functions under this name (its script tag's data-library).
InteropProcessor.LibraryName = "Privezo";

WebAssemblyHost host = builder.Build();

// InvokableProcessor's static [Inject] is never filled by DI.
InvokableProcessor.NavManager = host.Services.GetRequiredService<NavigationManager>();

IAppSettingsModel appSettings = host.Services.GetRequiredService<IAppSettingsModel>();
appSettings.IsMobile = await new InteropProcessor(host.Services.GetRequiredService<IJSRuntime>(), appSettings).IsMobile();

await host.RunAsync();
