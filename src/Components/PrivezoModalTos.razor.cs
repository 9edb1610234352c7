    /*
     * Shows a terms-of-service agreement dialog built in code through a generic modal form whose
     * reference is captured during rendering, so opening and closing only work after the first
     * render. After that render it fetches a main-site base URL once and re-renders, which
     * switches the body's terms link from a bare relative path to a full link. A parent opens the
     * dialog with OpenTosModal, which clears both checkboxes first. A valid submit writes the
     * agreement flag to browser local storage; when agreed it closes the modal and then raises
     * OnTermsAgreed, otherwise it clears the checkboxes and leaves the modal open.
     */
    using Blazored.LocalStorage;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using System.Linq.Expressions;
    using NFTMarket.Customer.Web.Client.Business.DataClients;
    using NFTMarket.Customer.Web.Client.Razor.Globals.Enums;
    using NFTMarket.Customer.Web.Shared.Models.Api;
    using NFTMarket.Customer.Web.Shared.Models.Login;

    namespace NFTMarket.Customer.Web.Client.Razor.Components
    {
    public class PrivezoModalTos : ComponentBase
    {
    #region " Inject & Params "
    [Inject]
    private ILocalStorageService LocalStorage { get; set; }

    [Inject]
    private NavigationManager Navigation { get; set; }

    [Inject]
    protected IDataClient ApiDataClient { get; set; }

    #endregion

    #region " Parameters "

    [Parameter]
    public EventCallback OnTermsAgreed { get; set; }

    #endregion

    #region " Properties "

    /// <summary>
    /// Stays null when the settings call fails or returns nothing, and GenerateLinkToWebsite then
    /// returns the path unchanged.
    /// </summary>
    public string MainWebsiteBaseUrl { get; set; }

    #endregion

    #region " Models "

    /// <summary>
    /// Bound to the modal form and both checkboxes; the same instance is kept for the component's
    /// lifetime, so resets mutate it in place rather than replacing it.
    /// </summary>
    private TermsOfServiceModel TosModel = new TermsOfServiceModel();

    #endregion

    #region " Objects "

    /// <summary>
    /// Assigned by the reference capture in BuildRenderTree, so it is null until the first render
    /// completes.
    /// </summary>
    public PrivezoModalForm<TermsOfServiceModel> ModalTos { get; set; }
    #endregion

    #region " Initialization "

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // only grab once
        if (firstRender)
        {
            try
            {
                // A thrown exception is swallowed here, leaving MainWebsiteBaseUrl unset and the
                // page still usable.
                var result = await ApiDataClient.Get<SingleResultModel>("api/settings/mainsite", false);
                if (result != null)
                {
                    MainWebsiteBaseUrl = result.Single;
                    // Needed because setting a field in OnAfterRenderAsync does not re-render by
                    // itself; without it the body link would keep the value computed before the
                    // URL arrived.
                    this.StateHasChanged();
                }
            }
            catch (Exception) { }
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    #endregion

    #region " Private Methods "

    private async Task CloseTosModal()
    {
        // Calls made before the reference capture has run are silently ignored.
        if (ModalTos is not null) await ModalTos.CloseModal();
    }

    private async Task GoToTerms()
    {
        await CloseTosModal();
        // Closing first keeps the modal from staying open over the page that is navigated to.
        Navigation.NavigateTo("/about/terms");
    }

    #endregion

    #region " Methods "

    /// <summary>
    /// Open the modal
    /// </summary>
    /// <returns></returns>
    public async Task OpenTosModal()
    {
        if (ModalTos is not null)
        {
            // Both boxes are cleared and rendered before opening, so choices from an earlier
            // opening do not carry over.
            TosModel.IsCheckedAge = TosModel.IsCheckedTosAgree = false;
            StateHasChanged();
            await ModalTos.OpenModal(false);
        }
    }


    #endregion

    #region " Events "

    /// <summary>
    /// Event called when the modal closes
    /// </summary>
    /// <returns></returns>
    private async Task TosModalClosed() { }

    /// <summary>
    /// Event raised when the TOS form is submitted
    /// </summary>
    /// <returns></returns>
    private async Task HandleTosValidSubmit()
    {
        if (TosModel.IsAgreed)
        {
            // Stored under the key "IsAgreedTos" as a boolean; the same key is overwritten with
            // false on a failed submit.
            await LocalStorage.SetItemAsync("IsAgreedTos", true);
            await CloseTosModal();
            // Runs only after the modal has closed, so the parent's handler sees the dialog
            // already dismissed.
            await DoTermsAgreed();
        }
        else
        {
            await LocalStorage.SetItemAsync("IsAgreedTos", false);
            TosModel.IsCheckedTosAgree = TosModel.IsCheckedAge = false;
        }
    }

    /// <summary>
    /// Signals our handler that we have agreed to the terms of service
    /// </summary>
    /// <returns></returns>
    protected async Task DoTermsAgreed()
    {
        // Skips the call when the parent bound no handler.
        if (OnTermsAgreed.HasDelegate)
            await OnTermsAgreed.InvokeAsync();
    }

    #endregion

    #region " Private Methods "

    /// <summary>
    /// Creates a link to a website page
    /// </summary>
    /// <param name="path">The path</param>
    /// <returns>The URL encoded value</returns>
    private string GenerateLinkToWebsite(string path)
    {
        if (!string.IsNullOrWhiteSpace(MainWebsiteBaseUrl))
        {
            // The trimmed value is written back to the property, so later calls skip this step;
            // with a base "site/" and a path "/terms" the result is "site/terms" with a single
            // slash.
            if (MainWebsiteBaseUrl.EndsWith("/")) MainWebsiteBaseUrl = MainWebsiteBaseUrl.Remove(MainWebsiteBaseUrl.Length - 1, 1);
            if (path.StartsWith("/")) path = path.Remove(0, 1);
            return $"{MainWebsiteBaseUrl}/{path}";
        }
        else
            return path;
    }

    #endregion

    #region " Rendering "

    /// <summary>
    /// Renders the terms of service modal
    /// </summary>
    /// <param name="builder">The render tree builder</param>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers in the render tree are fixed literals so Blazor's diffing can match
        // elements between renders; they must not be computed or reused within one builder.
        builder.OpenComponent<PrivezoModalForm<TermsOfServiceModel>>(0);
        builder.AddAttribute(1, "Title", "Terms of Service");
        builder.AddAttribute(2, "OnAfterClose", EventCallback.Factory.Create(this, TosModalClosed));
        builder.AddAttribute(3, "AddCss", "modal--tos");
        builder.AddAttribute(4, "OnValidSubmit", EventCallback.Factory.Create(this, HandleTosValidSubmit));
        builder.AddAttribute(5, "Model", TosModel);
        builder.AddAttribute(6, "Body", (RenderFragment)BuildTosBody);
        builder.AddAttribute(7, "Footer", (RenderFragment)BuildTosFooter);
        // Runs each render and hands the live modal instance to ModalTos for the open and close
        // calls.
        builder.AddComponentReferenceCapture(8, component => ModalTos = (PrivezoModalForm<TermsOfServiceModel>)component);
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders the message and the agreement checkboxes
    /// </summary>
    /// <param name="builder">The render tree builder</param>
    private void BuildTosBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "modal-body-message");
        builder.OpenElement(2, "p");
        builder.AddContent(3, "Please read and understand the Privezo Market ");
        builder.OpenElement(4, "a");
        // Opens in a new tab and points at the main site when its URL is known, otherwise at the
        // relative path "terms".
        builder.AddAttribute(5, "href", GenerateLinkToWebsite("terms"));
        builder.AddAttribute(6, "target", "_blank");
        builder.AddContent(7, "Terms of Service");
        builder.CloseElement();
        builder.AddContent(8, ". By checking the following, you agree to the Terms of Service.");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "user-agreement");

        builder.OpenComponent<PrivezoInput<bool>>(11);
        builder.AddAttribute(12, "InputType", ControlType.Checkbox);
        builder.AddAttribute(13, "Value", TosModel.IsCheckedAge);
        // Callbacks created with this component as receiver re-render it after each change, which
        // refreshes the submit button's disabled state.
        builder.AddAttribute(14, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => TosModel.IsCheckedAge = value));
        // The expression identifies the bound field for the form's validation.
        builder.AddAttribute(15, "ValueExpression", (Expression<Func<bool>>)(() => TosModel.IsCheckedAge));
        builder.AddAttribute(16, "Label", (RenderFragment)(content =>
        {
            content.AddContent(0, "I am at least 13 years old");
        }));
        builder.CloseComponent();

        builder.OpenComponent<PrivezoInput<bool>>(17);
        builder.AddAttribute(18, "InputType", ControlType.Checkbox);
        builder.AddAttribute(19, "Value", TosModel.IsCheckedTosAgree);
        builder.AddAttribute(20, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => TosModel.IsCheckedTosAgree = value));
        builder.AddAttribute(21, "ValueExpression", (Expression<Func<bool>>)(() => TosModel.IsCheckedTosAgree));
        builder.AddAttribute(22, "Label", (RenderFragment)(content =>
        {
            content.AddContent(0, "I agree to the Privezo NFT Marketplace ");
            content.OpenElement(1, "a");
            content.AddAttribute(2, "href", "#");
            // Unlike the body link, this stays in the app: GoToTerms closes the modal and
            // navigates to the in-app terms route.
            content.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToTerms));
            content.AddContent(4, "Terms of Service");
            content.CloseElement();
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Renders the modal buttons
    /// </summary>
    /// <param name="builder">The render tree builder</param>
    private void BuildTosFooter(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "button-group");

        builder.OpenComponent<PrivezoButton>(2);
        builder.AddAttribute(3, "IsSubmit", true);
        builder.AddAttribute(4, "Theme", Theme.Primary);
        // Disabled until the model reports agreement; the flag is re-read on each re-render
        // triggered by the checkbox callbacks.
        builder.AddAttribute(5, "IsDisabled", !TosModel.IsAgreed);
        builder.AddAttribute(6, "Text", "Connect");
        builder.CloseComponent();

        builder.OpenComponent<PrivezoButton>(7);
        builder.AddAttribute(8, "Theme", Theme.GrayOutline);
        builder.AddAttribute(9, "Text", "Cancel");
        // Cancel only closes the modal, writing nothing to local storage and raising no callback.
        builder.AddAttribute(10, "OnClick", EventCallback.Factory.Create(this, CloseTosModal));
        builder.CloseComponent();

        builder.CloseElement();
    }

    #endregion
    }
    }
