/*
 * Serves Razor components in two ways: reflection over a form model's properties, and thin
 * wrappers that call functions in the page's JavaScript library. The reflection finds a field's
 * label, whether it is optional and whether the model carries a nested validator type. Each
 * wrapper gets its full function name from the injected interop processor's GetFunctionName, so
 * with InteropProcessor its static LibraryName must be set before the first call. ShowToast and
 * ShowAlertModal first turn an enum value into the name the script expects. Only NavigateToLogin
 * uses the NavigationManager.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using NFTMarket.Customer.Web.Client.Razor.Components;
using NFTMarket.Customer.Web.Client.Razor.Globals.Enums;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace NFTMarket.Customer.Web.Client.Razor.Processors
{
    public class ComponentsProcessor : IComponentsProcessor
    {
        #region Constructors and Destructors

        /// <summary>
        /// The interop processor carries every script call below; the navigation manager is used
        /// only by NavigateToLogin.
        /// </summary>
        public ComponentsProcessor(IInteropProcessor interopProc, NavigationManager navManager)
        {
            _interopProcessor = interopProc;
            _navManager = navManager;
        }

        #endregion Constructors and Destructors

        #region Public Methods and Operators

        /// <summary>
        /// Looks up the public property named by the field on the model's runtime type.
        /// DisplayNameAttribute wins over DisplayAttribute, and with neither the raw field name is
        /// returned, e.g. an unmarked Email gives "Email". A null attribute text becomes empty. If
        /// no such property exists the result is empty, not the field name.
        /// </summary>
        public string GetDisplayName(FieldIdentifier fieldIdentifier)
        {
            string displayName = string.Empty;

            PropertyInfo prop = fieldIdentifier.Model.GetType().GetProperty(fieldIdentifier.FieldName);
            if (prop != null)
            {
                if (prop.GetCustomAttribute(typeof(DisplayNameAttribute)) is DisplayNameAttribute atrib1)
                {
                    displayName = atrib1.DisplayName ?? string.Empty;
                }
                else if (prop.GetCustomAttribute(typeof(DisplayAttribute)) is DisplayAttribute atrib2)
                {
                    displayName = atrib2.Name ?? string.Empty;
                }
                else
                {
                    displayName = fieldIdentifier.FieldName;
                }
            }

            return displayName;
        }

        /// <summary>
        /// Returns "optional" for a property without RequiredAttribute, e.g. an unmarked string
        /// Nickname. A required property, a bool property or a missing property gives an empty
        /// string, so bools never get the flag.
        /// </summary>
        public string GetOptionalFlag(FieldIdentifier fieldIdentifier)
        {
            string displayName = string.Empty;

            PropertyInfo prop = fieldIdentifier.Model.GetType().GetProperty(fieldIdentifier.FieldName);
            if (prop != null && prop.PropertyType != typeof(bool))
            {
                if (!(prop.GetCustomAttribute(typeof(RequiredAttribute)) is RequiredAttribute atrib1))
                {
                    displayName = "optional";
                }
            }

            return displayName;
        }

        /// <summary>
        /// Static and null-tolerant. It is true only when the model's runtime type has a public
        /// nested type whose name ends in "validator" in any letter case, e.g. a nested
        /// UserValidator class. The nested type's content is not checked.
        /// </summary>
        public static bool IsFluentValidation(object model)
        {
            bool ret = false;

            if (model != null)
            {
                ret = model.GetType().GetMembers().Any(a => a.MemberType == MemberTypes.NestedType && a.Name.ToLower().EndsWith("validator"));
            }

            return ret;
        }

        /// <summary>
        /// Maps the enum to the name the script expects, e.g. Warning to "warningToast". It then
        /// passes that name and the message to the ComponentsProcessor.ShowToast function.
        /// </summary>
        public async Task ShowToast(ToastType type, string message)
        {
            string typeName;
            switch (type)
            {
                case ToastType.Success:
                    {
                        typeName = "successToast";
                        break;
                    }
                case ToastType.Info:
                    {
                        typeName = "infoToast";
                        break;
                    }
                case ToastType.Warning:
                    {
                        typeName = "warningToast";
                        break;
                    }
                case ToastType.Error:
                    {
                        typeName = "errorToast";
                        break;
                    }
                // Any value outside the four named members, such as a cast integer, shows as a
                // success toast.
                default:
                    {
                        typeName = "successToast";
                        break;
                    }
            }

            await _interopProcessor.JsRuntime.InvokeVoidAsync(_interopProcessor.GetFunctionName("ComponentsProcessor.ShowToast"), typeName, message);
        }

        /// <summary>
        /// Same mapping pattern as ShowToast, with modal names; an unlisted value again falls back
        /// to the success variant.
        /// </summary>
        public async Task ShowAlertModal(AlertModalType type, string message)
        {
            string typeName;
            switch (type)
            {
                case AlertModalType.Success:
                    {
                        typeName = "modalAlertSuccess";
                        break;
                    }
                case AlertModalType.Info:
                    {
                        typeName = "modalAlertInfo";
                        break;
                    }
                case AlertModalType.Warning:
                    {
                        typeName = "modalAlertWarning";
                        break;
                    }
                case AlertModalType.Error:
                    {
                        typeName = "modalAlertError";
                        break;
                    }
                default:
                    {
                        typeName = "modalAlertSuccess";
                        break;
                    }
            }

            await _interopProcessor.JsRuntime.InvokeVoidAsync(_interopProcessor.GetFunctionName("ComponentsProcessor.ShowAlertModal"), typeName, message);
        }

        /// <summary>
        /// The message defaults to empty, so hiding the loader needs only false.
        /// </summary>
        public async Task ToggleProcessing(bool isShow, string message = "") => await _interopProcessor.JsRuntime.InvokeVoidAsync(_interopProcessor.GetFunctionName("ComponentsProcessor.ToggleLoaderProcessing"), isShow, message);

        public async Task CreateModal(ElementReference elementToCheck) => await _interopProcessor.JsRuntime.InvokeVoidAsync(_interopProcessor.GetFunctionName("ComponentsProcessor.CreateModal"), elementToCheck);

        public async Task CreateTooltip(ElementReference tooltip) => await _interopProcessor.JsRuntime.InvokeVoidAsync(_interopProcessor.GetFunctionName("ComponentsProcessor.CreateTooltip"), tooltip);

        public async Task DropdownToggle(ElementReference elementToCheck) => await _interopProcessor.JsRuntime.InvokeVoidAsync(_interopProcessor.GetFunctionName("ComponentsProcessor.DropdownToggle"), elementToCheck);

        public async Task AccordionToggle(ElementReference elementToCheck) => await _interopProcessor.JsRuntime.InvokeVoidAsync(_interopProcessor.GetFunctionName("ComponentsProcessor.AccordionToggle"), elementToCheck);

        public async Task AccordionCreate(ElementReference elementToCheck) => await _interopProcessor.JsRuntime.InvokeVoidAsync(_interopProcessor.GetFunctionName("ComponentsProcessor.AccordionCreate"), elementToCheck);

        /// <summary>
        /// Unlike its Task-returning neighbours this returns ValueTask, as do ToggleModal and
        /// GenerateQrCode; a ValueTask should be awaited only once.
        /// </summary>
        public async ValueTask FixDropDownDirection(ElementReference element, bool isDropDown) => await _interopProcessor.JsRuntime.InvokeVoidAsync(_interopProcessor.GetFunctionName("ComponentsProcessor.FixDropDownDirection"), element, isDropDown);

        public async Task CreateDropdown(ElementReference elementReference) => await _interopProcessor.JsRuntime.InvokeVoidAsync(_interopProcessor.GetFunctionName("ComponentsProcessor.CreateDropdown"), elementReference);

        public async ValueTask ToggleModal(bool isOpen, ElementReference elementDialog) => await _interopProcessor.JsRuntime.InvokeVoidAsync(_interopProcessor.GetFunctionName("ComponentsProcessor.ToggleModal"), isOpen, elementDialog);

        /// <summary>
        /// Width and height default to 150 each and reach the script unchanged, together with the
        /// string to encode.
        /// </summary>
        public async ValueTask GenerateQrCode(ElementReference elementToCheck, string qrCodeValue, int width = 150, int height = 150) => await _interopProcessor.JsRuntime.InvokeVoidAsync(_interopProcessor.GetFunctionName("ComponentsProcessor.GenerateQrCode"), elementToCheck, qrCodeValue, width, height);

        /// <summary>
        /// The C# name differs from the script function it calls,
        /// ComponentsProcessor.InitializeVideo.
        /// </summary>
        public async Task CreateVideo(ElementReference elementToCheck) => await _interopProcessor.JsRuntime.InvokeVoidAsync(_interopProcessor.GetFunctionName("ComponentsProcessor.InitializeVideo"), elementToCheck);

        /// <summary>
        /// The DotNetObjectReference lets the script call back into the PrivezoTagify component.
        /// This method only passes it on and does not dispose it.
        /// </summary>
        public async Task CreateTags(ElementReference elementToCheck, List<string> tags, DotNetObjectReference<PrivezoTagify> dotNetHelper) => await _interopProcessor.JsRuntime.InvokeVoidAsync(_interopProcessor.GetFunctionName("ComponentsProcessor.CreateTags"), elementToCheck, tags, dotNetHelper);

        /// <summary>
        /// This and the next two call SiteProcessor functions, not ComponentsProcessor ones.
        /// </summary>
        public async Task PrepLayoutLoaded() => await _interopProcessor.JsRuntime.InvokeVoidAsync(_interopProcessor.GetFunctionName("SiteProcessor.PrepLayoutLoaded"));

        public async Task ResetNav() => await _interopProcessor.JsRuntime.InvokeVoidAsync(_interopProcessor.GetFunctionName("SiteProcessor.ResetNav"));

        public async Task ScrollToItem(string elementId) => await _interopProcessor.JsRuntime.InvokeVoidAsync(_interopProcessor.GetFunctionName("SiteProcessor.ScrollToItem"), elementId);

        /// <summary>
        /// Passes the input as a plain string rather than an ElementReference.
        /// </summary>
        public async Task DateRangePickerCreate(string inputElement) => await _interopProcessor.JsRuntime.InvokeVoidAsync(_interopProcessor.GetFunctionName("ComponentsProcessor.CreateDateRangePicker"), inputElement);

        public async Task ClickUpload(ElementReference container) => await _interopProcessor.JsRuntime.InvokeVoidAsync(_interopProcessor.GetFunctionName("ComponentsProcessor.ClickUpload"), container);


        /// <summary>
        /// Navigates to /login with the whole current absolute URI percent-encoded as returnUrl, so
        /// its own ?, &amp; and = cannot break the login query.
        /// </summary>
        public async Task NavigateToLogin()
            => _navManager.NavigateTo($"/login?returnUrl={Uri.EscapeDataString(_navManager.Uri)}");

        #endregion Public Methods and Operators

        #region Fields

        private readonly IInteropProcessor _interopProcessor;
        private readonly NavigationManager _navManager;
        #endregion Fields
    }
}
