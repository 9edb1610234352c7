// Stand-in for the third-party package Syncfusion.Blazor, written from this project's callers.
namespace Syncfusion.Blazor.DropDowns
{
    /// <summary>
    /// Lets the child components of a dropdown list register themselves with it.
    /// </summary>
    internal interface IDropDownListParent
    {
        /// <summary>
        /// Registers a templates, events or field settings child.
        /// </summary>
        void Register(object child);
    }
}
