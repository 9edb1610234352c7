/*
 * Base Blazor component that records visited URLs in a shared navigation history, lets pages step
 * back through it, and wraps toast, viewport and login helpers. On initialization it records the
 * current URI and subscribes to location changes. Each change trims the history through
 * NavigationEnsureSize and then appends the new location. Dispose unsubscribes, so the handler
 * does not outlive the component.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using NFTMarket.Customer.Web.Client.Business.DataClients;
using NFTMarket.Customer.Web.Client.Business.Models;
using NFTMarket.Customer.Web.Client.Razor.Globals.Enums;
using NFTMarket.Customer.Web.Client.Razor.Processors;
using NFTMarket.Customer.Web.Client.Razor.ResourceFiles;
using NFTMarket.Customer.Web.Shared.Enums;

namespace NFTMarket.Customer.Web.Client.Razor.Components;

public class PrivezoPageComponent : ComponentBase, IDisposable
{
    protected bool isFromPrerender;
    protected PersistingComponentStateSubscription persistingSubscription;

    #region DI
    [Inject]
    protected NavigationManager NavManager { get; set; }

    [Inject]
    protected IInteropProcessor InteropProcessor { get; set; }

    [Inject]
    protected IStringLocalizer<Resource> Localizer { get; set; }

    [Inject]
    protected IComponentsProcessor ComponentsProc { get; set; }

    [Inject]
    protected IDataClient ApiDataClient { get; set; }

    [Inject]
    protected ILocalStorageService LocalStorage { get; set; }

    [Inject]
    protected IAppSettingsModel AppSettings { get; set; }

    public WalletLogin? ActiveWallet { get; set; }
    #endregion

    protected override async Task OnInitializedAsync()
    {
        AddLocation(NavManager.Uri);
        NavManager.LocationChanged += OnLocationChanged;

        await base.OnInitializedAsync();
    }

    void AddLocation(string location)
    {
        // The last entry is compared case-insensitively, so consecutive duplicates are skipped:
        // "/Home" after "/home" is not added. An empty history always takes the entry.
        if (!AppSettings.NavigationHistory.Any() || !(AppSettings.NavigationHistory.LastOrDefault().ToLower() == location.ToLower()))
        {
            AppSettings.NavigationHistory.Add(location);
        }
    }

    void OnLocationChanged(object sender, LocationChangedEventArgs e)
    {
        AppSettings.NavigationEnsureSize();

        AddLocation(e.Location);
    }
    public void NavigateBack()
    {
        // Returns without navigating when AppSettings reports no earlier page. The index below
        // relies on at least two entries being present.
        if (!AppSettings.NavigationCanNavigateBack)
            return;

        // The history ends with the current page, so Count - 2 is the previous one: with [A, B, C]
        // this picks B.
        var last = AppSettings.NavigationHistory[AppSettings.NavigationHistory.Count - 2];

        // Both the previous and current entries are removed, turning [A, B, C] into [A]. The
        // LocationChanged handler then re-adds B once navigation completes, leaving [A, B].
        AppSettings.NavigationHistory.RemoveRange(AppSettings.NavigationHistory.Count - 2, 2);

        NavManager.NavigateTo(last, forceLoad: false, replace: false);
    }


    protected bool IsSaving { get; set; }

    #region Prerender State
    [Inject]
    protected PersistentComponentState ApplicationState { get; set; }
    #endregion

    protected async Task ShowSuccessToast(string message = "Request completed succesfully")
    {
        await ComponentsProc.ShowToast(ToastType.Success, message);
    }

    protected async Task ShowFailToast(string message = "Unable to complete your request")
    {
        await ComponentsProc.ShowToast(ToastType.Error, message);
    }

    protected async Task ShowInfoToast(string message)
    {
        // Blank or whitespace messages are dropped silently, unlike the success and fail toasts,
        // which fall back to default text.
        if (string.IsNullOrWhiteSpace(message))
            return;

        await ComponentsProc.ShowToast(ToastType.Info, message);
    }

    protected async Task ShowWarningToast(string message)
    {
        if (string.IsNullOrWhiteSpace(message))
            return;

        await ComponentsProc.ShowToast(ToastType.Warning, message);
    }

    protected async Task<bool> IsBottomVisible(ElementReference reference)
    {
        return await InteropProcessor.IsInViewport(reference);
    }

    protected async Task NavigateToLogin()
    {
        await ComponentsProc.NavigateToLogin();
    }

    public void Dispose()
    {
        // Detaching the handler stops a disposed component from adding entries to the shared
        // history.
        NavManager.LocationChanged -= OnLocationChanged;
    }
}
