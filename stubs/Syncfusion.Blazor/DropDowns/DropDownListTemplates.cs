// Stand-in for the third-party package Syncfusion.Blazor, written from this project's callers.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.DropDowns
{
    /// <summary>
    /// Holds the templates a dropdown list renders its items with.
    /// </summary>
    public class DropDownListTemplates<TItem> : ComponentBase
    {
        [CascadingParameter]
        internal IDropDownListParent? Parent { get; set; }

        /// <summary>
        /// Renders one item of the list.
        /// </summary>
        [Parameter]
        public RenderFragment<TItem>? ItemTemplate { get; set; }

        protected override void OnInitialized() => Parent?.Register(this);
    }
}
