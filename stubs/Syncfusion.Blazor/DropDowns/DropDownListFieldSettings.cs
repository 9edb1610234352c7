// Stand-in for the third-party package Syncfusion.Blazor, written from this project's callers.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.DropDowns
{
    /// <summary>
    /// Names the properties of the item type that hold each item's text and value.
    /// </summary>
    public class DropDownListFieldSettings : ComponentBase
    {
        [CascadingParameter]
        internal IDropDownListParent? Parent { get; set; }

        /// <summary>
        /// Name of the property holding the item's text.
        /// </summary>
        [Parameter]
        public string Text { get; set; } = "Text";

        /// <summary>
        /// Name of the property holding the item's value.
        /// </summary>
        [Parameter]
        public string Value { get; set; } = "Value";

        protected override void OnInitialized() => Parent?.Register(this);
    }
}
