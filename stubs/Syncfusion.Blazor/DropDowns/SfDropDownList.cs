// Stand-in for the third-party package Syncfusion.Blazor, written from this project's callers.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.DropDowns
{
    /// <summary>
    /// A dropdown list: a read-only input showing the selected item's text and a list of the
    /// DataSource items that opens on click; picking an item sets Value.
    /// </summary>
    public class SfDropDownList<TValue, TItem> : ComponentBase, IDropDownListParent
    {
        private DropDownListTemplates<TItem>? templates;
        private DropDownListEvents<TValue, TItem>? events;
        private DropDownListFieldSettings? fields;
        private bool isOpen;

        [Parameter]
        public TValue? Value { get; set; }

        [Parameter]
        public EventCallback<TValue> ValueChanged { get; set; }

        [Parameter]
        public IEnumerable<TItem>? DataSource { get; set; }

        [Parameter]
        public string? Placeholder { get; set; }

        [Parameter]
        public string? CssClass { get; set; }

        /// <summary>
        /// CSS width of the input.
        /// </summary>
        [Parameter]
        public string? Width { get; set; }

        /// <summary>
        /// CSS width of the opened list.
        /// </summary>
        [Parameter]
        public string? PopupWidth { get; set; }

        /// <summary>
        /// Extra attributes put on the input.
        /// </summary>
        [Parameter]
        public Dictionary<string, object>? InputAttributes { get; set; }

        /// <summary>
        /// Holds the templates, events and field settings children.
        /// </summary>
        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        void IDropDownListParent.Register(object child)
        {
            switch (child)
            {
                case DropDownListTemplates<TItem> t:
                    templates = t;
                    break;
                case DropDownListEvents<TValue, TItem> e:
                    events = e;
                    break;
                case DropDownListFieldSettings f:
                    fields = f;
                    break;
            }
            StateHasChanged();
        }

        /// <summary>
        /// Only a click on the input opens or closes the list, with no keyboard navigation, unlike
        /// Syncfusion's dropdown list, which also moves through and picks items with the arrow keys
        /// and Enter.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<IDropDownListParent>>(0);
            builder.AddComponentParameter(1, "Value", (IDropDownListParent)this);
            builder.AddComponentParameter(2, "IsFixed", true);
            builder.AddComponentParameter(3, "ChildContent", ChildContent);
            builder.CloseComponent();

            var selectedText = (DataSource ?? []).Where(i => EqualityComparer<TValue>.Default.Equals(ReadValue(i), Value)).Select(ReadText).FirstOrDefault() ?? "";

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", CssClass);
            builder.AddAttribute(6, "style", $"position: relative; display: inline-block; width: {Width}");
            builder.OpenElement(7, "input");
            builder.AddAttribute(8, "type", "text");
            builder.AddAttribute(9, "readonly", true);
            builder.AddAttribute(10, "style", "width: 100%; cursor: pointer");
            builder.AddAttribute(11, "placeholder", Placeholder);
            builder.AddAttribute(12, "value", selectedText);
            builder.AddMultipleAttributes(13, InputAttributes);
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create(this, () => isOpen = !isOpen));
            builder.CloseElement();
            if (isOpen)
            {
                // A transparent backdrop closes the list on a click anywhere else.
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "style", "position: fixed; inset: 0; z-index: 1000");
                builder.AddAttribute(17, "onclick", EventCallback.Factory.Create(this, () => isOpen = false));
                builder.CloseElement();
                builder.OpenElement(18, "ul");
                builder.AddAttribute(19, "class", "sf-dropdown-popup");
                builder.AddAttribute(20, "style", $"position: absolute; z-index: 1001; width: {PopupWidth}; list-style: none; margin: 0; padding: 0; background: var(--bs-body-bg, #fff)");
                foreach (var item in DataSource ?? [])
                {
                    builder.OpenElement(21, "li");
                    builder.AddAttribute(22, "onclick", EventCallback.Factory.Create(this, () => Select(item)));
                    // Keeps a button inside the item template from submitting a surrounding form.
                    builder.AddEventPreventDefaultAttribute(23, "onclick", true);
                    if (templates?.ItemTemplate != null)
                    {
                        builder.AddContent(24, templates.ItemTemplate, item);
                    }
                    else
                    {
                        builder.AddContent(25, ReadText(item));
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Sets Value to the picked item's value and raises ValueChanged and ValueChange when it changed.
        /// </summary>
        private async Task Select(TItem item)
        {
            isOpen = false;
            var value = ReadValue(item);
            if (EqualityComparer<TValue>.Default.Equals(value, Value))
            {
                return;
            }
            Value = value;
            await ValueChanged.InvokeAsync(value!);
            if (events != null)
            {
                await events.ValueChange.InvokeAsync(new ChangeEventArgs<TValue, TItem> { Value = value! });
            }
        }

        /// <summary>
        /// Text and value are read only from named properties of each item, so a DataSource of
        /// plain strings or numbers shows empty text and selects the default value here, while
        /// Syncfusion's dropdown list shows and selects such primitive items as they are.
        /// </summary>
        private TValue? ReadValue(TItem item) => Read(item, fields?.Value ?? "Value") is TValue v ? v : default;

        private string ReadText(TItem item) => Read(item, fields?.Text ?? "Text")?.ToString() ?? "";

        private static object? Read(TItem item, string property) => item?.GetType().GetProperty(property)?.GetValue(item);
    }
}
