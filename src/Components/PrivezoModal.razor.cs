using Microsoft.AspNetCore.Components;
using NFTMarket.Customer.Web.Client.Razor.Globals.Enums;

namespace NFTMarket.Customer.Web.Client.Razor.Components;
public partial class PrivezoModal<TModel>: PrivezoControlBase
{
    [Parameter] public string Title { get; set; } = "Details";
    [Parameter] public TModel? Model { get; set; }
    [Parameter] public EventCallback OnValidSubmit { get; set; }    
    [Parameter] public RenderFragment? ChildContent { get; set; }
    [Parameter] public string? SubTitle { get; set; }
    [Parameter] public bool IsShowButtons { get; set; } = true;
    [Parameter] public EventCallback OnBeforeClose { get; set; }
    [Parameter] public EventCallback OnAfterClose { get; set; }
    [Parameter] public EventCallback OnBeforeOpen { get; set; }
    [Parameter] public EventCallback OnAfterOpen { get; set; }
    [Parameter] public ModalSize Size { get; set; }
    [Parameter] public string LoadingIcon { get; set; } = "fa-spinner";
    [Parameter] public string LoadingMessage { get; set; } = "Processing...";
    public PrivezoModalForm<TModel>? DialogMain { get; set; }
    public string? Message { get; set; }
    public string? ContentCss { get; set; }
    /// <summary>
    /// ContentCss is set once, after the first render, and takes effect at the next render. Later
    /// changes to IsShowButtons are not picked up.
    /// </summary>
    protected override void OnAfterRender(bool firstRender)
    {
        if (firstRender)
        {
            if (IsShowButtons)
            {
                ContentCss = "drawer-content-only";
            }
            else
            {
                ContentCss = "drawer-content-only drawer-content-only-nofoot";
            }
        }        
    }
    public async Task OpenModal(bool isShowLoading = false)
    {
        // DialogMain is assigned by @ref only after this component renders, so calling this
        // earlier throws.
        await DialogMain!.OpenModal(isShowLoading);
    }
    public async Task CloseModal()
    {
        // Resets this wrapper's loading flag, which hides both the content and the Close button
        // while true.
        IsLoading = false;
        await DialogMain!.CloseModal();
    }
    /// <summary>
    /// Passed to PrivezoModalForm as OnValidSubmit, so it runs only after that form's validation
    /// passes.
    /// </summary>
    private async Task SaveValid()
    {
        /* 
        * OnValidSubmit es opcional en esta libreria, dado que puede no requerir validacion en el formulario
        * por ejemplo en un grafico o algo que sea informativo y no accion, por eso lo validamos si existe
        */
        if (OnValidSubmit.HasDelegate)
        {
            await OnValidSubmit.InvokeAsync();
        }
    }
}
