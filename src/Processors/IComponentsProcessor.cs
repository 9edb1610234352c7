/*
 * Declares the UI helpers that components await. Every member returns a Task except ToggleModal,
 * and most take an ElementReference. Blazor fills an ElementReference in only after the element
 * has rendered, so those calls belong after the first render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using NFTMarket.Customer.Web.Client.Razor.Components;
using NFTMarket.Customer.Web.Client.Razor.Globals.Enums;

namespace NFTMarket.Customer.Web.Client.Razor.Processors
{
    /// <summary>
    /// The UI helpers that components call; implemented by ComponentsProcessor.
    /// </summary>
    public interface IComponentsProcessor
    {
        Task ShowToast(ToastType type, string message);
        Task ShowAlertModal(AlertModalType type, string message);
        Task NavigateToLogin();
        Task CreateModal(ElementReference elementToCheck);
        /// <summary>
        /// A ValueTask may be awaited only once, unlike a Task.
        /// </summary>
        ValueTask ToggleModal(bool isOpen, ElementReference elementDialog);
        Task CreateTooltip(ElementReference tooltip);
        Task DropdownToggle(ElementReference elementToCheck);
        Task AccordionToggle(ElementReference elementToCheck);
        Task ScrollToItem(string elementId);
        /// <summary>
        /// The DotNetObjectReference lets script code call back the JSInvokable methods of that
        /// PrivezoTagify instance.
        /// </summary>
        Task CreateTags(ElementReference elementToCheck, List<string> tags, DotNetObjectReference<PrivezoTagify> dotNetHelper);
        Task DateRangePickerCreate(string inputElement);
        Task CreateVideo(ElementReference elementToCheck);
        Task ClickUpload(ElementReference container);
    }
}
