/*
 * Shows an update toast once the page's JavaScript reports a new version. After the first render
 * it passes a .NET reference to itself, together with the callback name, to the JS function
 * registerForUpdate. When JS calls OnUpdateAvailable, the flag flips and the toast renders. The
 * toast's Update button reloads the page through a plain HTML onclick, not a Blazor handler.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public class PrivezoUpdateDetector : ComponentBase, IDisposable
    {
        [Inject] private IJSRuntime _jsRuntime { get; set; }
        /// <summary>
        /// Starts false and is never reset, so once shown the toast stays until the page reloads.
        /// </summary>
        private bool isNewVersionAvailable = false;        
        private DotNetObjectReference<PrivezoUpdateDetector> objRef;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (isNewVersionAvailable)
            {
                builder.AddMarkupContent(0, "<div class=\"toast--bottom\"><div class=\"toast toast--update toast--v1 show\"><div class=\"toast-wrapper\"><div class=\"toast-icon\"><i class=\"icon icon-refresh-02\"></i></div>\n                <div class=\"toast-content\"><div class=\"title\">Update Available</div>\n                    <p class=\"message\">A new version of the marketplace is available. <strong class=\"type--primary font--15\">Some features might not work until you update.</strong></p>\n                    <button class=\"btn btn--primary\" onclick=\"window.location.reload()\">Update</button></div></div></div></div>");
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await RegisterForNotification();
            }
            await base.OnAfterRenderAsync(firstRender);
        }

        private async Task RegisterForNotification()
        {
            // pass current component instance
            // to handle notification's callback; Dispose releases it
            objRef = DotNetObjectReference.Create(this);
            await _jsRuntime
              .InvokeAsync<object>("registerForUpdate", objRef, nameof(OnUpdateAvailable));
        }

        public void Dispose()
        {
            // Null-conditional because objRef exists only after the first render; disposing before
            // that does nothing.
            objRef?.Dispose();
        }

        /// <summary>
        /// The attribute name and the name passed to registerForUpdate both come from nameof, so
        /// renaming the method keeps them matched.
        /// </summary>
        [JSInvokable(nameof(OnUpdateAvailable))]
        public Task OnUpdateAvailable()
        {
            isNewVersionAvailable = true;
            StateHasChanged();

            return Task.CompletedTask;
        }
    }
}
