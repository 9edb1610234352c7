/*
 * Shows a dialog for choosing a signing wallet. After the first render on the Stellar chain, it
 * asks the interop processor which of three browser wallet extensions are installed and
 * re-renders. On non-mobile Stellar, the body shows a button for each detected extension plus a
 * WalletConnect button. Open and Close drive the modal captured during rendering. A button goes
 * through ChooseWallet, which checks that Rabet is unlocked when Rabet is chosen, raises
 * OnWalletChosen and then closes the dialog.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using NFTMarket.Customer.Web.Client.Business.Models;
using NFTMarket.Customer.Web.Client.Razor.Globals.Enums;
using NFTMarket.Customer.Web.Client.Razor.Processors;
using NFTMarket.Customer.Web.Shared.Enums;

namespace NFTMarket.Customer.Web.Client.Razor.Components;

public class PrivezoWalletChooser : ComponentBase
{
    /// <summary>
    /// IsMobile decides whether any wallet buttons are rendered.
    /// </summary>
    [Inject] protected IAppSettingsModel AppSettings { get; set; }
    [Inject] public IInteropProcessor InteropProcessor { get; set; }
    [Inject] public IComponentsProcessor ComponentsProc { get; set; }
    public PrivezoModalBare ModalWalletChooser { get; set; }

    [Parameter] public EventCallback<WalletLogin> OnWalletChosen { get; set; }
    [Parameter] public Blockchain Chain { get; set; }
    /// <summary>
    /// These flags are set only once, after the first render on Stellar; otherwise they stay false
    /// and their buttons stay hidden.
    /// </summary>
    public bool IsRabetAvailable { get; set; }
    public bool IsFreighterAvailable { get; set; }
    public bool IsXbullAvailable { get; set; }
    
    #region Component methods

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        //Only do this for Stellar chain
        if (firstRender && Chain == Blockchain.Stellar)
        {
            IsRabetAvailable = await InteropProcessor.RabetIsInstalled();
            IsFreighterAvailable = await InteropProcessor.FreighterIsInstalled();
            IsXbullAvailable = await InteropProcessor.XBullIsInstalled();
            // Needed because the flags change after the first render has already happened; without
            // it, the buttons would appear only on some later render.
            StateHasChanged();
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    #endregion
    private async Task ChooseWallet(WalletLogin wallet)
    {
        // With no listener, a click does nothing and the dialog stays open.
        if (OnWalletChosen.HasDelegate)
        {
            // Only Rabet gets an unlock check. When it is locked, a toast is shown and the dialog
            // stays open for another try.
            if (wallet == WalletLogin.Rabet && !await InteropProcessor.RabetIsUnlocked())
            {
                await ComponentsProc.ShowToast(ToastType.Warning, "Your Rabet is locked. Unlock Rabet extension and try again.");
                return;
            }
            
            // Awaited before closing, so the parent's handling of the choice finishes first.
            await OnWalletChosen.InvokeAsync(wallet);

            await Close();
        }
    }
    
    /// <summary>
    /// ModalWalletChooser is assigned by the reference capture during rendering, so this is meant
    /// to be called after the first render.
    /// </summary>
    public async Task Open()
    {
        await ModalWalletChooser.OpenModal();
    }
    
    public async Task Close()
    {
        await ModalWalletChooser.CloseModal();
    }

    #region Render methods

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PrivezoModalBare>(0);
        builder.AddAttribute(1, "Title", "Choose your signing wallet");
        builder.AddAttribute(2, "AddCss", "modal--choose-blockchain");
        builder.AddAttribute(3, "Body", (RenderFragment)(bodyBuilder =>
        {
            bodyBuilder.OpenElement(4, "div");
            bodyBuilder.AddAttribute(5, "class", "modal-body-message");
            // On mobile or on a chain other than Stellar, only the empty message container is
            // rendered.
            if (!AppSettings.IsMobile && Chain == Blockchain.Stellar)
            {
                if (IsRabetAvailable)
                {
                    bodyBuilder.OpenComponent<PrivezoButton>(6);
                    bodyBuilder.AddAttribute(7, "CssClass", "single-item");
                    bodyBuilder.AddAttribute(8, "OnClick", EventCallback.Factory.Create(this, () => ChooseWallet(WalletLogin.Rabet)));
                    bodyBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddMarkupContent(10, "<img class=\"blockchain-icon\" src=\"/img/internal/icon-rabet.svg\" alt=\"Rabet\">\n                        ");
                        buttonBuilder.AddMarkupContent(11, "<span class=\"text\">\n                            Rabet\n                        </span>");
                    }));
                    bodyBuilder.CloseComponent();
                }

                if (IsFreighterAvailable)
                {
                    bodyBuilder.OpenComponent<PrivezoButton>(12);
                    bodyBuilder.AddAttribute(13, "CssClass", "single-item");
                    bodyBuilder.AddAttribute(14, "OnClick", EventCallback.Factory.Create(this, () => ChooseWallet(WalletLogin.Freighter)));
                    bodyBuilder.AddAttribute(15, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddMarkupContent(16, "<img class=\"blockchain-icon\" src=\"/img/internal/icon-freighter.svg\" alt=\"Freighter\">\n                        ");
                        buttonBuilder.AddMarkupContent(17, "<span class=\"text\">\n                            Freighter\n                        </span>");
                    }));
                    bodyBuilder.CloseComponent();
                }

                if (IsXbullAvailable)
                {
                    bodyBuilder.OpenComponent<PrivezoButton>(18);
                    bodyBuilder.AddAttribute(19, "CssClass", "single-item");
                    bodyBuilder.AddAttribute(20, "OnClick", EventCallback.Factory.Create(this, () => ChooseWallet(WalletLogin.XBull)));
                    bodyBuilder.AddAttribute(21, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddMarkupContent(22, "<img class=\"blockchain-icon\" src=\"/img/internal/icon-xbull.svg\" alt=\"xBull\">\n                        ");
                        buttonBuilder.AddMarkupContent(23, "<span class=\"text\">\n                            xBull\n                        </span>");
                    }));
                    bodyBuilder.CloseComponent();
                }

                // Inside this branch, the WalletConnect button is shown whatever the detection
                // flags say.
                bodyBuilder.OpenComponent<PrivezoButton>(24);
                bodyBuilder.AddAttribute(25, "CssClass", "single-item");
                bodyBuilder.AddAttribute(26, "OnClick", EventCallback.Factory.Create(this, () => ChooseWallet(WalletLogin.WalletConnect)));
                bodyBuilder.AddAttribute(27, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddMarkupContent(28, "<img class=\"blockchain-icon\" src=\"/img/internal/icon-wallet-connect.svg\" alt=\"Wallet Connect\">\n                    ");
                    buttonBuilder.AddMarkupContent(29, "<span class=\"text\">\n                        Wallet Connect\n                    </span>");
                }));
                bodyBuilder.CloseComponent();
            }

            bodyBuilder.CloseElement();
        }));
        // This captured reference is what Open and Close act on.
        builder.AddComponentReferenceCapture(30, component => ModalWalletChooser = (PrivezoModalBare)component);
        builder.CloseComponent();
    }

    #endregion
}
