/*
 * Starts the WebAssembly app. It registers the library and the authorization services, then builds
 * the host. Before running, it fills the static navigation manager and the settings' IsMobile from
 * built services. IsMobile is asked of the browser once, at startup.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.JSInterop;
using NFTMarket.Customer.Web.Client.Business.Models;
using NFTMarket.Customer.Web.Client.Example;
using NFTMarket.Customer.Web.Client.Razor.Processors;
using NFTMarket.Customer.Web.Client.SignIn;

WebAssemblyHostBuilder builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");

builder.Services.AddMarketplaceClient(new Uri(builder.HostEnvironment.BaseAddress));
builder.Services.AddAuthorizationCore();
builder.Services.AddCascadingAuthenticationState();
// Supplies the signed-in state that the cascading authentication state hands to components.
builder.Services.AddScoped<AuthenticationStateProvider, StandInAuthenticationStateProvider>();

WebAssemblyHost host = builder.Build();

// InvokableProcessor's static [Inject] is never filled by DI.
InvokableProcessor.NavManager = host.Services.GetRequiredService<NavigationManager>();

IAppSettingsModel appSettings = host.Services.GetRequiredService<IAppSettingsModel>();
// Built directly from the runtime and the settings, and awaited before RunAsync, so IsMobile is
// already set when the first component renders.
appSettings.IsMobile = await new InteropProcessor(host.Services.GetRequiredService<IJSRuntime>(), appSettings).IsMobile();

await host.RunAsync();
