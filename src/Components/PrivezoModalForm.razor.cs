/*
 * Wraps a form in a modal whose visibility is driven through ComponentsProc on a captured element
 * reference rather than by rendering. On the first render it maps Size and Location to class
 * names, registers the dialog element with ComponentsProc.CreateModal and re-renders. OpenModal
 * and CloseModal then run the optional before and after callbacks around
 * ComponentsProc.ToggleModal. Both depend on that first render having run, since DivDialog is
 * filled in only after it.
 */
using Blazored.FluentValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using NFTMarket.Customer.Web.Client.Razor.Globals.Enums;

namespace NFTMarket.Customer.Web.Client.Razor.Components;
public partial class PrivezoModalForm<TModel> : PrivezoControlBase 
{
    private FluentValidationValidator? FluentValidationValidator;
    [Parameter] public string Title { get; set; } = "Details";
    [Parameter] public TModel? Model { get; set; }
    [Parameter] public EventCallback OnValidSubmit { get; set; }
    [Parameter] public RenderFragment? Body { get; set; }
    [Parameter] public RenderFragment? FullContent { get; set; }
    [Parameter] public RenderFragment? Footer { get; set; }
    [Parameter] public string? AddCss { get; set; }
    [Parameter] public string? AddCssFooter { get; set; }
    [Parameter] public string? SubTitle { get; set; }
    [Parameter] public EventCallback OnBeforeClose { get; set; }
    [Parameter] public EventCallback OnAfterClose { get; set; }
    [Parameter] public EventCallback OnBeforeOpen { get; set; }
    [Parameter] public EventCallback OnAfterOpen { get; set; }
    [Parameter] public ModalSize Size { get; set; }
    [Parameter] public ModalLocation Location { get; set; }
    /// <summary>
    /// Same scheme as in PrivezoModalBare: "lbl" plus a hyphen-free GUID, distinct per instance.
    /// </summary>
    public string LabelId { get; } = $"lbl{Guid.NewGuid():N}";
    public bool IsOpened { get; set; }
    public ElementReference DivDialog { get; set; }
    public string ModalSize { get; set; } = "";
    public string ModalLocation { get; set; } = "";
    /// <summary>
    /// This runs after render because DivDialog, an element reference, points at the element only
    /// once that element has been rendered.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            switch (Size)
            {
                case Globals.Enums.ModalSize.Small:
                    ModalSize = "modal--sm";
                    break;
                case Globals.Enums.ModalSize.Large:
                    ModalSize = "modal--lg";
                    break;
                default:
                    ModalSize = "";
                    break;
            }
            switch (Location)
            {
                case Globals.Enums.ModalLocation.Center:
                    ModalLocation = "modal-dialog-centered";
                    break;
                // Top gives no extra class, the same as the default.
                case Globals.Enums.ModalLocation.Top:
                    ModalLocation = "";
                    break;
                default:
                    ModalLocation = "";
                    break;
            }
            // Creation happens once per component instance, on the first render only.
            await ComponentsProc.CreateModal(DivDialog);
            // The size and location classes reach the markup only through a render.
            StateHasChanged();
        }
    }
    /// <summary>
    /// Unlike PrivezoModalBare, visibility goes through ComponentsProc and no render is requested.
    /// Markup reading IsOpened updates at its next render.
    /// </summary>
    public async Task CloseModal()
    {
        if (OnBeforeClose.HasDelegate)
        {
            await OnBeforeClose.InvokeAsync();
        }
        IsOpened = false;
        // IsOpened is set before the toggle call, so OnAfterClose and any render during the await
        // see the modal as closed.
        await ComponentsProc.ToggleModal(false, DivDialog);
        if (OnAfterClose.HasDelegate)
        {
            await OnAfterClose.InvokeAsync();
        }
    }
    public async Task OpenModal(bool isShowLoading = false)
    {
        if (OnBeforeOpen.HasDelegate)
        {
            await OnBeforeOpen.InvokeAsync();
        }
        // Loading state is set before ToggleModal shows the dialog, and OnAfterOpen runs only
        // after ToggleModal has completed.
        await ToggleLoading(isShowLoading);
        IsOpened = true;
        await ComponentsProc.ToggleModal(true, DivDialog);
        if (OnAfterOpen.HasDelegate)
        {
            await OnAfterOpen.InvokeAsync();
        }
    }
    private async Task SaveValid()
    {
        /* 
        * OnValidSubmit es opcional en esta libreria, dado que puede no requerir validacion en el formulario
        * por ejemplo en un grafico o algo que sea informativo y no accion, por eso lo validamos si existe
        */
        if (OnValidSubmit.HasDelegate)
        {
            // With no handler bound, a valid submit does nothing further here.
            await OnValidSubmit.InvokeAsync();
        }
    }
}
