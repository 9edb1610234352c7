/*
 * Keeps the open state and CSS class strings for a modal shown purely through rendering. OpenModal
 * and CloseModal run the optional before and after callbacks around flipping IsOpened and the
 * "show" class, then request a render. The first render maps Size and Location to class names
 * once, and a backdrop click adds a static-backdrop class.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using NFTMarket.Customer.Web.Client.Razor.Globals.Enums;

namespace NFTMarket.Customer.Web.Client.Razor.Components;
public partial class PrivezoModalBare : PrivezoControlBase
{
    [Parameter] public bool IsShowClose { get; set; } = true;
    [Parameter] public string Title { get; set; } = "Details";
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
    /// Unique per instance: "lbl" followed by a 32-digit hex GUID with no hyphens, usable as an
    /// element id.
    /// </summary>
    public string LabelId { get; } = $"lbl{Guid.NewGuid():N}";
    public bool IsOpened { get; set; }
    public ElementReference DivDialog { get; set; }
    public string ModalSize { get; set; } = "";
    public string ModalLocation { get; set; } = "";
    public string? ShowText { get; set; }
    public string? BackdropStatic { get; set; }
    /// <summary>
    /// Size and Location are read only here, on the first render, so later changes to them leave
    /// the classes as they are. No render is requested here, so the new strings reach the markup at
    /// the next render.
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
                // Top and any unlisted value both give no extra class.
                case Globals.Enums.ModalLocation.Top:
                    ModalLocation = "";
                    break;
                default:
                    ModalLocation = "";
                    break;
            }
        }
    }
    public async Task CloseModal()
    {
        if (OnBeforeClose.HasDelegate)
        {
            await OnBeforeClose.InvokeAsync();
        }
        IsOpened = false;
        ShowText = string.Empty;
        StateHasChanged();
        if (OnAfterClose.HasDelegate)
        {
            await OnAfterClose.InvokeAsync();
        }
    }
    /// <summary>
    /// Loading is set before IsOpened and "show", so the modal appears already in the requested
    /// loading state; OnBeforeOpen runs while it is still closed.
    /// </summary>
    public async Task OpenModal(bool isShowLoading = false)
    {
        if (OnBeforeOpen.HasDelegate)
        {
            await OnBeforeOpen.InvokeAsync();
        }
        await ToggleLoading(isShowLoading);
        IsOpened = true;
        ShowText = "show";
        StateHasChanged();
        if (OnAfterOpen.HasDelegate)
        {
            await OnAfterOpen.InvokeAsync();
        }
    }
    private async Task BackdropClick(MouseEventArgs arg)
    {
        // Once set, nothing in this component resets it; CloseModal leaves it in place.
        BackdropStatic = "modal-static";
        await Task.Yield();
        StateHasChanged();
    }
}
