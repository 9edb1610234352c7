// Stand-in for the third-party package Syncfusion.Blazor, written from this project's callers.
namespace Syncfusion.Blazor.DropDowns
{
    /// <summary>
    /// Arguments of a dropdown list's ValueChange event.
    /// </summary>
    public class ChangeEventArgs<TValue, TItem>
    {
        /// <summary>
        /// The newly selected value.
        /// </summary>
        public TValue Value { get; set; } = default!;
    }
}
