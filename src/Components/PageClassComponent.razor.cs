/*
 * After the first render only, sends the CssClass parameter to the page through the injected
 * interop processor. A later change to CssClass is not sent again.
 */
using Microsoft.AspNetCore.Components;
using NFTMarket.Customer.Web.Client.Razor.Processors;

namespace NFTMarket.Customer.Web.Client.Razor.Components;

public class PageClassComponent : ComponentBase
{
    #region Initialize ViewModel at startup

    [Inject] protected IInteropProcessor InteropProcessor { get; set; }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await DefineLayoutProperties();
        }

        await base.OnAfterRenderAsync(firstRender);
    }
    #endregion

    #region Build Layout's properties

    protected async Task DefineLayoutProperties()
    {
        await InteropProcessor.SetPageClass(CssClass);
     }

    #endregion

    # region -- Parameter properties --
    [Parameter] public string CssClass { get; set; }
    # endregion
}
