/*
 * Passes the id in the URL fragment to ComponentsProc.ScrollToItem after every render of this
 * component and on every navigation event. Dispose removes the navigation handler.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using NFTMarket.Customer.Web.Client.Razor.Processors;
using System;
using System.Threading.Tasks;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public class PrivezoAnchorNavigation : ComponentBase, IDisposable
    {
        [Inject] NavigationManager NavigationManager { get; set; }
        [Inject] IComponentsProcessor ComponentsProc { get; set; }

        protected override void OnInitialized()
        {
            NavigationManager.LocationChanged += OnLocationChanged;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await ScrollToFragment();
        }

        public void Dispose()
        {
            NavigationManager.LocationChanged -= OnLocationChanged;
        }

        private async void OnLocationChanged(object sender, LocationChangedEventArgs e)
        {
            await ScrollToFragment();
        }

        private async Task ScrollToFragment()
        {
            var uri = new Uri(NavigationManager.Uri, UriKind.Absolute);
            var fragment = uri.Fragment;

            // A fragment such as "#details:~:text=buy" yields the id "details": the leading # is
            // cut off, then everything from the ":~:" text-fragment marker onward is dropped. An
            // empty id, as from a bare "#", skips the call.
            if (fragment.StartsWith('#'))
            {
                var id = fragment[1..];

                var index = id.IndexOf(":~:", StringComparison.Ordinal);

                if (index > 0)
                {
                    id = id[..index];
                }


                if (!string.IsNullOrEmpty(id))
                {
                    await ComponentsProc.ScrollToItem(id);
                }

            }

        }
    }
}
