/*
 * Renders a labelled text input for tags and attaches a script tag editor to it after the first
 * render. Tags are carried two ways: as the Tags list, and as SelectedTags, a JSON array of
 * TagifyData objects that feeds the input's value. CreateComponent passes the input element, the
 * tags and a .NET object reference to the components processor. Script reports edits through
 * TagOnSelectedTag, which turns the JSON back into strings and hands them to GetTagifyAction.
 * CreateComponent sets that action to store the tags and raise TagsChanged. Dispose releases the
 * object reference.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using NFTMarket.Customer.Web.Client.Razor.Globals.Enums;
using NFTMarket.Customer.Web.Client.Razor.Models;
using NFTMarket.Customer.Web.Client.Razor.Processors;

namespace NFTMarket.Customer.Web.Client.Razor.Components;

/// <summary>
/// Wraps an input that a script tag library attaches to after the first render; the script reports
/// edits back to this instance's TagOnSelectedTag.
/// </summary>
public class PrivezoTagify : ComponentBase, IDisposable
{
    #region -- Injection methods --
    [Inject]
    private IComponentsProcessor ComponentsProc { get; set; } = default!;
    #endregion
    
    #region -- Parameter methods --
    [Parameter]
    public List<string> Tags
    {
        get => _tags;
        // Every assignment, including the one Blazor makes when the parent passes Tags, rebuilds
        // SelectedTags: each string becomes one TagifyData with it as Value, and a null list gives
        // an empty JSON array.
        set
        {
            SelectedTags = JsonSerializer.Serialize(value?.Select(a => new TagifyData() { Value = a })?.ToList() 
                ?? new List<TagifyData>());
            
            _tags = value;
        }
    }
    private List<string> _tags;
    
    [Parameter]
    public string CssClass { get; set; }
    
    [Parameter]
    public EventCallback<List<string>> TagsChanged { get; set; }
    
    [Parameter]
    public RenderFragment? Label { get; set; }
    
    [Parameter] 
    public RenderFragment LabelDescription { get; set; }

    [Parameter] 
    public string Placeholder { get; set; }
    
    [Parameter]
    public bool AllowDuplicates { get; set; }
    
    [Parameter]
    public EventCallback<List<string>> OnSelectTags { get; set; }
    #endregion

    #region -- Properties --

    public string SelectedTags { get; set; }
    /// <summary>
    /// A new random id per instance ties the label's for attribute to this input.
    /// </summary>
    public string TxtForId { get; } = $"txt{Guid.NewGuid():N}";
    public string InputId { get; private set; }
    public ElementReference InputElement { get; set; }
    #endregion
    
    #region -- JSInvokable methods --
        
    [JSInvokable]
    public Task TagOnSelectedTag(string json)
    {
        // Empty or whitespace JSON, or JSON that deserializes to null, gives an empty list, so the
        // handler always receives a list. A report with two tag objects yields their two Value
        // strings.
        var tags = string.IsNullOrWhiteSpace(json) ? new List<string>() :
            JsonSerializer.Deserialize<List<TagifyData>>(json)?.Select(a => a.Value).ToList() ?? new List<string>();

        GetTagifyAction?.Invoke(tags);
        
        return Task.CompletedTask;
    }
    #endregion
    
    #region -- Component method --
    /// <summary>
    /// Runs setup only once, after the first render, because InputElement is captured during that
    /// render.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await CreateComponent();
        }
    }
    
    private async Task CreateComponent()
    {
        // Kept in a field so that Dispose can release it. Script calls TagOnSelectedTag through
        // this reference.
        dotNetHelper = DotNetObjectReference.Create(this);
        await ComponentsProc.CreateTags(InputElement, Tags, dotNetHelper);
        // Assigned only after CreateTags completes, so any report that arrives from script before
        // then is dropped.
        GetTagifyAction = async tags =>
        {
            // Goes through the Tags setter, so SelectedTags, and with it the input's value, is
            // rebuilt before the parent's binding is notified.
            Tags = tags;
            await TagsChanged.InvokeAsync(Tags);
        };

        // InputId takes the captured element's Id when it has one, otherwise a new random "inp"
        // id.
        if (!string.IsNullOrWhiteSpace(InputElement.Id))
        {
            InputId = InputElement.Id;
        }
        else
        {
            InputId = $"inp{Guid.NewGuid():N}";
        }
    }
    #endregion
    
    #region -- Parameter properties --
    [Parameter]
    public Action<List<string>> GetTagifyAction { get; set; }
    #endregion
    
    #region -- Dispose objects --
    
    private DotNetObjectReference<PrivezoTagify> dotNetHelper;
    public void Dispose()
    {
        dotNetHelper?.Dispose();
    }
    #endregion

    #region -- Render methods --
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "single-item");
        if (Label != null)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "item-title-wrapper");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "item-title");
            builder.OpenElement(6, "label");
            builder.AddAttribute(7, "for", TxtForId);
            builder.AddContent(8, Label);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        if (LabelDescription != null)
        {
            builder.OpenElement(9, "span");
            builder.AddAttribute(10, "class", "item-description");
            builder.AddContent(11, LabelDescription);
            builder.CloseElement();
        }

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "item-inner-content");
        builder.OpenElement(14, "input");
        builder.AddAttribute(15, "id", TxtForId);
        builder.AddAttribute(15, "placeholder", Placeholder);
        builder.AddAttribute(16, "class", "form-control " + CssClass);
        builder.AddAttribute(17, "value", BindConverter.FormatValue(SelectedTags));
        // Typing in the input writes only the raw string back into SelectedTags; Tags is not
        // parsed from it here.
        builder.AddAttribute(18, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => SelectedTags = value, SelectedTags));
        // Marks value as the attribute the onchange binder updates, so the renderer keeps the two
        // in step.
        builder.SetUpdatesAttributeName("value");
        // Captured on every render; CreateComponent reads it after the first one.
        builder.AddElementReferenceCapture(19, element => InputElement = element);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
    #endregion
}
