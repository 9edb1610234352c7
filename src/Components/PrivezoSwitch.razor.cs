/*
 * Renders a checkbox styled as a toggle switch that forwards change events to the parent through
 * OnChange. While the callback runs, IsProcessing disables the input and stops a second change
 * from starting a second call. When both TextOn and TextOff are set, it renders the labelled "v1"
 * layout with data-on/data-off attributes; otherwise it renders the plain "v2" layout.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public partial class PrivezoSwitch : PrivezoControlBase
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each instance has its own id and
        /// the label's "for" points only at its own checkbox.
        /// </summary>
        public string InputId { get; } = $"chk{Guid.NewGuid():N}";

        [Parameter]
        public string TextOn { get; set; }
        [Parameter]
        public string TextOff { get; set; }
        [Parameter]
        public bool IsDisabled { get; set; }
        [Parameter]
        public EventCallback OnChange { get; set; }
        /// <summary>
        /// Passes the raw ChangeEventArgs to the parent and re-renders before and after, so the
        /// disabled state is shown while the callback is awaited.
        /// </summary>
        private async Task CheckChanged(ChangeEventArgs arg)
        {
            // Changes are dropped when no handler is bound or a previous call is still running.
            if (OnChange.HasDelegate && !IsProcessing)
            {
                IsProcessing = true;
                StateHasChanged();
                await OnChange.InvokeAsync(arg);
                IsProcessing = false;
                StateHasChanged();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Either text being missing or blank falls back to the unlabelled layout; returning
            // here keeps the two layouts from both being emitted.
            if (string.IsNullOrWhiteSpace(TextOn) || string.IsNullOrWhiteSpace(TextOff))
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "switcher switcher--v2 m-2");
                builder.OpenElement(2, "input");
                builder.AddAttribute(3, "type", "checkbox");
                builder.AddAttribute(4, "id", InputId);
                builder.AddAttribute(5, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, CheckChanged));
                // The switch stays disabled for the whole time OnChange is being awaited, as well
                // as when the parent disables it.
                builder.AddAttribute(6, "disabled", IsProcessing || IsDisabled);
                builder.CloseElement();
                builder.AddMarkupContent(7, "\n");
                builder.OpenElement(8, "label");
                builder.AddAttribute(9, "for", InputId);
                builder.CloseElement();
                builder.CloseElement();
                return;
            }

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "switcher switcher--v1 w-25 m-2");
            builder.OpenElement(12, "input");
            builder.AddAttribute(13, "type", "checkbox");
            builder.AddAttribute(14, "id", InputId);
            builder.AddAttribute(15, "data-on", TextOn);
            builder.AddAttribute(16, "data-off", TextOff);
            builder.AddAttribute(17, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, CheckChanged));
            builder.AddAttribute(18, "disabled", IsProcessing || IsDisabled);
            builder.CloseElement();
            builder.AddMarkupContent(19, "\n");
            builder.OpenElement(20, "label");
            builder.AddAttribute(21, "for", InputId);
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
