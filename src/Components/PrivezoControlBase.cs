/*
 * Base component that holds the shared read-only, saving, loading and processing flags as
 * parameters and injects navigation, JS interop, localization and component-processor services for
 * derived controls. The public Start, Show and Hide methods are thin wrappers over the Toggle
 * methods, which set those flags. ToggleLoading is the only one that asks for a re-render, and
 * only when IsLoading actually changes. EnableEditing and DisableEditing map inversely onto
 * IsReadOnly.
 */
using Microsoft.AspNetCore.Components;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public class PrivezoControlBase : ComponentBase
    {
        #region Properties Parameters

        [Parameter]
        public bool IsReadOnly { get; set; } = false;
        [Parameter]
        public bool IsSaving { get; set; } = false;
        [Parameter]
        public bool IsLoading { get; set; } = false;
        [Parameter]
        public bool IsProcessing { get; set; } = false;

        #endregion
        #region Properties Injections

        [Inject]
        protected NavigationManager NavManager { get; set; }
        [Inject]
        protected Processors.IComponentsProcessor ComponentsProc { get; set; }
        [Inject]
        protected Microsoft.JSInterop.IJSRuntime JsRuntime { get; set; }
        [Inject]
        protected Processors.IInteropProcessor InteropProc { get; set; }
        [Inject]
        protected Microsoft.Extensions.Localization.IStringLocalizer<Razor.ResourceFiles.Resource> Localizer { get; set; }

        #endregion

        #region Methods

        public async Task StartSave()
        {
            await ToggleSaving();
        }

        public async Task StartProcessing()
        {
            await ToggleProcessing();
        }

        public async Task ShowLoading()
        {
            await ToggleLoading();
        }

        public async Task HideLoading()
        {
            await ToggleLoading(false);
        }

        /// <summary>
        /// Passes false because the flag being set is IsReadOnly, so enabling editing means
        /// clearing read-only.
        /// </summary>
        protected virtual async Task EnableEditing()
        {
            await ToggleEditing(false);
        }

        protected virtual async Task DisableEditing()
        {
            await ToggleEditing(true);
        }


        protected async Task NavigateToLogin()
        {
            await ComponentsProc.NavigateToLogin();
        }
        #endregion

        #region Methods General

        /// <summary>
        /// The equality check skips StateHasChanged when the flag already matches; for example,
        /// calling HideLoading twice re-renders once.
        /// </summary>
        public async Task ToggleLoading(bool isDoing = true)
        {
            if (IsLoading != isDoing)
            {
                IsLoading = isDoing;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Only sets the flag without requesting a re-render, so the change appears on the next
        /// render triggered elsewhere; the same holds for ToggleProcessing and ToggleEditing.
        /// </summary>
        public async Task ToggleSaving(bool isDoing = true)
        {
            IsSaving = isDoing;
        }

        public async Task ToggleProcessing(bool isDoing = true)
        {
            IsProcessing = isDoing;
        }

        public async Task ToggleEditing(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
        }

        #endregion Methods

    }
}
