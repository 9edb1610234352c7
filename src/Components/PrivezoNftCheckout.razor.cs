/*
 * Runs the checkout for buying a listed NFT through a set of modals that the component renders
 * itself. Trigger starts the flow. For buyer's-choice listings it first shows a chain chooser, and
 * the choice re-enters Trigger; otherwise LoadData asks the server whether the item can be bought
 * and opens the checkout form. Submitting the form runs SaveItem, which may settle on a Stellar
 * wallet, may mint the item first, then gets a buy transaction, has the wallet sign it and posts
 * the result. All steps share CheckoutModel and the captured modal references, and ShowSuccess or
 * ShowFailure ends the flow.
 */
using Blazored.LocalStorage;
using Humanizer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using NFTMarket.Customer.Web.Client.Business.DataClients;
using NFTMarket.Customer.Web.Client.Business.Processors;
using NFTMarket.Customer.Web.Client.Razor.Blockchains.Ethereum.Metamask;
using NFTMarket.Customer.Web.Client.Razor.Globals.Enums;
using NFTMarket.Customer.Web.Client.Razor.Models;
using NFTMarket.Customer.Web.Client.Razor.Processors;
using NFTMarket.Customer.Web.Client.Razor.ResourceFiles;
using NFTMarket.Customer.Web.Shared.Enums;
using NFTMarket.Customer.Web.Shared.Models;
using NFTMarket.Customer.Web.Shared.Models.Api;
using NFTMarket.Customer.Web.Shared.Models.Api.Buying;
using NFTMarket.Customer.Web.Shared.Models.Api.Nfts;
using NFTMarket.Customer.Web.Shared.Models.Create;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public class PrivezoNftCheckout : ComponentBase
    {
        /// <summary>
        /// Spinner-and-check markup that RenderProcessingStep puts ahead of each processing step's
        /// text. Only the step's class list, read from MintSteps, changes between renders.
        /// </summary>
        private const string StepLoaderMarkup = "<div class=\"item-number\"><div class=\"circle-loader\"><svg class=\"circular\" viewBox=\"25 25 50 50\"><circle class=\"path\" cx=\"50\" cy=\"50\" r=\"20\" stroke-miterlimit=\"10\"></circle></svg></div><i class=\"icon icon-check\"></i></div>";

        /// <summary>
        /// The framework assigns injected services before the component is used; the null!
        /// initializers only silence nullable warnings until then.
        /// </summary>
        [Inject] protected NavigationManager NavManager { get; set; } = null!;
        [Inject] protected IInteropProcessor InteropProcessor { get; set; } = null!;
        [Inject] protected IStringLocalizer<Resource> Localizer { get; set; } = null!;
        [Inject] protected IComponentsProcessor ComponentsProc { get; set; } = null!;
        [Inject] protected IDataClient ApiDataClient { get; set; } = null!;
        [Inject] protected ILocalStorageService LocalStorage { get; set; } = null!;

        /// <summary>
        /// Although a parameter, it is the flow's working state: LoadData replaces it with the
        /// server's canbuy response, and SaveItem writes ListingGuid and NftGuid back into it.
        /// </summary>
        [Parameter] public CanBuyCheckRequestModel CheckoutModel { get; set; } = null!;
        /// <summary>
        /// Invoked by NavToItem after it has navigated to the bought item or to the root.
        /// </summary>
        [Parameter] public EventCallback CheckoutSuccesful { get; set; } = default!;

        /// <summary>
        /// Chains offered for a buyer's-choice listing; RenderChainChooserBody draws a button only
        /// for the supported chains found here.
        /// </summary>
        public BuyersChoiceChainsModel? BuyersChoiceChains { get; set; }
        /// <summary>
        /// Chain picked in the chooser. LoadData copies it into the canbuy request and then clears
        /// it, so the choice applies to that one request only.
        /// </summary>
        public Blockchain? BuyersChosenChain { get; set; }

        public SocialLinksModel? SocialLinks { get; set; }
        /// <summary>
        /// Progress flags for the processing modal. SaveItem replaces it with a fresh instance at
        /// the start of each purchase so step states from an earlier attempt don't carry over.
        /// </summary>
        public MintSteps MintSteps { get; set; } = new();
        /// <summary>
        /// Holds the listing id between Trigger opening the chain chooser and SelectBuyersChain,
        /// which passes it on and then resets it to empty.
        /// </summary>
        public string ListingGuid { get; set; } = null!;
        /// <summary>
        /// Re-entry guard for SaveItem: a second submit while a purchase is running does nothing.
        /// The finally block resets it on every exit.
        /// </summary>
        protected bool IsSaving { get; set; }
        /// <summary>
        /// Stellar wallet used for signing, set from GetSingleStellarWallet or by WalletChosen. The
        /// Ethereum and Polygon branches ignore it and read the wallet from local storage instead.
        /// </summary>
        public WalletLogin? ActiveWallet { get; set; }
        public string TitleSuccess
        {
            get
            {
                // Empty when no CheckoutModel exists; an NftName of "Owl" yields "You bought Owl
                // !".
                string result = string.Empty;

                if (CheckoutModel != null)
                {
                    result = $"You bought {CheckoutModel.NftName} !";
                }

                return result;
            }
        }
        public string SuccessImagePath
        {
            get
            {
                List<string> collection = new();

                collection.Add("/img/internal/success-message-v1.png");
                collection.Add("/img/internal/success-message-v2.png");

                // A new Random on every get means each render of the success body may show either
                // image; Next(0, 2) returns 0 or 1, so both entries can be chosen.
                Random random = new();
                int index = random.Next(0, collection.Count);

                return collection[index];
            }
        }

        /// <summary>
        /// Fetched once after the first render. It stays null before that or if the request fails,
        /// and GenerateLinkToWebsite then returns paths unchanged.
        /// </summary>
        public string? MainWebsiteBaseUrl { get; set; }

        /// <summary>
        /// AddComponentReferenceCapture in BuildRenderTree fills these. They stay null until the
        /// first render completes, which is why callers null-check them. ModalItemBought exists
        /// only while CheckoutModel is non-null.
        /// </summary>
        public PrivezoModalForm<CanBuyCheckRequestModel>? ModalCheckout { get; set; }
        public PrivezoModalBare? ModalItemBought { get; set; }
        public PrivezoModalBare? ModalCompleteListing { get; set; }
        public PrivezoWalletChooser? ModalWalletChooser { get; set; }
        public PrivezoModalBare? ModalChainChooser { get; set; }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Runs on the first render only. StateHasChanged is needed because a value assigned
            // after rendering does not re-render on its own. Any exception from the request is
            // caught and ignored, leaving MainWebsiteBaseUrl unset.
            if (firstRender)
            {
                try
                {
                    SingleResultModel? mainsiteObj = await ApiDataClient.Get<SingleResultModel>("api/settings/mainsite");
                    if (mainsiteObj != null)
                    {
                        MainWebsiteBaseUrl = mainsiteObj.Single;
                        StateHasChanged();
                    }
                }
                catch (Exception ex)
                {

                }

            }
            await base.OnAfterRenderAsync(firstRender);
        }
        /// <summary>
        /// Asks the server whether the listing can be bought, then opens the checkout form or shows
        /// why not. IsOriginalBuyersChoice is true only when a chain was picked in the chooser, and
        /// SaveItem later uses it to pick the Stellar buyer's-choice save path.
        /// </summary>
        private async Task LoadData(string listingGuid)
        {
            CheckoutModel = new CanBuyCheckRequestModel()
            {
                ListingGuid = listingGuid,
                BuyersChoiceChain = BuyersChosenChain,
                IsOriginalBuyersChoice = BuyersChosenChain != null
            };
            // Cleared right after being copied, so a later plain Trigger can't reuse a stale chain
            // choice.
            BuyersChosenChain = null;

            // The response replaces CheckoutModel entirely, so rendering and SaveItem work from
            // the server's copy, including Chain, IsLataMinting and the prices.
            CheckoutModel = await ApiDataClient.Post<CanBuyCheckRequestModel, CanBuyCheckRequestModel>("api/purchase/canbuy", CheckoutModel);

            // Rejects when there is no response, when the server says the item can't be bought, or
            // when the server sent a message to show. A message type takes precedence over the
            // generic toast.
            if (CheckoutModel == null || !CheckoutModel.IsCanBuy || CheckoutModel.ResultUiMessageType != null)
            {
                if (CheckoutModel != null && CheckoutModel.ResultUiMessageType != null)
                {
                    await ComponentsProc.ShowAlertModal(AlertModalType.Warning, CheckoutModel.ResultUiMessage);
                    // The chain picks the login route: Chain Polygon navigates to
                    // "/login/polygon", and any chain outside the three cases falls through to
                    // plain "/login".
                    if (CheckoutModel.IsNavigateToSignIn)
                    {
                        string path = "/login";
                        switch (CheckoutModel.Chain)
                        {
                            case Blockchain.Stellar:
                                path += "/stellar";
                                break;
                            case Blockchain.Ethereum:
                                path += "/ethereum";
                                break;
                            case Blockchain.Polygon:
                                path += "/polygon";
                                break;
                            default:
                                break;
                        }

                        NavManager.NavigateTo(path);
                    }
                }
                else
                {
                    await ComponentsProc.ShowToast(ToastType.Warning, "Unable to purchase item");
                }
                // Whichever rejection branch ran, the checkout form is closed.
                if (ModalCheckout != null)
                {
                    await ModalCheckout.CloseModal();
                }
            }
            else
            {
                // After these two steps QuantityRequested is 1 whatever QuantityAvailable holds.
                if (CheckoutModel.QuantityAvailable == 1)
                {
                    CheckoutModel.QuantityRequested = CheckoutModel.QuantityAvailable;
                }

                CheckoutModel.QuantityRequested = 1;

                if (ModalCheckout != null)
                {
                    await ModalCheckout.OpenModal();
                }
            }

            // Re-renders so the form body and the success modal reflect the new CheckoutModel.
            StateHasChanged();
        }

        /// <summary>
        /// Parameterless overload used as the success modal's OnAfterClose handler and by the
        /// item-name link.
        /// </summary>
        private async Task NavToItem()
        {
            await NavToItem(true);
        }
        /// <summary>
        /// Navigates to the bought item's detail page, or to the root when its details can't be
        /// fetched, then notifies the parent. GetNftDetail runs here and again inside GetItemUrl,
        /// so two detail requests are made.
        /// </summary>
        private async Task NavToItem(bool isCloseSucceessBuy)
        {
            NftMiniDetailModel? nftMiniDetail = await GetNftDetail();

            if (nftMiniDetail == null)
            {
                NavManager.NavigateTo("/");
            }
            else
            {
                string itemUrl = await GetItemUrl(true);
                NavManager.NavigateTo(itemUrl);
            }

            if (CheckoutSuccesful.HasDelegate)
            {
                await CheckoutSuccesful.InvokeAsync();
            }
        }

        /// <summary>
        /// Fetches details for CheckoutModel.NftGuid, which SaveItem may have replaced with the
        /// minted NFT's id. Returns null when the API returns nothing.
        /// </summary>
        public async Task<NftMiniDetailModel?> GetNftDetail()
        {
            NftMiniDetailModel? nftDetail = await ApiDataClient.Get<NftMiniDetailModel>($"api/nftitems/minidetail/{CheckoutModel.NftGuid}");

            return nftDetail;
        }

        /// <summary>
        /// Builds the path from chain, contract and token id: Ethereum, contract C and token 7 give
        /// "/detail/nft/Ethereum/C/7". Without details the path is empty, and its absolute form
        /// resolves to the app's base address.
        /// </summary>
        public async Task<string> GetItemUrl(bool isRelativeUrl = false)
        {
            NftMiniDetailModel? nftMiniDetail = await GetNftDetail();
            string url = string.Empty;
            if (nftMiniDetail != null)
            {
                url = $"/detail/nft/{nftMiniDetail.Chain.ToString()}/{nftMiniDetail.ContractAddress}/{nftMiniDetail.TokenId}";
            }

            return isRelativeUrl ? url : NavManager.ToAbsoluteUri(url).AbsoluteUri;
        }

        /// <summary>
        /// Builds the share links for the bought item. Each GetItemUrl call makes its own detail
        /// request, so three are made. Every link uses the absolute URL, and the server-supplied
        /// SocialMediaMessage goes to the helpers that take one.
        /// </summary>
        private async Task DefineSocialLinks()
        {
            SocialLinksModel sm = new();

            string url = await GetItemUrl();

            sm.Twitter = StringProcessor.SocialMediaTwitter(ShareType.Website, url, CheckoutModel.SocialMediaMessage);
            sm.Facebook = StringProcessor.SocialMediaFacebook(await GetItemUrl());
            sm.Telegram = StringProcessor.SocialMediaTelegram(ShareType.Website, await GetItemUrl(), CheckoutModel.SocialMediaMessage);

            SocialLinks = sm;
        }

        /// <summary>
        /// Copies the absolute item URL to the clipboard through JS interop, then confirms with a
        /// toast.
        /// </summary>
        private async Task CopyUrl()
        {
            string url = await GetItemUrl();

            await InteropProcessor.CopyClipboard(url);

            await ComponentsProc.ShowToast(ToastType.Success, "The link has been copied");
        }

        /// <summary>
        /// Returns a wallet only when exactly one of the three Stellar extensions is detected. With
        /// none or several it returns null, and SaveItem then opens the wallet chooser.
        /// WalletConnect is never chosen here.
        /// </summary>
        public async Task<WalletLogin?> GetSingleStellarWallet()
        {
            bool isRabet = await InteropProcessor.RabetIsInstalled();
            bool isFreighter = await InteropProcessor.FreighterIsInstalled();
            bool isXBull = await InteropProcessor.XBullIsInstalled();

            if (isRabet == true && isFreighter == false && isXBull == false)
            {
                return WalletLogin.Rabet;
            }
            else if (isRabet == false && isFreighter == true && isXBull == false)
            {
                return WalletLogin.Freighter;
            }
            else if (isRabet == false && isFreighter == false && isXBull == true)
            {
                return WalletLogin.XBull;
            }

            return null;
        }
        /// <summary>
        /// Runs the whole purchase once the form validates. In order: settle on a Stellar wallet,
        /// open the processing modal, optionally mint first, fetch the buy transaction, have the
        /// wallet sign and submit it, then post the hash to completebuy. Every failed step calls
        /// ShowFailure and returns; an exception ends the same way through the catch.
        /// </summary>
        private async Task SaveItem()
        {
            try
            {
                // Return paths still pass through finally, so IsSaving is reset even when the flow
                // stops to show the wallet chooser. WalletChosen then calls SaveItem again with
                // ActiveWallet set.
                if (!IsSaving)
                {
                    IsSaving = true;
                    if (ActiveWallet == null && CheckoutModel.Chain == Blockchain.Stellar)
                    {
                        WalletLogin? singleStellarWallet = await GetSingleStellarWallet();
                        if (singleStellarWallet != null)
                        {
                            ActiveWallet = singleStellarWallet.Value;
                        }
                        else
                        {
                            // The purchase stops here. The chooser's OnWalletChosen callback
                            // re-enters SaveItem through WalletChosen.
                            await ModalCompleteListing!.CloseModal();

                            await ModalWalletChooser!.Open();

                            // show the stellar wallet chooser
                            return;

                        }
                    }
                    // Without the processing modal reference nothing happens, because the entire
                    // purchase runs inside this block.
                    if (ModalCompleteListing != null)
                    {
                        await ModalCompleteListing.OpenModal();

                        // Step flags start fresh, and the wallet-confirmation step is shown as
                        // active before any wallet prompt appears.
                        MintSteps = new();

                        // if lata
                        MintSteps.IsWaitingOnWalletConfirmation = true;
                        StateHasChanged();

                        // Mint-first path, taken only for Ethereum or Polygon with MetaMask stored
                        // as the wallet; in other cases this block does nothing. The mint must
                        // finish before getbuyhash because savemint can change the ListingGuid and
                        // NftGuid the buy request sends.
                        if (CheckoutModel.IsLataMinting)
                        {
                            if ((CheckoutModel.Chain == Blockchain.Ethereum || CheckoutModel.Chain == Blockchain.Polygon) && await LocalStorage.GetItemAsync<WalletLogin>("EthActiveWallet") == WalletLogin.MetaMask)
                            {
                                // MetaMask is switched to the listing's chain, so the mint is
                                // sent on that network.
                                bool isSwitched = await InteropProcessor.MetaMaskSwitchToChain(CheckoutModel.ChainId);
                                // A failed network switch ends the flow before any account is read
                                // or any server call is made.
                                if (!isSwitched)
                                {
                                    // unable to switch chain
                                    await ShowFailure();
                                    await ComponentsProc.ShowToast(ToastType.Info, "Ensure Polygon network is configured in your wallet");
                                    return;
                                }

                                // The connected account must match the server's FromWalletAddress.
                                // The comparison ignores case because hex addresses can appear in
                                // mixed-case checksum form.
                                string mmAccount = await InteropProcessor.MetaMaskConnect();

                                NftSaveResultModel? lataMintRequest = await ApiDataClient.Post<CanBuyCheckRequestModel, NftSaveResultModel?>("api/purchase/getminthash", CheckoutModel);

                                if (lataMintRequest != null)
                                {
                                    if (!lataMintRequest.FromWalletAddress.Equals(mmAccount, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        await ShowAddressMismatch(lataMintRequest.FromWalletAddress);
                                        return;
                                    }

                                    // One eth_sendTransaction parameter with no Value: the
                                    // server-built call data goes to the contract from the buyer's
                                    // address.
                                    List<EthereumDataInputParam> inputParams = new()
                                    {
                                        new EthereumDataInputParam()
                                        {
                                            Data = lataMintRequest.HashToSign,
                                            From = lataMintRequest.FromWalletAddress,
                                            To = lataMintRequest.ContractAddress
                                        }
                                    };

                                    Nethereum.JsonRpc.Client.RpcMessages.RpcResponseMessage metaMaskResult = await InteropProcessor.MetaMaskSubmit(new MetamaskRpcRequestMessage(null, "eth_sendTransaction", lataMintRequest.FromWalletAddress, inputParams.ToArray()));
                                    // eth_sendTransaction makes the wallet sign and broadcast; its
                                    // result is the transaction hash that savemint records.
                                    if (metaMaskResult.HasError)
                                    {
                                        await ShowFailure();
                                        return;
                                    }
                                    string transactionHash = metaMaskResult.Result.ToString();

                                    // successfully minted now, save to db
                                    MintSteps.IsCompletingMint = true;
                                    StateHasChanged();

                                    NftMintedResultModel nftMintedResult = new()
                                    {
                                        NftGuid = lataMintRequest.NftGuiId,
                                        TransactionHash = transactionHash,
                                        BuyersChoiceGuid = lataMintRequest.BuyersChoiceGuid
                                    };

                                    // The server stores the mint. On success, non-blank listing
                                    // and NFT ids are copied into CheckoutModel so getbuyhash and
                                    // later GetNftDetail refer to the minted item; blank values
                                    // keep the existing ids.
                                    NftSaveMintResultModel result = await ApiDataClient.Post<NftMintedResultModel, NftSaveMintResultModel>("api/purchase/savemint", nftMintedResult);
                                    if (result.IsSuccess)
                                    {
                                        if (!string.IsNullOrWhiteSpace(result.ListingGuid))
                                        {
                                            CheckoutModel.ListingGuid = result.ListingGuid;
                                        }
                                        if (!string.IsNullOrWhiteSpace(result.NftGuid))
                                        {
                                            CheckoutModel.NftGuid = result.NftGuid;
                                        }

                                        MintSteps.IsCompletingMintDone = true;
                                        StateHasChanged();
                                    }
                                    else
                                    {
                                        await ShowFailure();
                                        return;
                                    }
                                }
                                else
                                {
                                    await ShowFailure();
                                    return;
                                }
                            }
                        }

                        // Stellar buyer's-choice path, with no wallet transaction here:
                        // getminthash prepares the mint and savestellarbc records it. A null
                        // getminthash response makes the dereference throw, and the outer catch
                        // turns that into ShowFailure.
                        if (CheckoutModel.IsOriginalBuyersChoice)
                        {
                            if (CheckoutModel.Chain == Blockchain.Stellar)
                            {
                                NftSaveResultModel? lataMintRequest = await ApiDataClient.Post<CanBuyCheckRequestModel, NftSaveResultModel?>("api/purchase/getminthash", CheckoutModel);

                                NftMintedResultModel nftMintedResult = new()
                                {
                                    NftGuid = lataMintRequest!.NftGuiId,
                                    BuyersChoiceGuid = lataMintRequest!.BuyersChoiceGuid,
                                };

                                NftSaveMintResultModel result = await ApiDataClient.Post<NftMintedResultModel, NftSaveMintResultModel>("api/purchase/savestellarbc", nftMintedResult);
                                if (result.IsSuccess)
                                {
                                    if (!string.IsNullOrWhiteSpace(result.ListingGuid))
                                    {
                                        CheckoutModel.ListingGuid = result.ListingGuid;
                                    }
                                    if (!string.IsNullOrWhiteSpace(result.NftGuid))
                                    {
                                        CheckoutModel.NftGuid = result.NftGuid;
                                    }

                                    MintSteps.IsCompletingMintDone = true;
                                    StateHasChanged();
                                }
                                else
                                {
                                    await ShowFailure();
                                    return;
                                }
                            }
                        }
                        // Requests the buy transaction with the possibly updated CheckoutModel. A
                        // null response or IsSuccess false ends the flow.
                        var signingRequest = await ApiDataClient.Post<CanBuyCheckRequestModel, BuyTransactionToSignModel>("api/purchase/getbuyhash", CheckoutModel);

                        if (signingRequest == null || !signingRequest.IsSuccess)
                        {
                            await ShowFailure();
                            return;
                        }
                        // get the wallet to sign the transaction


                        string signedTransaction = String.Empty;

                        // Signing runs when the server returned a transaction or the item was
                        // mint-first. Otherwise signedTransaction stays empty and the check below
                        // fails the purchase.
                        if (!string.IsNullOrWhiteSpace(signingRequest.TransactionHash) || CheckoutModel.IsLataMinting)
                        {
                            switch (CheckoutModel.Chain)
                            {
                                case Blockchain.Stellar:
                                    // Each Stellar interop call signs and submits the server-built
                                    // transaction. The string it returns becomes completebuy's
                                    // TransactionHash. A null or unlisted ActiveWallet leaves it
                                    // empty.
                                    switch (ActiveWallet)
                                    {
                                        case WalletLogin.Rabet:
                                            signedTransaction = await InteropProcessor.RabetSignAndSubmit(signingRequest.TransactionHash!);
                                            break;
                                        case WalletLogin.XBull:
                                            signedTransaction = await InteropProcessor.XBullSignAndSubmit(signingRequest.TransactionHash!);
                                            break;
                                        case WalletLogin.Freighter:
                                            signedTransaction = await InteropProcessor.FreighterSignAndSubmit(signingRequest.TransactionHash!);
                                            break;
                                        case WalletLogin.WalletConnect:
                                            signedTransaction = await InteropProcessor.WalletConnectStellarSignAndSubmit(signingRequest.TransactionHash!);
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                case Blockchain.Ethereum:
                                case Blockchain.Polygon:
                                    // The wallet is read from local storage rather than
                                    // ActiveWallet, and only MetaMask is handled.
                                    WalletLogin activeWallet = await LocalStorage.GetItemAsync<WalletLogin>("EthActiveWallet");
                                    if (activeWallet == WalletLogin.MetaMask)
                                    {

                                        // The network switch uses the chain id from the buy
                                        // response, not the one in CheckoutModel.
                                        bool isSwitched = await InteropProcessor.MetaMaskSwitchToChain(signingRequest.ChainId);
                                        if (!isSwitched)
                                        {
                                            await ShowFailure();
                                            return;
                                        }

                                        string account = await InteropProcessor.MetaMaskConnect();
                                        // The same address check as in the mint step, this time
                                        // against the buy response's sender.
                                        if (!signingRequest.FromWalletAddress.Equals(account, StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            await ShowAddressMismatch(signingRequest.FromWalletAddress);
                                            return;
                                        }

                                        // Unlike the mint call, this one sets Value, which is sent
                                        // with the transaction alongside the call data.
                                        List<EthereumDataInputParam> inputParams = new()
                                        {
                                            new EthereumDataInputParam()
                                            {
                                                Data = signingRequest.TransactionHash,
                                                From = signingRequest.FromWalletAddress,
                                                To = signingRequest.ContractAddress,
                                                Value = signingRequest.Value
                                            }
                                        };

                                        Nethereum.JsonRpc.Client.RpcMessages.RpcResponseMessage metaMaskResult = await InteropProcessor.MetaMaskSubmit(new MetamaskRpcRequestMessage(null, "eth_sendTransaction", signingRequest.FromWalletAddress, inputParams.ToArray()));
                                        if (!metaMaskResult.HasError)
                                        {
                                            signedTransaction = metaMaskResult.Result.ToString();
                                        }
                                        else
                                        {
                                            await ShowFailure();
                                            return;
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }

                        // An empty result covers every other path that produced no signature: an
                        // unknown Stellar wallet, a non-MetaMask Ethereum wallet, or the signing step
                        // being skipped.
                        if (string.IsNullOrWhiteSpace(signedTransaction))
                        {
                            await ShowFailure();
                            return;
                        }

                        CompletePurchaseModel completePurchaseModel = new()
                        {
                            ListingGuid = CheckoutModel.ListingGuid!,
                            TransactionHash = signedTransaction,
                        };

                        // Marks the wallet step done and the saving step active. Each change is
                        // followed by StateHasChanged so RenderCompleteListingBody picks up the
                        // new flags.
                        MintSteps.IsWaitingOnWalletConfirmationDone = true;
                        StateHasChanged();

                        MintSteps.IsSavingData = true;
                        StateHasChanged();

                        // Completes the purchase on the server with the listing id and the
                        // wallet's hash. The saving step is marked done whatever the outcome.
                        SingleResultModel? result2 = await ApiDataClient.Post<CompletePurchaseModel, SingleResultModel>("api/purchase/completebuy", completePurchaseModel);

                        MintSteps.IsSavingDataDone = true;
                        StateHasChanged();
                        // A null response counts as a failure, just like IsSuccess false.
                        if (result2 != null && result2.IsSuccess)
                        {
                            await ShowSuccess();
                        }
                        else
                        {
                            await ShowFailure();
                        }
                    }


                }

            }
            catch (Exception ex)
            {
                // Any exception in the flow, such as a dereferenced null response, ends with the
                // same failure toast and closed modals.
                await ShowFailure();
            }
            finally
            {
                IsSaving = false;
            }
        }
        /// <summary>
        /// Tells the user which account to switch to, with the address shortened for display, and
        /// closes the processing modal. Callers return right after, so the purchase has to be
        /// started again.
        /// </summary>
        private async Task ShowAddressMismatch(string fromWalletAddress)
        {
            await ComponentsProc.ShowToast(ToastType.Warning, $"Switch active wallet account to {StringProcessor.ShortenWalletAddress(fromWalletAddress)}");
            await ModalCompleteListing!.CloseModal();
        }

        /// <summary>
        /// Closes every flow modal, then opens the success modal and builds its share links.
        /// SocialLinks is set only after the modal opens.
        /// </summary>
        private async Task ShowSuccess()
        {
            if (ModalWalletChooser != null)
            {
                await ModalWalletChooser.Close();
            }
            if (ModalCompleteListing != null)
            {
                await ModalCompleteListing.CloseModal();
            }
            if (ModalCheckout != null)
            {
                await ModalCheckout.CloseModal();
            }

            if (ModalItemBought != null)
            {
                await ModalItemBought.OpenModal();
                await DefineSocialLinks();
            }
        }
        /// <summary>
        /// Shared failure exit: one generic warning toast, then the checkout, processing and wallet
        /// chooser modals are closed. The success modal is left alone.
        /// </summary>
        private async Task ShowFailure()
        {
            await ComponentsProc.ShowToast(ToastType.Warning, "Unable to complete purchase");

            if (ModalCheckout != null)
            {
                await ModalCheckout.CloseModal();
            }
            if (ModalCompleteListing != null)
            {
                await ModalCompleteListing.CloseModal();
            }
            if (ModalWalletChooser != null)
            {
                await ModalWalletChooser.Close();
            }
        }
        /// <summary>
        /// Joins MainWebsiteBaseUrl and a path with one slash between them: base "B/" and path
        /// "/faq" give "B/faq". Only one slash is trimmed from each side, and the trimmed base is
        /// written back to MainWebsiteBaseUrl. Without a base the path comes back as given.
        /// </summary>
        private string GenerateLinkToWebsite(string path)
        {
            string link = path;
            if (!string.IsNullOrWhiteSpace(MainWebsiteBaseUrl))
            {
                if (MainWebsiteBaseUrl.EndsWith("/"))
                {
                    MainWebsiteBaseUrl = MainWebsiteBaseUrl.Remove(MainWebsiteBaseUrl.Length - 1, 1);
                }
                if (path.StartsWith("/"))
                {
                    path = path.Remove(0, 1);
                }

                link = $"{MainWebsiteBaseUrl}/{path}";
            }

            return link;
        }

        /// <summary>
        /// Entry point for the parent. With isBuyersChoice, the chain chooser opens if the listing
        /// offers chains, and the listing id waits in ListingGuid for SelectBuyersChain. Otherwise
        /// the purchase check runs at once.
        /// </summary>
        public async Task Trigger(string listingGuid, bool isBuyersChoice)
        {
            if (isBuyersChoice)
            {
                // get the chains
                if (ModalChainChooser != null)
                {
                    // Chains are fetched only if the chooser modal exists. A failed fetch or an
                    // empty list shows a toast and leaves the chooser closed.
                    BuyersChoiceChains = await ApiDataClient.Get<BuyersChoiceChainsModel>("api/purchase/bcchains/" + listingGuid);

                    if (BuyersChoiceChains == null || BuyersChoiceChains.Chains == null || !BuyersChoiceChains.Chains.Any())
                    {
                        await ComponentsProc.ShowToast(ToastType.Warning, "Unable to trigger buyers choice. Please try again later.");
                    }
                    else
                    {
                        await ModalChainChooser.OpenModal();
                    }
                }
                // Stored even when no chains were found or the chooser was missing.
                ListingGuid = listingGuid;
            }
            else
            {
                await LoadData(listingGuid);
            }
        }

        /// <summary>
        /// Wallet chooser callback: stores the wallet and retries SaveItem, which now skips the
        /// chooser because ActiveWallet is set.
        /// </summary>
        private async Task WalletChosen(WalletLogin arg)
        {
            ActiveWallet = arg;

            await ModalWalletChooser!.Close();

            await SaveItem();
        }

        /// <summary>
        /// Chooser button handler that sends the chosen chain through Trigger as a normal purchase.
        /// LoadData reads BuyersChosenChain, so the assignment has to come before the call.
        /// </summary>
        private async Task SelectBuyersChain(Blockchain chain)
        {
            if (ModalChainChooser != null)
            {
                await ModalChainChooser.CloseModal();
            }

            BuyersChosenChain = chain;

            await Trigger(ListingGuid, false);

            // Cleared only after LoadData has finished, so the next buyer's-choice purchase needs
            // a fresh Trigger.
            ListingGuid = string.Empty;
        }

        /// <summary>
        /// Renders five modals in fixed order; the references captured here are what the flow
        /// methods open and close. Sequence numbers are constants, and each helper gets a base far
        /// enough from the others that their offsets never collide.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PrivezoModalForm<CanBuyCheckRequestModel>>(0);
            builder.AddAttribute(1, "Model", CheckoutModel);
            // The Buy Now submit button in the footer makes this form validate, and a valid submit
            // starts SaveItem.
            builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create(this, () => SaveItem()));
            builder.AddAttribute(3, "Title", "Complete Checkout");
            builder.AddAttribute(4, "AddCss", "modal--offer-purchase-update modal--make-purchase");
            builder.AddAttribute(5, "Body", new RenderFragment(RenderCheckoutBody));
            builder.AddAttribute(6, "Footer", new RenderFragment(RenderCheckoutFooter));
            builder.AddComponentReferenceCapture(7, value => ModalCheckout = value as PrivezoModalForm<CanBuyCheckRequestModel>);
            builder.CloseComponent();

            // The success modal exists only while there is a model; closing it navigates to the
            // item.
            if (CheckoutModel != null)
            {
                builder.OpenComponent<PrivezoModalBare>(10);
                builder.AddAttribute(11, "Title", TitleSuccess);
                builder.AddAttribute(12, "AddCss", "modal--success-message");
                builder.AddAttribute(13, "OnAfterClose", EventCallback.Factory.Create(this, () => NavToItem()));
                builder.AddAttribute(14, "Body", new RenderFragment(RenderItemBoughtBody));
                builder.AddAttribute(15, "Footer", new RenderFragment(RenderItemBoughtFooter));
                builder.AddComponentReferenceCapture(16, value => ModalItemBought = value as PrivezoModalBare);
                builder.CloseComponent();
            }

            builder.OpenComponent<PrivezoModalBare>(20);
            builder.AddAttribute(21, "Title", "Choose your minting blockchain");
            builder.AddAttribute(22, "AddCss", "modal--choose-blockchain ");
            builder.AddAttribute(23, "Body", new RenderFragment(RenderChainChooserBody));
            builder.AddComponentReferenceCapture(24, value => ModalChainChooser = value as PrivezoModalBare);
            builder.CloseComponent();

            builder.OpenComponent<PrivezoModalBare>(30);
            builder.AddAttribute(31, "Title", "Processing Purchase");
            builder.AddAttribute(32, "AddCss", "modal--complete-listing");
            builder.AddAttribute(33, "Body", new RenderFragment(RenderCompleteListingBody));
            builder.AddComponentReferenceCapture(34, value => ModalCompleteListing = value as PrivezoModalBare);
            builder.CloseComponent();

            // The chooser's selection flows back through WalletChosen, which resumes the purchase.
            builder.OpenComponent<PrivezoWalletChooser>(40);
            builder.AddAttribute(41, "OnWalletChosen", EventCallback.Factory.Create<WalletLogin>(this, arg => WalletChosen(arg)));
            builder.AddComponentReferenceCapture(42, value => ModalWalletChooser = value as PrivezoWalletChooser);
            builder.CloseComponent();
        }

        /// <summary>
        /// Nothing is drawn until LoadData has a model. The notice depends on whether a
        /// buyer's-choice chain or mint-first applies, and buyer's choice takes precedence.
        /// </summary>
        private void RenderCheckoutBody(RenderTreeBuilder builder)
        {
            if (CheckoutModel == null)
            {
                return;
            }

            builder.OpenElement(100, "div");
            builder.AddAttribute(101, "class", "modal-body-message");
            if (CheckoutModel.BuyersChoiceChain != null)
            {
                builder.OpenElement(102, "p");
                builder.AddContent(103, "Your NFT will be minted on ");
                builder.AddContent(104, CheckoutModel.BuyersChoiceChain.Value.Humanize());
                builder.AddContent(105, ". You will be charged to mint the item before purchasing.");
                builder.CloseElement();
                builder.AddMarkupContent(106, "<p>Your wallet will require you to confirm two transactions.</p>");
            }
            else if (CheckoutModel.IsLataMinting)
            {
                builder.AddMarkupContent(107, "<p>This item is Lata Minted. You will be charged to mint the item before purchasing.</p>");
                builder.AddMarkupContent(108, "<p>Your wallet will require you to confirm two transactions.</p>");
            }
            builder.OpenElement(109, "p");
            builder.AddContent(110, "You are about to purchase ");
            builder.OpenElement(111, "span");
            builder.AddAttribute(112, "class", "item-name hover--text");
            builder.AddContent(113, CheckoutModel.NftName);
            builder.CloseElement();
            builder.AddContent(114, " by ");
            builder.OpenElement(115, "span");
            builder.AddAttribute(116, "class", "creator-name hover--text");
            builder.AddContent(117, CheckoutModel.NftCreator);
            builder.CloseElement();
            builder.AddContent(118, " for");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(120, "div");
            builder.AddAttribute(121, "class", "item-price");
            builder.OpenElement(122, "span");
            builder.AddAttribute(123, "class", "item-price--blockchain");
            // The price is formatted with the format string the server sent in CheckoutModel.
            builder.AddContent(124, CheckoutModel.Price.ToString(CheckoutModel.CurrencyFormat));
            builder.CloseElement();
            builder.OpenElement(125, "div");
            builder.AddAttribute(126, "class", "item-price--converter");
            // The USD estimate is shown only for chains other than Privezo and only when it is
            // positive.
            if (CheckoutModel.Chain != Blockchain.Privezo && CheckoutModel.PriceUsd > 0)
            {
                builder.OpenElement(127, "span");
                builder.AddAttribute(128, "class", "price-usd");
                builder.AddContent(129, "≈ ");
                builder.AddContent(130, CheckoutModel.PriceUsdFormat);
                builder.AddContent(131, ", ");
                builder.CloseElement();
            }
            builder.OpenComponent<PrivezoTooltip>(132);
            builder.AddAttribute(133, "TooltipText", "Privezo Price");
            builder.AddAttribute(134, "ChildContent", new RenderFragment(RenderPrivezoPrice));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// "#,#.######" adds group separators and up to six decimals, so 1234.5 gives "1,234.5"
        /// under an en-US culture. A zero price gives an empty string because every digit
        /// placeholder is optional.
        /// </summary>
        private void RenderPrivezoPrice(RenderTreeBuilder builder)
        {
            builder.OpenElement(140, "span");
            builder.AddAttribute(141, "class", "price-privezo");
            builder.AddMarkupContent(142, "≈ <i class=\"icon icon-privezo-currency\"></i>");
            builder.AddContent(143, CheckoutModel.PricePrivezo.ToString("#,#.######"));
            builder.CloseElement();
        }

        /// <summary>
        /// Because the button is a submit button, clicking it makes the surrounding form validate
        /// and raise OnValidSubmit.
        /// </summary>
        private void RenderCheckoutFooter(RenderTreeBuilder builder)
        {
            builder.OpenElement(150, "div");
            builder.AddAttribute(151, "class", "button-group w-100");
            builder.OpenComponent<PrivezoButton>(152);
            builder.AddAttribute(153, "Theme", Theme.Primary);
            builder.AddAttribute(154, "Text", "Buy Now");
            builder.AddAttribute(155, "IsSubmit", true);
            builder.AddAttribute(156, "CssClass", "btn btn--primary w-100");
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// SuccessImagePath is read on every render, so the image can change if the modal
        /// re-renders.
        /// </summary>
        private void RenderItemBoughtBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(200, "div");
            builder.AddAttribute(201, "class", "col-12 col-lg-8 mx-auto");
            builder.OpenElement(202, "img");
            builder.AddAttribute(203, "class", "modal-body-image img-fluid");
            builder.AddAttribute(204, "src", SuccessImagePath);
            builder.AddAttribute(205, "alt", "success-message");
            builder.CloseElement();
            builder.OpenElement(206, "div");
            builder.AddAttribute(207, "class", "message");
            builder.AddContent(208, "Congrats, you successfully bought ");
            builder.OpenElement(209, "a");
            // The item name link navigates the same way closing the modal does.
            builder.AddAttribute(210, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavToItem()));
            builder.AddAttribute(211, "href", "#");
            builder.AddAttribute(212, "class", "item-name hover--text");
            builder.AddContent(213, CheckoutModel.NftName);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// SocialLinks stays null until ShowSuccess builds it, and until then only the copy button
        /// appears.
        /// </summary>
        private void RenderItemBoughtFooter(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(220, "<div class=\"modal-footer-title\">Let’s show-off a little</div>");
            builder.OpenElement(221, "ul");
            builder.AddAttribute(222, "class", "list-unstyled icon-social icon-social--v2");
            if (SocialLinks != null)
            {
                RenderSocialLink(builder, 230, SocialLinks.Twitter, "<i class=\"icon icon-logo-twitter\"></i>");
                RenderSocialLink(builder, 240, SocialLinks.Facebook, "<i class=\"icon icon-logo-facebook\"></i>");
                RenderSocialLink(builder, 250, SocialLinks.Telegram, "<i class=\"icon icon-telegram\"></i>");
            }
            builder.OpenElement(260, "li");
            builder.AddAttribute(261, "class", "single-icon");
            builder.OpenComponent<PrivezoTooltip>(262);
            builder.AddAttribute(263, "TooltipText", "Copy Url");
            builder.AddAttribute(264, "ChildContent", new RenderFragment(RenderCopyUrlButton));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Uses six sequence numbers starting at the base, so callers space their bases ten apart.
        /// </summary>
        private static void RenderSocialLink(RenderTreeBuilder builder, int sequence, string? href, string iconMarkup)
        {
            builder.OpenElement(sequence, "li");
            builder.AddAttribute(sequence + 1, "class", "single-icon");
            builder.OpenElement(sequence + 2, "a");
            builder.AddAttribute(sequence + 3, "target", "_blank");
            builder.AddAttribute(sequence + 4, "href", href);
            builder.AddMarkupContent(sequence + 5, iconMarkup);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// A type of "button" keeps this from submitting any enclosing form.
        /// </summary>
        private void RenderCopyUrlButton(RenderTreeBuilder builder)
        {
            builder.OpenElement(270, "button");
            builder.AddAttribute(271, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CopyUrl()));
            builder.AddAttribute(272, "type", "button");
            builder.AddMarkupContent(273, "<i class=\"icon icon-link\"></i>");
            builder.CloseElement();
        }

        /// <summary>
        /// Chain buttons appear only once BuyersChoiceChains and its list are loaded.
        /// </summary>
        private void RenderChainChooserBody(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(300, "<p class=\"text-center\">Your NFT will be minted on the chain you choose below</p>");
            builder.AddMarkupContent(301, "<p class=\"text-center\">NOTE: Only chains active in the creator's profile are shown</p>");

            if (BuyersChoiceChains != null && BuyersChoiceChains.Chains != null)
            {
                builder.OpenElement(302, "div");
                builder.AddAttribute(303, "class", "modal-body-message");
                RenderChainButton(builder, 310, Blockchain.Stellar, "<i class=\"blockchain-icon icon icon-stellar\"></i>", "Stellar");
                RenderChainButton(builder, 320, Blockchain.Ethereum, "<img class=\"blockchain-icon\" src=\"img/internal/icon-eth-2.svg\" alt=\"eth\">", "Ethereum");
                RenderChainButton(builder, 330, Blockchain.Polygon, "<i class=\"icon icon-polygon blockchain-icon\"></i>", "Polygon");
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Skips chains the listing doesn't offer, and the button order stays Stellar, Ethereum,
        /// Polygon whatever the list order. The null-forgiving operators rely on the caller's null
        /// check. Each call captures its own chain, so every button selects the right one.
        /// </summary>
        private void RenderChainButton(RenderTreeBuilder builder, int sequence, Blockchain chain, string iconMarkup, string title)
        {
            if (!BuyersChoiceChains!.Chains!.Contains(chain))
            {
                return;
            }

            builder.OpenElement(sequence, "button");
            builder.AddAttribute(sequence + 1, "class", "single-item");
            builder.AddAttribute(sequence + 2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectBuyersChain(chain)));
            builder.AddMarkupContent(sequence + 3, iconMarkup);
            builder.AddMarkupContent(sequence + 4, $"<p class=\"item-title\">{title}</p>");
            builder.CloseElement();
        }

        /// <summary>
        /// Two steps whose class suffixes are read from MintSteps on every render, so the flag
        /// changes SaveItem follows with StateHasChanged show up here.
        /// </summary>
        private void RenderCompleteListingBody(RenderTreeBuilder builder)
        {
            RenderProcessingStep(builder, 400, "single-item confirm-listing " + MintSteps.IsWaitingOnWalletConfirmationCss,
                "<div class=\"text-content\"><div class=\"title\">Confirm Purchase</div><div class=\"sub-title\">Check your crypto wallet to confirm your NFT purchase.</div></div>");
            RenderProcessingStep(builder, 410, "single-item approve-token " + MintSteps.IsSavingDataCss,
                "<div class=\"text-content\"><div class=\"title\">Saving your data</div><div class=\"sub-title\">The information you entered is being sent to our servers for processing.</div></div>");
        }

        /// <summary>
        /// Uses four sequence numbers starting at the base.
        /// </summary>
        private static void RenderProcessingStep(RenderTreeBuilder builder, int sequence, string cssClass, string textMarkup)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", cssClass);
            builder.AddMarkupContent(sequence + 2, StepLoaderMarkup);
            builder.AddMarkupContent(sequence + 3, textMarkup);
            builder.CloseElement();
        }

    }
}
