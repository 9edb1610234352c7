// Stand-in for the third-party package Syncfusion.Blazor, written from this project's callers.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.DropDowns
{
    /// <summary>
    /// Holds the event callbacks of a dropdown list.
    /// </summary>
    public class DropDownListEvents<TValue, TItem> : ComponentBase
    {
        [CascadingParameter]
        internal IDropDownListParent? Parent { get; set; }

        /// <summary>
        /// Raised when the user picks an item with a different value.
        /// </summary>
        [Parameter]
        public EventCallback<ChangeEventArgs<TValue, TItem>> ValueChange { get; set; }

        protected override void OnInitialized() => Parent?.Register(this);
    }
}
