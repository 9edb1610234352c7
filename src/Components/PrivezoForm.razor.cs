/*
 * Builds a Blazor EditForm by hand that holds FluentValidation and data-annotation validators, an
 * optional header, a div wrapping the caller's controls, and optional buttons. A valid submit goes
 * straight to the caller's OnValidSubmit. An invalid submit goes through OnInvalidSubmitCall,
 * which also shows a toast and hands the controls div to InteropProc.CheckForInvalid. That div
 * reference is captured while rendering, so the check needs the form to have rendered first.
 */
using Blazored.FluentValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using NFTMarket.Customer.Web.Client.Razor.Globals;
using NFTMarket.Customer.Web.Client.Razor.Processors;
using NFTMarket.Customer.Web.Shared.Extensions;
using System.ComponentModel.DataAnnotations;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public class PrivezoForm : PrivezoControlBase
    {
        /// <summary>
        /// Reassigned by the reference capture in BuildRenderTree each time the validator renders.
        /// </summary>
        private FluentValidationValidator FluentValidationValidator;

        [Inject]
        public IComponentsProcessor ComponentsProc { get; set; }

        [Parameter]
        public RenderFragment Controls { get; set; }

        [Parameter]
        public RenderFragment Buttons { get; set; }

        [Parameter]
        public RenderFragment Header { get; set; }

        /// <summary>
        /// https://docs.microsoft.com/en-us/aspnet/core/blazor/components/?view=aspnetcore-5.0#attribute-splatting-and-arbitrary-parameters
        /// </summary>
        [Parameter(CaptureUnmatchedValues = true)]
        public IDictionary<string, object>? AdditionalAttributes { get; set; }

        // Gets or sets a flag to indicate that the component should display
        // a separator line above the buttons.
        [Parameter]
        public Boolean IsSeparateButtons { get; set; }

        [Parameter]
        public EventCallback OnValidSubmit { get; set; }

        [Parameter]
        public EventCallback OnInvalidSubmit { get; set; }

        [Parameter]
        public Boolean IsReadOnlyMessage { get; set; } = true;

        [Parameter]
        public object? Model { get; set; }

        public ElementReference frmMain { get; set; }

        /// <summary>
        /// Steps run one after another: the caller's handler, then the warning toast, then the
        /// check on the controls div.
        /// </summary>
        protected async Task OnInvalidSubmitCall()
        {
            if (OnInvalidSubmit.HasDelegate)
            {
                await OnInvalidSubmit.InvokeAsync();
            }

            await ComponentsProc.ShowToast(Globals.Enums.ToastType.Warning, "Check your input for errors");
            await InteropProc.CheckForInvalid(frmMain);

            return;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so Blazor's diff can match frames between
            // renders; keep them constant and unique when editing.
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "Model", Model);
            // Wraps the parameterless callback so EditForm gets the EventCallback<EditContext> it
            // expects; the EditContext argument is dropped.
            builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
            builder.AddAttribute(3, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, OnInvalidSubmitCall));
            builder.AddMultipleAttributes(4, AdditionalAttributes);
            builder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<FluentValidationValidator>(6);
                formBuilder.AddComponentReferenceCapture(7, value => FluentValidationValidator = (FluentValidationValidator)value);
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(8, "\n    ");
                formBuilder.OpenComponent<DataAnnotationsValidator>(9);
                formBuilder.CloseComponent();
                // This is the form's first submit button, and it is disabled, so under HTML
                // implicit submission pressing Enter in a field submits nothing; only a button in
                // Buttons submits.
                formBuilder.AddMarkupContent(10, "\n    <button type=\"submit\" disabled style=\"display: none\" aria-hidden=\"true\"></button>");
                if (Header != null)
                {
                    formBuilder.AddContent(11, Header);
                }
                // Only Controls sit inside this div, so frmMain limits the invalid-input check to
                // them.
                formBuilder.OpenElement(12, "div");
                formBuilder.AddElementReferenceCapture(13, value => frmMain = value);
                formBuilder.AddContent(14, Controls);
                formBuilder.CloseElement();
                // The separator is drawn only when Buttons exist, even if IsSeparateButtons is
                // true.
                if (Buttons != null)
                {
                    if (IsSeparateButtons)
                    {
                        formBuilder.AddMarkupContent(15, "<hr>");
                    }
                    formBuilder.AddContent(16, Buttons);
                }
            }));
            builder.CloseComponent();
        }

    }
}
