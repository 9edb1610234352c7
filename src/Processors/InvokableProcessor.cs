/*
 * Lets page JavaScript invoke SignOut, which navigates to /auth/logout through the static
 * NavManager property.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace NFTMarket.Customer.Web.Client.Razor.Processors;
public class InvokableProcessor
{
    [Inject]
    public static NavigationManager NavManager { get; set; }

    [JSInvokable]
    public static async Task SignOut()
    {
        NavManager.NavigateTo("/auth/logout");
    }
}
