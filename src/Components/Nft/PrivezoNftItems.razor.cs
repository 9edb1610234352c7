/*
 * Shows NFT listings as a filterable, sortable grid that loads more items on request, with a
 * sidebar of filters, a bar of dropdowns and removable pills for the active filters. Before the
 * first render, SearchModel is filled from the query string; after the first render, the component
 * parameters add fixed filters and, unless IsDelayLoadData is set, the first batch is fetched.
 * Filter changes go through DoSearch, which writes SearchModel into the address and then reloads
 * from scratch through PullData, while LoadMore appends the next batch to the same Model. PullData
 * posts SearchModel to api/NftItems with the loaded item count as offset, and BuildRenderTree
 * draws placeholders, cards, a Load More button or a not-found block from Model, IsLoading and
 * IsLoadingMore.
 */
using Humanizer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using NFTMarket.Customer.Web.Client.Business.DataClients;
using NFTMarket.Customer.Web.Client.Business.Extensions;
using NFTMarket.Customer.Web.Client.Razor.Globals.Enums;
using NFTMarket.Customer.Web.Client.Razor.Models;
using NFTMarket.Customer.Web.Shared.Enums;
using NFTMarket.Customer.Web.Shared.Extensions;
using NFTMarket.Customer.Web.Shared.Models.Api;
using NFTMarket.Customer.Web.Shared.Models.Api.Nfts;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace NFTMarket.Customer.Web.Client.Razor.Components.Nft;

/// <summary>
/// Model and SearchModel are the state every handler shares: handlers change SearchModel and then
/// call DoSearch, DoSort or PullData, and the render tree reads both, so a new filter means a model
/// field, a handler that ends in DoSearch, and a pill in the results section.
/// </summary>
public class PrivezoNftItems : PrivezoControlBase
{
    /// <summary>
    /// When true, the first render still copies the fixed filters into SearchModel but fetches
    /// nothing, so the placeholders stay until DoSearch, DoSort, RefreshData or ClearSearch runs a
    /// load.
    /// </summary>
    [Parameter]
    public bool IsDelayLoadData { get; set; } = false;
    /// <summary>
    /// Parsed case-insensitively as an NftItemCategory after the first render and again by
    /// NewSearchModel; a value that doesn't parse leaves the category empty and the title at All
    /// NFTs, so an unknown forced category shows items of every category.
    /// </summary>
    [Parameter]
    public string CategoryForce { get; set; }
    /// <summary>
    /// Copied into SearchModel.CollectionName after the first render only when non-blank, so it
    /// replaces a collection read from the query string; the Collection pill can still clear it.
    /// </summary>
    [Parameter]
    public string SearchCollectionName { get; set; }
    /// <summary>
    /// Goes into SearchModel.UsernameExplicit, not into the typed Username filter, so
    /// NewSearchModel keeps it on reset while the Users pill clears only the typed name.
    /// </summary>
    [Parameter]
    public string Username { get; set; }
    /// <summary>
    /// When set, it overwrites any chain read from the query string after the first render, and
    /// NewSearchModel puts it back into each reset model.
    /// </summary>
    [Parameter]
    public Blockchain? Chain { get; set; }
    /// <summary>
    /// Drives both the request, as SearchModel.UserItemsType, and which sidebar filters, tabs and
    /// dropdowns BuildRenderTree draws; a null value matches none of the patterns, so only the
    /// grid-size buttons, the refresh button and the results remain.
    /// </summary>
    [Parameter, EditorRequired]
    public PrivezoNftItemsType? ItemsType { get; set; }
    /// <summary>
    /// Invoked by the NFTs tab that is drawn only for UserCreated; the parent decides what
    /// switching means, and with no delegate bound the click does nothing.
    /// </summary>
    [Parameter]
    public EventCallback SetUserCreatedNfts { get; set; }
    /// <summary>
    /// Invoked by the Collections tab drawn only for UserCreated, through DoSwitchToCollections,
    /// which skips it when no delegate is bound.
    /// </summary>
    [Parameter]
    public EventCallback SetUserCreatedCollections { get; set; }

    /// <summary>
    /// Used only by PullData, which posts SearchModel to it on every load.
    /// </summary>
    [Inject]
    protected IDataClient ApiDataClient { get; set; }
    /// <summary>
    /// Read for query values in DefineSearchFromQuery and written in DoSearch, so a search can be
    /// rebuilt from the address on the next initialisation.
    /// </summary>
    [Inject]
    protected NavigationManager NavManager { get; set; }

    /// <summary>
    /// True only while LoadMore waits; it swaps the Load More button for placeholders beneath the
    /// cards already shown, while IsLoading stays false so the cards and total stay visible.
    /// </summary>
    public bool IsLoadingMore { get; set; } = false;

    /// <summary>
    /// Set by ApplyPriceRange when max is below min and emptied at the start of each apply;
    /// rendered under the price inputs.
    /// </summary>
    public string PriceRangeMessage { get; set; }

    // Grid display
    public string CssGridSize { get; set; }
    /// <summary>
    /// CssGridSize is appended to the tile row's class and the two button fields to the size
    /// buttons' classes; exactly one button carries active, the large one by default, and
    /// SetGridLarge and SetGridSmall swap them.
    /// </summary>
    public string CssGridSizeBtnSm { get; set; }
    public string CssGridSizeBtnLg { get; set; } = "active";

    // Dropdown Select
    public PrivezoDropDownMenu ddlNftType { get; set; }
    public PrivezoDropDownMenu ddlBlockchain { get; set; }
    public PrivezoDropDownMenu ddlSortBy { get; set; }

    // Searching
    private string NftTypeTitle { get; set; }
    private string NftSortBy { get; set; }
    private string BlockchainTypeTitle { get; set; }
    /// <summary>
    /// Sort expression sent as the sort query parameter on every request; it stays null until
    /// ChangeSorting stores a value, so requests before that send an empty sort. Values come from
    /// ListSortBy, such as FixedPrice asc.
    /// </summary>
    public string SortBy { get; set; }
    /// <summary>
    /// Holds every batch loaded so far: Items grows with each LoadMore, while Total is taken from
    /// the first response after a reset and then kept until the next reset. Items.Count is the
    /// offset for the next request, and Total above that count shows Load More. PullData swaps in a
    /// new instance on reset, which its stale-response check compares against.
    /// </summary>
    public GridResultModel<NftItemGridModel> Model { get; set; } = new GridResultModel<NftItemGridModel>()
    {
        Items = new List<NftItemGridModel>()
    };
    /// <summary>
    /// The single filter state: the request body, the query string written by DoSearch, the value
    /// bound to the sidebar inputs and the source of the pills. NewSearchModel replaces the
    /// instance on Clear All and on Back to All NFTs.
    /// </summary>
    public NftItemGridSearchModel SearchModel { get; set; } = new NftItemGridSearchModel();
    /// <summary>
    /// Set true during initialisation so the first render shows placeholders rather than No Items
    /// Found; PullData clears it when a load ends, whether it succeeded or failed.
    /// </summary>
    public bool IsLoading { get; set; } = false;

    /// <summary>
    /// Keeps the listing of the last buy click; the checkout modal receives the same value directly
    /// from DoBuy.
    /// </summary>
    public string ListingGuid { get; set; }
    /// <summary>
    /// Captured by reference when the render tree draws the checkout component, which happens only
    /// while Model is not null; it is null until then, which is why DoBuy checks it.
    /// </summary>
    public PrivezoNftCheckout ModalCheckout { get; set; }

    // Filters
    public string NFTsCategorySelected = "";
    /// <summary>
    /// Values are parsed case-insensitively as NftItemCategory by ChangeCategory; the blank value
    /// takes the IsNullOrWhiteSpace branch there and clears the category filter.
    /// </summary>
    private List<DropdownListItem> ListNftCategories = new List<DropdownListItem>
    {
        new DropdownListItem { Text = "All NFTs", Value = "", Icon="icon-gallery-view" },
        new DropdownListItem { Text = "Images", Value = "Image", Icon="icon-image" },
        new DropdownListItem { Text = "Audio", Value = "Audio", Icon="icon-music" },
        new DropdownListItem { Text = "Videos", Value = "Video", Icon="icon-video-player" },
        new DropdownListItem { Text = "Document", Value = "Document", Icon="icon-document-2" }
    };

    /// <summary>
    /// Mirrors the chain dropdown's selection for its two-way binding only; the filter sent to the
    /// server lives in SearchModel.Chain.
    /// </summary>
    public string BlockchainSelected = "";
    /// <summary>
    /// ChangeBlockchainType parses each non-blank value as a Blockchain; a value that doesn't parse
    /// clears the chain and still searches, unlike the blank value, which searches only if a chain
    /// was set.
    /// </summary>
    private List<DropdownListItem> ListBlockchains = new List<DropdownListItem>
    {
        new DropdownListItem { Text = "All Blockchains", Value = "", Icon="" },
        new DropdownListItem { Text = "Stellar", Value = "Stellar", Icon="icon-stellar" },
        new DropdownListItem { Text = "Polygon", Value = "Polygon", Icon="icon-polygon" },
        new DropdownListItem { Text = "Ethereum", Value = "Ethereum", Icon="icon-eth" },
        new DropdownListItem { Text = "Choose My Own", Value = "BuyersChoice", Icon="icon-lata-minting" }
    };

    /// <summary>
    /// Starts at the value listed as Recently Listed, but SortBy itself starts null, so this
    /// initial choice is display only until ChangeSorting stores a value.
    /// </summary>
    public string SortBySelected = "CreatedDate desc";
    /// <summary>
    /// Each value is a field name and a direction, passed unchanged as the sort query parameter.
    /// </summary>
    private List<DropdownListItem> ListSortBy = new List<DropdownListItem>
    {
        new DropdownListItem { Text = "Recently Listed", Value = "CreatedDate desc", Icon="" },
        new DropdownListItem { Text = "Price: Low to High", Value = "FixedPrice asc", Icon="" },
        new DropdownListItem { Text = "Price: High to Low", Value = "FixedPrice desc", Icon="" },
        new DropdownListItem { Text = "Ending Soon", Value = "DurationEnd desc", Icon="" },
        new DropdownListItem { Text = "Oldest", Value = "CreatedDate asc", Icon="" }
    };

    /// <summary>
    /// Runs before the first render, so query-string filters are in SearchModel before
    /// OnAfterRenderAsync applies the parameters, and setting IsLoading first makes that render
    /// show placeholders.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Build search from query
        await DefineSearchFromQuery();

        IsLoading = true;

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Parameter setup and the first fetch happen only on the first render, so later parameter
    /// changes don't reach SearchModel here. Because the parameters are applied after the query
    /// string, a parameter wins over the matching query value.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // Resets the titles before the forced category may overwrite NftTypeTitle.
            DefineInitialDDL();

            // Manual forced category
            if (!string.IsNullOrWhiteSpace(CategoryForce))
            {
                NftTypeTitle = CategoryForce.Humanize();

                // Parsing ignores case; NFTsCategorySelected then takes the enum's own ToString
                // spelling rather than the parameter's casing, so the category dropdown compares
                // against the enum name.
                if (Enum.TryParse(CategoryForce, true, out NftItemCategory categoryEnum))
                {
                    SearchModel.Category = categoryEnum;
                    NFTsCategorySelected = categoryEnum.ToString();
                }
                else
                {
                    SearchModel.Category = null;
                    NftTypeTitle = "All NFTs";
                    NFTsCategorySelected = string.Empty;
                }
            }

            // Each fixed filter is copied only when it is given, so an empty parameter leaves any
            // value read from the query string in place.
            if (!string.IsNullOrWhiteSpace(SearchCollectionName))
            {
                SearchModel.CollectionName = SearchCollectionName;
            }

            if (!string.IsNullOrWhiteSpace(Username))
            {
                // Kept apart from SearchModel.Username, the typed filter, so the Users pill and
                // Clear All never remove it.
                SearchModel.UsernameExplicit = Username;
            }

            if (Chain.HasValue)
            {
                SearchModel.Chain = Chain;
            }

            if (ItemsType.HasValue)
            {
                SearchModel.UserItemsType = ItemsType;
            }

            // With IsDelayLoadData set, the grid stays on its placeholders until a later load.
            if (!IsDelayLoadData)
            {
                await PullData(true);
            }
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Resets only the three title strings; the Selected fields bound to the dropdowns keep their
    /// values.
    /// </summary>
    private void DefineInitialDDL()
    {
        NftTypeTitle = "All NFTs";
        NftSortBy = "Recently Listed";
        BlockchainTypeTitle = "All Blockchains";
    }

    /// <summary>
    /// Writes the filters into the address and then reloads from the first batch. With forceLoad
    /// false and replace false, each search adds a history entry without reloading the app, and the
    /// same filters can be read back by DefineSearchFromQuery. The path is kept and the whole query
    /// is replaced by the one the search model builds.
    /// </summary>
    public async Task DoSearch()
    {
        string search = SearchModel.ToQuerystring();

        // AbsolutePath on the resulting Uri leaves out the current query string, so old parameters
        // don't pile up next to the new ones.
        var uri = NavManager.ToAbsoluteUri(NavManager.Uri);

        NavManager.NavigateTo($"{uri.AbsolutePath}?{search}", forceLoad: false, replace: false);

        await PullData(true);
    }

    /// <summary>
    /// Each filter is looked up under the JSON property name of its SearchModel property and copied
    /// only when TryGetQueryString succeeds, so a missing or unparseable value keeps the model
    /// default. Nothing is awaited inside, so the method finishes synchronously.
    /// </summary>
    private async Task DefineSearchFromQuery()
    {
        #region Basic search querystring

        if (NavManager.TryGetQueryString<bool>(SearchModel.GetJsonProperty(nameof(SearchModel.IsExclusiveOnly)), out bool isExclusiveOnly))
        {
            SearchModel.IsExclusiveOnly = isExclusiveOnly;
        }

        // Chain and category are read as enums; a chain read here is overwritten after the first
        // render when the Chain parameter is set.
        if (NavManager.TryGetQueryString<Blockchain>(SearchModel.GetJsonProperty(nameof(SearchModel.Chain)), out Blockchain chain))
        {
            SearchModel.Chain = chain;
        }

        if (NavManager.TryGetQueryString<NftItemCategory>(SearchModel.GetJsonProperty(nameof(SearchModel.Category)), out NftItemCategory category))
        {
            SearchModel.Category = category;
        }

        if (NavManager.TryGetQueryString<string>(SearchModel.GetJsonProperty(nameof(SearchModel.Name)), out string name))
        {
            SearchModel.Name = name;
        }

        // A present tags key replaces the model's list as a whole.
        if (NavManager.TryGetQueryString<List<string>>(SearchModel.GetJsonProperty(nameof(SearchModel.Tags)), out List<string> tags))
        {
            SearchModel.Tags = tags;
        }

        if (NavManager.TryGetQueryString<string>(SearchModel.GetJsonProperty(nameof(SearchModel.Username)), out string username))
        {
            SearchModel.Username = username;
        }

        if (NavManager.TryGetQueryString<string>(SearchModel.GetJsonProperty(nameof(SearchModel.CollectionName)), out string collectionName))
        {
            SearchModel.CollectionName = collectionName;
        }

        if (NavManager.TryGetQueryString<bool>(SearchModel.GetJsonProperty(nameof(SearchModel.IsBuyNow)), out bool isBuyNow))
        {
            SearchModel.IsBuyNow = isBuyNow;
        }

        if (NavManager.TryGetQueryString<bool>(SearchModel.GetJsonProperty(nameof(SearchModel.IsExclusiveOnly)), out bool isExclusiveOnlyAgain))
        {
            SearchModel.IsExclusiveOnly = isExclusiveOnlyAgain;
        }

        if (NavManager.TryGetQueryString<bool>(SearchModel.GetJsonProperty(nameof(SearchModel.IsUnlockableContent)), out bool isUnlockableContent))
        {
            SearchModel.IsUnlockableContent = isUnlockableContent;
        }

        if (NavManager.TryGetQueryString<bool>(SearchModel.GetJsonProperty(nameof(SearchModel.IsVerifiedUsersOnly)), out bool isVerifiedUsersOnly))
        {
            SearchModel.IsVerifiedUsersOnly = isVerifiedUsersOnly;
        }

        if (NavManager.TryGetQueryString<bool>(SearchModel.GetJsonProperty(nameof(SearchModel.IsOpenForOffers)), out bool isOpenForOffers))
        {
            SearchModel.IsOpenForOffers = isOpenForOffers;
        }

        // The bounds are read as nullable decimals, each on its own, so the model can end up with
        // one bound set and the other null; the price pill then shows the missing side as 0.
        if (NavManager.TryGetQueryString<decimal?>(SearchModel.GetJsonProperty(nameof(SearchModel.PriceRangeMax)), out decimal? PriceRangeMax))
        {
            SearchModel.PriceRangeMax = PriceRangeMax;
        }

        if (NavManager.TryGetQueryString<decimal?>(SearchModel.GetJsonProperty(nameof(SearchModel.PriceRangeMin)), out decimal? PriceRangeMin))
        {
            SearchModel.PriceRangeMin = PriceRangeMin;
        }

        #endregion
    }

    /// <summary>
    /// Unlike DoSearch, sorting reloads without writing the address, so SortBy is not part of the
    /// query that DefineSearchFromQuery reads back.
    /// </summary>
    public async Task DoSort()
    {
        await PullData(true);
    }

    /// <summary>
    /// Bound to the refresh button; drops the loaded items and fetches again from the first batch
    /// with the current filters and sort.
    /// </summary>
    public async Task RefreshData()
    {
        await PullData(true);
    }

    /// <summary>
    /// With isResetGrid the grid is emptied and placeholders shown before the request; without it,
    /// as from LoadMore, results are appended. The count parameter carries how many items are
    /// loaded: a reset sends count=0, and after a first batch of 20 out of 75 the next call sends
    /// count=20 and appends what comes back.
    /// </summary>
    private async Task PullData(bool isResetGrid = false)
    {
        try
        {
            if (isResetGrid)
            {
                IsLoading = true;
                // Rendering here lets the placeholders appear while the request is still running.
                StateHasChanged();

                // A new instance rather than a cleared one, so a request started before this reset
                // sees that Model changed and drops its result.
                Model = new GridResultModel<NftItemGridModel>()
                {
                    Items = new List<NftItemGridModel>(),
                    Total = 0
                };
            }

            // Load
            string url = $"api/NftItems?sort={SortBy}";
            // A Total of 0 forces offset 0; this covers a fresh reset and also a model whose last
            // search found nothing.
            if (Model.Total == 0)
            {
                // Force total
                url += "&count=0";
            }
            else if ((Model.Items != null))
            {
                // The loaded item count is the offset, e.g. 40 items loaded gives count=40.
                url = $"{url}&count={Model.Items.Count}";
            }

            // Captures the Model this request belongs to, for the comparison after the await.
            var grid = Model;
            var request = await ApiDataClient.Post<NftItemGridSearchModel,
                GridResultModel<NftItemGridModel>>(url, SearchModel, user: false);
            // A newer search reset the grid while this request ran; that search's own request
            // fills it.
            if (grid != Model)
            {
                return;
            }

            // A null response or null Items adds nothing, but the flags below still end the
            // loading state.
            if (request != null && request.Items != null)
            {
                // Total is taken only from the first response after a reset, so later batches
                // change neither the shown count nor the Load More condition.
                if (Model.Total == 0)
                {
                    Model.Total = request.Total;
                }

                // Batches are appended in arrival order with no de-duplication.
                Model.Items.AddRange(request.Items);
            }

            IsLoading = false;
            StateHasChanged();
        }
        catch (Exception e)
        {
            // Any failure leaves an empty grid with Total 0, so the next load starts from the
            // first page again, and renders the "No Items Found" block.
            Model = new GridResultModel<NftItemGridModel>()
            {
                Items = new List<NftItemGridModel>(),
                Total = 0
            };
            IsLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Async only to fit the event callback; it changes CSS fields, and the re-render after the
    /// callback applies them.
    /// </summary>
    private async Task SetGridLarge()
    {
        CssGridSize = string.Empty;
        CssGridSizeBtnSm = string.Empty;
        CssGridSizeBtnLg = "active";
    }

    /// <summary>
    /// Small tiles: the tile row gets tile-small and the active marker moves to the small button.
    /// </summary>
    private async Task SetGridSmall()
    {
        CssGridSize = "tile-small";
        CssGridSizeBtnLg = string.Empty;
        CssGridSizeBtnSm = "active";
    }

    /// <summary>
    /// Searches only when the category really changes, so picking the same item again doesn't
    /// reload. Blank clears the category and searches only if one was set; a value that doesn't
    /// parse clears the category without a search, so the grid keeps the previous results until the
    /// next search.
    /// </summary>
    private async Task ChangeCategory(string valueSelected)
    {
        if (string.IsNullOrWhiteSpace(valueSelected))
        {
            if (SearchModel.Category != null)
            {
                SearchModel.Category = null;
                await DoSearch();
            }
        }
        else
        {
            if (Enum.TryParse(valueSelected, true, out NftItemCategory categoryEnum))
            {
                if (SearchModel.Category != categoryEnum)
                {
                    SearchModel.Category = categoryEnum;
                    await DoSearch();
                }
            }
            else
            {
                SearchModel.Category = null;
            }
        }
    }

    /// <summary>
    /// Stores the new sort and reloads through DoSort; the same value again does nothing. Blank or
    /// whitespace is stored as an empty string.
    /// </summary>
    private async Task ChangeSorting(string valueSelected)
    {
        if (SortBy != valueSelected)
        {
            if (!string.IsNullOrWhiteSpace(valueSelected))
            {
                SortBy = valueSelected;
            }
            else
            {
                SortBy = string.Empty;
            }

            await DoSort();
        }
    }

    /// <summary>
    /// Blank clears the chain and searches only if one was set; a parsed chain searches only when
    /// it differs from the current one; a value that doesn't parse clears the chain and always
    /// searches. With no chain, the sidebar shows a hint in place of the price inputs.
    /// </summary>
    private async Task ChangeBlockchainType(string valueSelected)
    {
        if (string.IsNullOrWhiteSpace(valueSelected))
        {
            if (SearchModel.Chain != null)
            {
                SearchModel.Chain = null;
                await DoSearch();
            }
        }
        else
        {
            if (Enum.TryParse(valueSelected, true, out Blockchain chain))
            {
                if (SearchModel.Chain != chain)
                {
                    SearchModel.Chain = chain;
                    await DoSearch();
                }
            }
            else
            {
                SearchModel.Chain = null;

                await DoSearch();
            }
        }
    }

    /// <summary>
    /// Bound to both the mobile and the desktop toggle buttons; opens or closes the filter sidebar
    /// through InteropProc from the base class.
    /// </summary>
    private async Task ToggleFilter()
    {
        await InteropProc.ToggleSidebarFilter();
    }

    /// <summary>
    /// Receives the value the curation radios bind in BuildRenderTree; the equality check turns a
    /// repeated event into a no-op.
    /// </summary>
    private async Task DoCurationChange(bool isChecked)
    {
        if (SearchModel.IsExclusiveOnly != isChecked)
        {
            SearchModel.IsExclusiveOnly = isChecked;
            await DoSearch();
        }
    }

    /// <summary>
    /// The change value is cast to bool, so only a boolean value from a checkbox is expected; a
    /// null value is ignored, and a search runs only when the flag really changes.
    /// </summary>
    private async Task DoIsBuyNowChange(ChangeEventArgs arg)
    {
        if (arg.Value != null)
        {
            var isChecked = (bool)arg.Value;
            if (SearchModel.IsBuyNow != isChecked)
            {
                SearchModel.IsBuyNow = isChecked;
                await DoSearch();
            }
        }
    }

    /// <summary>
    /// Same pattern as DoIsBuyNowChange for the open-for-offers flag, whose pill SearchClear can
    /// remove.
    /// </summary>
    private async Task DoIsOpenOffersChange(ChangeEventArgs arg)
    {
        if (arg.Value != null)
        {
            var isChecked = (bool)arg.Value;
            if (SearchModel.IsOpenForOffers != isChecked)
            {
                SearchModel.IsOpenForOffers = isChecked;
                await DoSearch();
            }
        }
    }

    /// <summary>
    /// The input binders have already written both bounds into SearchModel, so this only checks
    /// them and searches. With min 5 and max 2, min becomes 0, the message shows and no search
    /// runs, so the inputs read 0 to 2 until Apply is pressed again. A single bound, or equal
    /// bounds, goes straight to DoSearch.
    /// </summary>
    private async Task ApplyPriceRange()
    {
        PriceRangeMessage = string.Empty;

        if (SearchModel.PriceRangeMin.HasValue)
        {
            if (SearchModel.PriceRangeMax.HasValue)
            {
                if (SearchModel.PriceRangeMax.Value < SearchModel.PriceRangeMin.Value)
                {
                    SearchModel.PriceRangeMin = 0;
                    PriceRangeMessage = "Max must be greater than Min";

                    return;
                }
            }
        }

        await DoSearch();
    }

    private async Task ApplyCollections()
    {
    }

    /// <summary>
    /// Stores the tags without searching; the search runs when Apply calls DoSearch.
    /// </summary>
    private async Task OnSelectTags(List<string> tags)
    {
        SearchModel.Tags = tags;
    }

    /// <summary>
    /// Calls PullData without a reset, so items are appended and IsLoading stays false; the first
    /// render here swaps the Load More button for placeholders. IsLoadingMore is cleared after
    /// PullData has rendered, and the re-render after the event callback brings the button back
    /// when more items remain.
    /// </summary>
    private async Task LoadMore()
    {
        IsLoadingMore = true;
        StateHasChanged();

        await PullData();

        IsLoadingMore = false;
    }

    /// <summary>
    /// Used by the Back to All NFTs button in an empty Explore grid; unlike the Reset pill it
    /// reloads without DoSearch, so the address keeps its old query.
    /// </summary>
    private async Task ClearSearch()
    {
        SearchModel = NewSearchModel();
        DefineInitialDDL();
        await PullData(true);
    }

    /// <summary>
    /// Hands the tab switch to the parent; with no delegate bound the click does nothing.
    /// </summary>
    private async Task DoSwitchToNfts()
    {
        if (SetUserCreatedNfts.HasDelegate)
        {
            await SetUserCreatedNfts.InvokeAsync();
        }
    }

    /// <summary>
    /// Same as DoSwitchToNfts for the collections tab.
    /// </summary>
    private async Task DoSwitchToCollections()
    {
        if (SetUserCreatedCollections.HasDelegate)
        {
            await SetUserCreatedCollections.InvokeAsync();
        }
    }

    /// <summary>
    /// Invoked by each card's buy click; passes the listing and the buyer's-choice flag to the
    /// checkout modal, which is set once the render tree has captured it.
    /// </summary>
    private async Task DoBuy(DoBuyModel arg)
    {
        ListingGuid = arg.ListingGuid;

        if (ModalCheckout != null)
        {
            await ModalCheckout.Trigger(arg.ListingGuid, arg.IsBuyersChoice);
        }
    }

    /// <summary>
    /// A search with none of the user's filters, only the grid's own ones from the parameters:
    /// the explicit username, the items type, a forced category and the chain.
    /// </summary>
    private NftItemGridSearchModel NewSearchModel() => new NftItemGridSearchModel
    {
        UsernameExplicit = SearchModel.UsernameExplicit,
        UserItemsType = SearchModel.UserItemsType,
        Category = Enum.TryParse(CategoryForce, true, out NftItemCategory category) ? category : null,
        Chain = Chain
    };

    /// <summary>
    /// Each case clears one filter. Every case, including default, then runs DoSearch, so the
    /// address is rewritten even when nothing changed. Reset swaps in a new model that keeps only
    /// the grid's own filters.
    /// </summary>
    private async Task SearchClear(SearchNftItemFilter searchNftItemFilter)
    {
        switch (searchNftItemFilter)
        {
            case SearchNftItemFilter.Curation:
                SearchModel.IsExclusiveOnly = false;
                break;
            case SearchNftItemFilter.BuyNow:
                SearchModel.IsBuyNow = false;
                break;
            case SearchNftItemFilter.OpenForOffers:
                SearchModel.IsOpenForOffers = false;
                break;
            case SearchNftItemFilter.PriceRange:
                SearchModel.PriceRangeMax = SearchModel.PriceRangeMin = null;
                break;
            case SearchNftItemFilter.Collections:
                // Collections and Users are cleared to an empty string rather than null; their
                // pills check IsNullOrWhiteSpace, so either value hides them.
                SearchModel.CollectionName = string.Empty;
                break;
            case SearchNftItemFilter.Users:
                SearchModel.Username = string.Empty;
                break;
            case SearchNftItemFilter.Tags:
                SearchModel.Tags = new List<string>();
                break;
            case SearchNftItemFilter.Reset:
                SearchModel = NewSearchModel();
                break;

            default:
                break;
        }

        await DoSearch();
    }

    /// <summary>
    /// Hand-written render tree in three parts: the mobile filter toggle with the sidebar, the
    /// filter bar, and the results. Sequence numbers are tied to source positions and must stay
    /// unique and unchanged, because the renderer's diffing matches frames by them; a new element
    /// needs new numbers, never ones computed at runtime.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "offcanvas-toggler-button--mobile");
        builder.OpenComponent<PrivezoButton>(2);
        builder.AddAttribute(3, "CssClass", "toggler-button-mobile offcanvas-toggler-mobile--filter");
        builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create(this, ToggleFilter));
        builder.AddAttribute(5, "ChildContent", new RenderFragment(content =>
        {
            content.AddMarkupContent(6, "<i class=\"icon icon-options\"></i>Filter\n    ");
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(7, "\n\n\n\n\n");

        // Sidebar filters
        builder.OpenElement(8, "aside");
        builder.AddAttribute(9, "class", "sidebar sidebar-offcanvas--filter");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "sidebar-offcanvas");
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "offcanvas-header");
        builder.OpenComponent<PrivezoButton>(14);
        builder.AddAttribute(15, "CssClass", "offcanvas-header-title");
        builder.AddAttribute(16, "ChildContent", new RenderFragment(content =>
        {
            content.AddMarkupContent(17, "<div class=\"header-title--desktop\"><i class=\"icon icon-options\"></i>Filter</div>\n                ");
            content.AddMarkupContent(18, "<button class=\"pills-clear--mobile\">Clear All</button>");
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(19, "\n            ");
        builder.OpenComponent<PrivezoButton>(20);
        builder.AddAttribute(21, "CssClass", "toggler-button-desktop toggler-button-desktop--filter");
        builder.AddAttribute(22, "OnClick", EventCallback.Factory.Create(this, ToggleFilter));
        builder.AddAttribute(23, "ChildContent", new RenderFragment(content =>
        {
            content.AddMarkupContent(24, "<i class=\"offcanvas-toggler-icon-desktop icon icon-arrow-left\"></i>\n                ");
            content.AddMarkupContent(25, "<div class=\"offcanvas-toggler-mobile--done\">Done</div>");
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(26, "\n        \n        ");
        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "offcanvas-body");
        // The form receives SearchModel as its model, and each filter block inside its Controls
        // fragment appears only for the ItemsType values in its pattern.
        builder.OpenComponent<PrivezoForm>(29);
        builder.AddAttribute(30, "Model", SearchModel);
        builder.AddAttribute(31, "class", "form needs-validation");
        builder.AddAttribute(32, "Controls", new RenderFragment(form =>
        {
            // Curation is shown for Explore, Category and Search.
            if (ItemsType is PrivezoNftItemsType.Explore or PrivezoNftItemsType.Category or PrivezoNftItemsType.Search)
            {
                form.OpenComponent<PrivezoFilter>(33);
                form.AddAttribute(34, "Title", "Curation");
                form.AddAttribute(35, "Class", "item-curation");
                form.AddAttribute(36, "Controls", new RenderFragment(filter =>
                {
                    filter.OpenElement(37, "label");
                    filter.AddAttribute(38, "class", "form-radio-label");
                    // A radio raises change only when it becomes checked, so the handler of the
                    // radio that is already checked never runs. Each branch therefore binds the
                    // opposite of the current IsExclusiveOnly. With false, "All NFTs" is checked
                    // and clicking "Privezo Featured" passes true. With true, clicking "All NFTs"
                    // passes false.
                    if (!SearchModel.IsExclusiveOnly)
                    {
                        filter.OpenElement(39, "input");
                        filter.AddAttribute(40, "name", "curation");
                        filter.AddAttribute(41, "class", "form-radio-field");
                        filter.AddAttribute(42, "type", "radio");
                        // AddAttribute with only a name renders a bare checked attribute, i.e. one
                        // with the value true.
                        filter.AddAttribute(43, "checked");
                        filter.AddAttribute(44, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => DoCurationChange(true)));
                        filter.CloseElement();
                    }
                    else
                    {
                        filter.OpenElement(45, "input");
                        filter.AddAttribute(46, "name", "curation");
                        filter.AddAttribute(47, "class", "form-radio-field");
                        filter.AddAttribute(48, "type", "radio");
                        filter.AddAttribute(49, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => DoCurationChange(false)));
                        filter.CloseElement();
                    }
                    filter.AddMarkupContent(50, "<i class=\"form-radio-button\"></i>\n                                    ");
                    filter.AddMarkupContent(51, "<span class=\"text\">All NFTs</span>");
                    filter.CloseElement();
                    filter.AddMarkupContent(52, "\n                                ");
                    filter.OpenElement(53, "label");
                    filter.AddAttribute(54, "class", "form-radio-label");
                    if (SearchModel.IsExclusiveOnly)
                    {
                        filter.OpenElement(55, "input");
                        filter.AddAttribute(56, "name", "curation");
                        filter.AddAttribute(57, "class", "form-radio-field");
                        filter.AddAttribute(58, "type", "radio");
                        filter.AddAttribute(59, "checked");
                        filter.AddAttribute(60, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => DoCurationChange(false)));
                        filter.CloseElement();
                    }
                    else
                    {
                        filter.OpenElement(61, "input");
                        filter.AddAttribute(62, "name", "curation");
                        filter.AddAttribute(63, "class", "form-radio-field");
                        filter.AddAttribute(64, "type", "radio");
                        filter.AddAttribute(65, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => DoCurationChange(true)));
                        filter.CloseElement();
                    }
                    filter.AddMarkupContent(66, "<i class=\"form-radio-button\"></i>\n                                    ");
                    filter.AddMarkupContent(67, "<span class=\"text\">\n                                        Privezo Featured <i class=\"icon icon-privezo-featured\"></i></span>");
                    filter.CloseElement();
                }));
                form.CloseComponent();
            }

            // The Buy Now checkbox is shown for Explore, Collection, UserOwned and Search, and its
            // change handler searches at once with no Apply button.
            if (ItemsType is PrivezoNftItemsType.Explore or PrivezoNftItemsType.Collection or PrivezoNftItemsType.UserOwned or PrivezoNftItemsType.Search)
            {
                form.OpenComponent<PrivezoFilter>(68);
                form.AddAttribute(69, "Title", "Status");
                form.AddAttribute(70, "Class", "item-status");
                form.AddAttribute(71, "Controls", new RenderFragment(filter =>
                {
                    filter.OpenElement(72, "label");
                    filter.AddAttribute(73, "class", "form-checkbox-label");
                    filter.OpenElement(74, "input");
                    filter.AddAttribute(75, "name", "status");
                    filter.AddAttribute(76, "class", "form-checkbox-field");
                    filter.AddAttribute(77, "type", "checkbox");
                    filter.AddAttribute(78, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, DoIsBuyNowChange));
                    // A boolean checked attribute is rendered only when true, so the box follows
                    // the model, e.g. after the Buy Now pill clears the flag.
                    filter.AddAttribute(79, "checked", SearchModel.IsBuyNow);
                    filter.CloseElement();
                    filter.AddMarkupContent(80, "\n                                    <i class=\"form-checkbox-button\"></i>\n                                    ");
                    filter.AddMarkupContent(81, "<span class=\"text\">Buy Now</span>");
                    filter.CloseElement();
                }));
                form.CloseComponent();
            }

            // Price bounds are typed here and checked by ApplyPriceRange before any search.
            if (ItemsType is PrivezoNftItemsType.Explore or PrivezoNftItemsType.Collection or PrivezoNftItemsType.UserCreated
                or PrivezoNftItemsType.UserOwned or PrivezoNftItemsType.Category or PrivezoNftItemsType.Search)
            {
                form.OpenComponent<PrivezoFilter>(82);
                form.AddAttribute(83, "Title", "Price Range");
                form.AddAttribute(84, "Class", "price-range");
                form.AddAttribute(85, "Controls", new RenderFragment(filter =>
                {
                    // Without a chain only a hint is rendered, so no bounds can be typed; bounds
                    // already in the model, e.g. from the query string, stay there and keep their
                    // pill.
                    if (!SearchModel.Chain.HasValue)
                    {
                        filter.AddMarkupContent(86, "<p>Choose a chain to filter by price</p>");
                        return;
                    }

                    filter.OpenElement(87, "div");
                    filter.AddAttribute(88, "class", "form-input");
                    filter.OpenElement(89, "input");
                    filter.AddAttribute(90, "class", "form-control");
                    filter.AddAttribute(91, "type", "number");
                    filter.AddAttribute(92, "placeholder", "Min");
                    filter.AddAttribute(93, "aria-label", "number");
                    // Formatted and parsed with the invariant culture, so the decimal separator is
                    // a dot whatever the browser culture; e.g. 1.5 binds as one and a half.
                    filter.AddAttribute(94, "value", BindConverter.FormatValue(SearchModel.PriceRangeMin, CultureInfo.InvariantCulture));
                    // The binder writes into SearchModel on change only; the search waits for
                    // Apply, which checks the pair first.
                    filter.AddAttribute(95, "onchange", EventCallback.Factory.CreateBinder(this, value => SearchModel.PriceRangeMin = value, SearchModel.PriceRangeMin, CultureInfo.InvariantCulture));
                    // Marks value as the attribute this binding updates, so the renderer treats
                    // the input's current value as changed by the user and not as a stale
                    // attribute.
                    filter.SetUpdatesAttributeName("value");
                    filter.CloseElement();
                    filter.AddMarkupContent(96, "\n                                        ");
                    filter.AddMarkupContent(97, "<span class=\"middle\">to</span>\n                                        ");
                    filter.OpenElement(98, "input");
                    filter.AddAttribute(99, "class", "form-control");
                    filter.AddAttribute(100, "type", "number");
                    filter.AddAttribute(101, "placeholder", "Max");
                    filter.AddAttribute(102, "aria-label", "number");
                    filter.AddAttribute(103, "value", BindConverter.FormatValue(SearchModel.PriceRangeMax, CultureInfo.InvariantCulture));
                    filter.AddAttribute(104, "onchange", EventCallback.Factory.CreateBinder(this, value => SearchModel.PriceRangeMax = value, SearchModel.PriceRangeMax, CultureInfo.InvariantCulture));
                    filter.SetUpdatesAttributeName("value");
                    filter.CloseElement();
                    filter.CloseElement();
                    filter.AddMarkupContent(105, "\n                                    ");
                    filter.OpenElement(106, "div");
                    // Shows the message set by ApplyPriceRange, empty otherwise.
                    filter.AddContent(107, PriceRangeMessage);
                    filter.CloseElement();
                    filter.AddMarkupContent(108, "\n                                    ");
                    filter.OpenElement(109, "button");
                    filter.AddAttribute(110, "type", "button");
                    filter.AddAttribute(111, "class", "btn btn--outline-dark");
                    filter.AddAttribute(112, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ApplyPriceRange));
                    filter.AddContent(113, "Apply");
                    filter.CloseElement();
                }));
                form.CloseComponent();
            }

            // Collection name search for Explore, UserCreated, UserOwned, Category and Search; the
            // binder updates the model on change, and Apply runs DoSearch.
            if (ItemsType is PrivezoNftItemsType.Explore or PrivezoNftItemsType.UserCreated or PrivezoNftItemsType.UserOwned
                or PrivezoNftItemsType.Category or PrivezoNftItemsType.Search)
            {
                form.OpenComponent<PrivezoFilter>(114);
                form.AddAttribute(115, "Title", "Collections");
                form.AddAttribute(116, "Class", "sidebar-collections");
                form.AddAttribute(117, "Controls", new RenderFragment(filter =>
                {
                    filter.OpenElement(118, "div");
                    filter.AddAttribute(119, "class", "form-input form-input-search");
                    filter.AddMarkupContent(120, "<i class=\"icon icon-zoom\"></i>\n                                    ");
                    filter.OpenElement(121, "input");
                    filter.AddAttribute(122, "class", "form-control");
                    filter.AddAttribute(123, "type", "search");
                    filter.AddAttribute(124, "placeholder", "Search Collections");
                    filter.AddAttribute(125, "value", BindConverter.FormatValue(SearchModel.CollectionName));
                    filter.AddAttribute(126, "onchange", EventCallback.Factory.CreateBinder(this, value => SearchModel.CollectionName = value, SearchModel.CollectionName));
                    filter.SetUpdatesAttributeName("value");
                    filter.CloseElement();
                    filter.CloseElement();
                    filter.AddMarkupContent(127, "\n                                ");
                    filter.OpenElement(128, "button");
                    filter.AddAttribute(129, "type", "button");
                    filter.AddAttribute(130, "class", "btn btn--outline-dark");
                    filter.AddAttribute(131, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DoSearch));
                    filter.AddContent(132, "Apply");
                    filter.CloseElement();
                }));
                form.CloseComponent();
            }

            // Typed user filter for Explore, Category and Search; it fills SearchModel.Username,
            // which the Users pill clears, not UsernameExplicit.
            if (ItemsType is PrivezoNftItemsType.Explore or PrivezoNftItemsType.Category or PrivezoNftItemsType.Search)
            {
                form.OpenComponent<PrivezoFilter>(133);
                form.AddAttribute(134, "Title", "Users");
                form.AddAttribute(135, "Class", "sidebar-creators");
                form.AddAttribute(136, "Controls", new RenderFragment(filter =>
                {
                    filter.OpenElement(137, "div");
                    filter.AddAttribute(138, "class", "form-input form-input-search");
                    filter.AddMarkupContent(139, "<i class=\"icon icon-zoom\"></i>\n                                    ");
                    filter.OpenElement(140, "input");
                    filter.AddAttribute(141, "class", "form-control");
                    filter.AddAttribute(142, "type", "search");
                    filter.AddAttribute(143, "placeholder", "Search Users");
                    filter.AddAttribute(144, "value", BindConverter.FormatValue(SearchModel.Username));
                    filter.AddAttribute(145, "onchange", EventCallback.Factory.CreateBinder(this, value => SearchModel.Username = value, SearchModel.Username));
                    filter.SetUpdatesAttributeName("value");
                    filter.CloseElement();
                    filter.CloseElement();
                    filter.AddMarkupContent(146, "\n                                ");
                    filter.OpenElement(147, "button");
                    filter.AddAttribute(148, "type", "button");
                    filter.AddAttribute(149, "class", "btn btn--outline-dark");
                    filter.AddAttribute(150, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DoSearch));
                    filter.AddContent(151, "Apply");
                    filter.CloseElement();
                }));
                form.CloseComponent();
            }

            // The tag component reports its list through TagsChanged, which is stored without
            // searching; Apply runs DoSearch, which also writes the tags into the address.
            if (ItemsType is PrivezoNftItemsType.Explore or PrivezoNftItemsType.UserCreated or PrivezoNftItemsType.UserOwned
                or PrivezoNftItemsType.Category or PrivezoNftItemsType.Search)
            {
                form.OpenComponent<PrivezoFilter>(152);
                form.AddAttribute(153, "Title", "Tags");
                form.AddAttribute(154, "Class", "sidebar-tags");
                form.AddAttribute(155, "Controls", new RenderFragment(filter =>
                {
                    filter.OpenComponent<PrivezoTagify>(156);
                    filter.AddAttribute(157, "CssClass", "form-input form-input-search");
                    filter.AddAttribute(158, "Placeholder", "Enter tag then comma...");
                    filter.AddAttribute(159, "Tags", SearchModel.Tags);
                    filter.AddAttribute(160, "TagsChanged", EventCallback.Factory.Create<List<string>>(this, (List<string> value) => { SearchModel.Tags = value; }));
                    filter.CloseComponent();
                    filter.AddMarkupContent(161, "\n                                ");
                    filter.OpenElement(162, "button");
                    filter.AddAttribute(163, "type", "button");
                    filter.AddAttribute(164, "class", "btn btn--outline-dark");
                    filter.AddAttribute(165, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DoSearch));
                    filter.AddContent(166, "Apply");
                    filter.CloseElement();
                }));
                form.CloseComponent();
            }
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(167, "\n\n\n\n");

        // Filter bar
        builder.OpenElement(168, "section");
        builder.AddAttribute(169, "class", "sidebar-container-body");
        builder.OpenElement(170, "div");
        builder.AddAttribute(171, "class", "filter-bar body-top space");
        builder.OpenElement(172, "div");
        builder.AddAttribute(173, "class", "container-fluid");
        builder.OpenElement(174, "div");
        builder.AddAttribute(175, "class", "row");
        builder.OpenElement(176, "div");
        builder.AddAttribute(177, "class", "col-12");
        builder.OpenElement(178, "div");
        builder.AddAttribute(179, "class", "filter-wrapper");
        builder.OpenElement(180, "div");
        builder.AddAttribute(181, "class", "filter-bar-item--left");
        builder.OpenElement(182, "div");
        builder.AddAttribute(183, "class", "filter-tab btn-group");
        // Explore shows link tabs that navigate to other pages, while UserCreated shows buttons
        // that ask the parent to switch.
        if (ItemsType == PrivezoNftItemsType.Explore)
        {
            builder.OpenComponent<PrivezoButtonLink>(184);
            builder.AddAttribute(185, "Href", "/explore");
            builder.AddAttribute(186, "Text", "NFTs");
            builder.AddAttribute(187, "Theme", Theme.GrayOutline);
            builder.AddAttribute(188, "IsActive", true);
            builder.AddAttribute(189, "Size", ButtonSize.ExtraSmall);
            builder.CloseComponent();
            builder.AddMarkupContent(190, "\n                                ");
            builder.OpenComponent<PrivezoButtonLink>(191);
            builder.AddAttribute(192, "Href", "/explore/collections");
            builder.AddAttribute(193, "Text", "Collections");
            builder.AddAttribute(194, "Theme", Theme.GrayOutline);
            builder.AddAttribute(195, "Size", ButtonSize.ExtraSmall);
            builder.CloseComponent();
            builder.AddMarkupContent(196, "\n                                ");
            builder.OpenComponent<PrivezoButtonLink>(197);
            builder.AddAttribute(198, "Href", "/explore/users");
            builder.AddAttribute(199, "Text", "Users");
            builder.AddAttribute(200, "Theme", Theme.GrayOutline);
            builder.AddAttribute(201, "Size", ButtonSize.ExtraSmall);
            builder.CloseComponent();
        }
        if (ItemsType == PrivezoNftItemsType.UserCreated)
        {
            builder.OpenComponent<PrivezoButton>(202);
            builder.AddAttribute(203, "Text", "NFTs");
            builder.AddAttribute(204, "Theme", Theme.GrayOutline);
            builder.AddAttribute(205, "IsActive", true);
            builder.AddAttribute(206, "Size", ButtonSize.Small);
            builder.AddAttribute(207, "OnClick", EventCallback.Factory.Create(this, DoSwitchToNfts));
            builder.CloseComponent();
            builder.AddMarkupContent(208, "\n                                ");
            builder.OpenComponent<PrivezoButton>(209);
            builder.AddAttribute(210, "Text", "Collections");
            builder.AddAttribute(211, "Theme", Theme.GrayOutline);
            builder.AddAttribute(212, "Size", ButtonSize.Small);
            builder.AddAttribute(213, "OnClick", EventCallback.Factory.Create(this, DoSwitchToCollections));
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(214, "\n                    \n                    ");
        builder.OpenElement(215, "div");
        builder.AddAttribute(216, "class", "filter-bar-item--right");
        builder.OpenElement(217, "div");
        builder.AddAttribute(218, "class", "filter-sorting");
        // The category and chain dropdowns share one list of types; the sort dropdown below is
        // also shown for Collection.
        if (ItemsType is PrivezoNftItemsType.Explore or PrivezoNftItemsType.UserCreated or PrivezoNftItemsType.UserOwned
            or PrivezoNftItemsType.Category or PrivezoNftItemsType.Search)
        {
            builder.OpenElement(219, "div");
            builder.AddAttribute(220, "class", "filter-sorting-item");
            builder.OpenComponent<PrivezoDropDownList>(221);
            builder.AddAttribute(222, "ListItems", ListNftCategories);
            // ValueChanged runs the filter logic while SelectedValueChanged only mirrors the
            // choice into NFTsCategorySelected, so the shown selection and the filter live in
            // separate fields.
            builder.AddAttribute(223, "ValueChanged", EventCallback.Factory.Create<string>(this, ChangeCategory));
            builder.AddAttribute(224, "SelectedValue", NFTsCategorySelected);
            builder.AddAttribute(225, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { NFTsCategorySelected = value; }));
            builder.CloseComponent();
            builder.CloseElement();
        }
        if (ItemsType is PrivezoNftItemsType.Explore or PrivezoNftItemsType.UserCreated or PrivezoNftItemsType.UserOwned
            or PrivezoNftItemsType.Category or PrivezoNftItemsType.Search)
        {
            builder.OpenElement(226, "div");
            builder.AddAttribute(227, "class", "filter-sorting-item");
            builder.OpenComponent<PrivezoDropDownList>(228);
            builder.AddAttribute(229, "ListItems", ListBlockchains);
            builder.AddAttribute(230, "ValueChanged", EventCallback.Factory.Create<string>(this, ChangeBlockchainType));
            builder.AddAttribute(231, "Width", "200px");
            builder.AddAttribute(232, "PopupWidth", "260px");
            builder.AddAttribute(233, "SelectedValue", BlockchainSelected);
            builder.AddAttribute(234, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { BlockchainSelected = value; }));
            builder.CloseComponent();
            builder.CloseElement();
        }
        if (ItemsType is PrivezoNftItemsType.Explore or PrivezoNftItemsType.Collection or PrivezoNftItemsType.UserCreated
            or PrivezoNftItemsType.UserOwned or PrivezoNftItemsType.Category or PrivezoNftItemsType.Search)
        {
            builder.OpenElement(235, "div");
            builder.AddAttribute(236, "class", "filter-sorting-item");
            builder.OpenComponent<PrivezoDropDownList>(237);
            builder.AddAttribute(238, "ListItems", ListSortBy);
            builder.AddAttribute(239, "ValueChanged", EventCallback.Factory.Create<string>(this, ChangeSorting));
            builder.AddAttribute(240, "Width", "220px");
            builder.AddAttribute(241, "PopupWidth", "270px");
            builder.AddAttribute(242, "SelectedValue", SortBySelected);
            builder.AddAttribute(243, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { SortBySelected = value; }));
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.OpenElement(244, "div");
        builder.AddAttribute(245, "class", "filter-sorting-item btn-group btn-capsule");
        builder.OpenElement(246, "button");
        builder.AddAttribute(247, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SetGridLarge));
        builder.AddAttribute(248, "class", "btn btn--icon btn--icon--no-text btn--xs grid-view--large " + CssGridSizeBtnLg);
        builder.AddAttribute(249, "type", "button");
        builder.AddMarkupContent(250, "<i class=\"icon icon-gallery-view\"></i>");
        builder.CloseElement();
        builder.AddMarkupContent(251, "\n                                ");
        builder.OpenElement(252, "button");
        builder.AddAttribute(253, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SetGridSmall));
        builder.AddAttribute(254, "type", "button");
        builder.AddAttribute(255, "class", "btn btn--icon btn--icon--no-text btn--xs grid-view--small " + CssGridSizeBtnSm);
        builder.AddMarkupContent(256, "<i class=\"icon icon-grid-view\"></i>");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(257, "\n                            ");
        builder.OpenElement(258, "div");
        builder.AddAttribute(259, "class", "filter-sorting-item");
        builder.OpenComponent<PrivezoRefreshButton>(260);
        builder.AddAttribute(261, "OnRefreshClick", EventCallback.Factory.Create(this, RefreshData));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(262, "\n\n");

        // Results
        builder.OpenElement(263, "div");
        builder.AddAttribute(264, "class", "container-fluid body-bottom space");
        builder.OpenElement(265, "div");
        builder.AddAttribute(266, "class", "row pill--search");
        builder.OpenElement(267, "div");
        builder.AddAttribute(268, "class", "col-12");
        builder.OpenElement(269, "div");
        builder.AddAttribute(270, "class", "total-result");
        // The count is hidden while a reset load runs; during Load More IsLoading stays false, so
        // the total stays visible. The n0 format adds group separators and no decimals, e.g. 12345
        // reads 12,345 in an en-US culture.
        if (Model != null && !IsLoading)
        {
            builder.OpenElement(271, "span");
            builder.AddContent(272, Model.Total.ToString("n0"));
            builder.AddContent(273, " results");
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        // The model's IsSearch decides whether the pill row appears; each pill below checks its
        // own field, and its close icon calls SearchClear for that filter.
        if (SearchModel != null && SearchModel.IsSearch)
        {
            builder.OpenElement(274, "div");
            builder.AddAttribute(275, "class", "col-12");
            builder.OpenElement(276, "div");
            builder.AddAttribute(277, "class", "pill--search-wrapper");
            if (SearchModel.IsExclusiveOnly)
            {
                builder.OpenElement(278, "button");
                builder.AddAttribute(279, "class", "btn--pill alert fade show");
                builder.AddMarkupContent(280, "<span class=\"btn-text\">Curation: Privezo Featured</span>\n                            <i class=\"icon featured-icon icon-privezo-featured\"></i>\n                            ");
                builder.OpenElement(281, "i");
                builder.AddAttribute(282, "class", "pill-close icon icon-close");
                // data-bs-dismiss lets Bootstrap remove the pill in the browser at once, while the
                // onclick clears the filter and searches.
                builder.AddAttribute(283, "data-bs-dismiss", "alert");
                builder.AddAttribute(284, "aria-label", "Close");
                builder.AddAttribute(285, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SearchClear(SearchNftItemFilter.Curation)));
                builder.CloseElement();
                builder.CloseElement();
            }
            if (SearchModel.IsBuyNow)
            {
                builder.OpenElement(286, "button");
                builder.AddAttribute(287, "class", "btn--pill alert fade show");
                builder.AddMarkupContent(288, "<span class=\"btn-text\">Status: Buy Now</span>\n                            ");
                builder.OpenElement(289, "i");
                builder.AddAttribute(290, "class", "pill-close icon icon-close");
                builder.AddAttribute(291, "data-bs-dismiss", "alert");
                builder.AddAttribute(292, "aria-label", "Close");
                builder.AddAttribute(293, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SearchClear(SearchNftItemFilter.BuyNow)));
                builder.CloseElement();
                builder.CloseElement();
            }
            if (SearchModel.IsOpenForOffers)
            {
                builder.OpenElement(294, "button");
                builder.AddAttribute(295, "class", "btn--pill alert fade show");
                builder.AddMarkupContent(296, "<span class=\"btn-text\">Status: Open for Offers</span>\n                            ");
                builder.OpenElement(297, "i");
                builder.AddAttribute(298, "class", "pill-close icon icon-close");
                builder.AddAttribute(299, "data-bs-dismiss", "alert");
                builder.AddAttribute(300, "aria-label", "Close");
                builder.AddAttribute(301, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SearchClear(SearchNftItemFilter.OpenForOffers)));
                builder.CloseElement();
                builder.CloseElement();
            }
            if (SearchModel.PriceRangeMin.HasValue || SearchModel.PriceRangeMax.HasValue)
            {
                builder.OpenElement(302, "button");
                builder.AddAttribute(303, "class", "btn--pill alert fade show");
                builder.OpenElement(304, "span");
                builder.AddAttribute(305, "class", "btn-text");
                builder.AddContent(306, "Price: ");
                // A missing bound is shown as 0; e.g. only a max of 10 reads Price: 0 -10.
                builder.AddContent(307, SearchModel.PriceRangeMin.GetValueOrDefault());
                builder.AddContent(308, " -");
                builder.AddContent(309, SearchModel.PriceRangeMax.GetValueOrDefault());
                builder.CloseElement();
                builder.AddMarkupContent(310, "\n                            ");
                builder.OpenElement(311, "i");
                builder.AddAttribute(312, "class", "pill-close icon icon-close");
                builder.AddAttribute(313, "data-bs-dismiss", "alert");
                builder.AddAttribute(314, "aria-label", "Close");
                builder.AddAttribute(315, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SearchClear(SearchNftItemFilter.PriceRange)));
                builder.CloseElement();
                builder.CloseElement();
            }
            if (!string.IsNullOrWhiteSpace(SearchModel.CollectionName))
            {
                builder.OpenElement(316, "button");
                builder.AddAttribute(317, "class", "btn--pill alert fade show");
                builder.OpenElement(318, "span");
                builder.AddAttribute(319, "class", "btn-text");
                builder.AddContent(320, "Collection: ");
                builder.AddContent(321, SearchModel.CollectionName);
                builder.CloseElement();
                builder.AddMarkupContent(322, "\n                            ");
                builder.OpenElement(323, "i");
                builder.AddAttribute(324, "class", "pill-close icon icon-close");
                builder.AddAttribute(325, "data-bs-dismiss", "alert");
                builder.AddAttribute(326, "aria-label", "Close");
                builder.AddAttribute(327, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SearchClear(SearchNftItemFilter.Collections)));
                builder.CloseElement();
                builder.CloseElement();
            }
            if (!string.IsNullOrWhiteSpace(SearchModel.Username))
            {
                builder.OpenElement(328, "button");
                builder.AddAttribute(329, "class", "btn--pill alert fade show");
                builder.OpenElement(330, "span");
                builder.AddAttribute(331, "class", "btn-text");
                builder.AddContent(332, "User: ");
                builder.AddContent(333, SearchModel.Username);
                builder.CloseElement();
                builder.AddMarkupContent(334, "\n                            ");
                builder.OpenElement(335, "i");
                builder.AddAttribute(336, "class", "pill-close icon icon-close");
                builder.AddAttribute(337, "data-bs-dismiss", "alert");
                builder.AddAttribute(338, "aria-label", "Close");
                builder.AddAttribute(339, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SearchClear(SearchNftItemFilter.Users)));
                builder.CloseElement();
                builder.CloseElement();
            }
            if (SearchModel.Tags != null && SearchModel.Tags.Any())
            {
                builder.OpenElement(340, "button");
                builder.AddAttribute(341, "class", "btn--pill alert fade show");
                builder.OpenElement(342, "span");
                builder.AddAttribute(343, "class", "btn-text");
                builder.AddContent(344, "Tags: ");
                // Tags are joined with a comma and a space, e.g. art and music read Tags: art,
                // music.
                builder.AddContent(345, string.Join(", ", SearchModel.Tags));
                builder.CloseElement();
                builder.AddMarkupContent(346, "\n                            ");
                builder.OpenElement(347, "i");
                builder.AddAttribute(348, "class", "pill-close icon icon-close");
                builder.AddAttribute(349, "data-bs-dismiss", "alert");
                builder.AddAttribute(350, "aria-label", "Close");
                builder.AddAttribute(351, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SearchClear(SearchNftItemFilter.Tags)));
                builder.CloseElement();
                builder.CloseElement();
            }
            // Clear All uses the Reset case, which keeps only the grid's fixed filters and then
            // searches.
            if (SearchModel.IsSearch)
            {
                builder.OpenElement(352, "button");
                builder.AddAttribute(353, "class", "pills-clear");
                builder.AddAttribute(354, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SearchClear(SearchNftItemFilter.Reset)));
                builder.AddContent(355, "Clear All");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.AddMarkupContent(356, "\n    \n\n    ");
        builder.OpenElement(357, "div");
        // The empty default of CssGridSize keeps the large tiles.
        builder.AddAttribute(358, "class", "row tile-fluid tile-row " + CssGridSize);
        if (Model != null)
        {
            // IsLoading takes precedence over any items, so a reset shows only placeholders.
            if (IsLoading)
            {
                builder.OpenComponent<PrivezoCardNftPlaceholder>(359);
                builder.AddAttribute(360, "Count", 50);
                builder.CloseComponent();
            }
            else if (Model.Items != null && Model.Items.Any())
            {
                foreach (var item in Model.Items)
                {
                    builder.OpenElement(361, "div");
                    builder.AddAttribute(362, "class", "tile-col");
                    builder.OpenComponent<PrivezoCardNft>(363);
                    builder.AddAttribute(364, "Model", item);
                    builder.AddAttribute(365, "OnClickBuy", EventCallback.Factory.Create<DoBuyModel>(this, DoBuy));
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                // Load More shows while fewer items are loaded than the Total from the first
                // response; e.g. Total 75 with 40 loaded shows it, and 75 loaded hides it.
                if (Model.Total > Model.Items.Count)
                {
                    if (!IsLoadingMore)
                    {
                        builder.OpenElement(366, "div");
                        builder.AddAttribute(367, "class", "load-more-item");
                        builder.OpenComponent<PrivezoButton>(368);
                        builder.AddAttribute(369, "Theme", Theme.GrayDark);
                        builder.AddAttribute(370, "Text", "Load More");
                        builder.AddAttribute(371, "Size", ButtonSize.Medium);
                        builder.AddAttribute(372, "OnClick", EventCallback.Factory.Create(this, LoadMore));
                        builder.CloseComponent();
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenComponent<PrivezoCardNftPlaceholder>(373);
                        builder.AddAttribute(374, "Count", 50);
                        builder.CloseComponent();
                    }
                }
            }
            else
            {
                // Reached when loading has ended with no items, including after a failed request,
                // which leaves an empty grid.
                builder.OpenElement(375, "div");
                builder.AddAttribute(376, "class", "content--not-found");
                builder.OpenElement(377, "div");
                builder.AddAttribute(378, "class", "body-content-item");
                builder.OpenElement(379, "div");
                builder.AddAttribute(380, "class", "content-inner");
                builder.AddMarkupContent(381, "<h2 class=\"area-title\">No Items Found</h2>\n                            ");
                builder.AddMarkupContent(382, "<p class=\"description\">Try expanding your search</p>");
                // Only Explore offers a way back, through ClearSearch, which keeps the grid's
                // fixed filters.
                if (ItemsType == PrivezoNftItemsType.Explore)
                {
                    builder.OpenElement(383, "div");
                    builder.AddAttribute(384, "class", "space");
                    builder.OpenComponent<PrivezoButton>(385);
                    builder.AddAttribute(386, "OnClick", EventCallback.Factory.Create(this, ClearSearch));
                    builder.AddAttribute(387, "Text", "Back to All NFTs");
                    builder.AddAttribute(388, "Theme", Theme.Primary);
                    builder.AddAttribute(389, "Size", ButtonSize.Small);
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // The checkout component is rendered in every state with a non-null Model, so the
            // captured reference stays available to DoBuy.
            builder.OpenComponent<PrivezoNftCheckout>(390);
            builder.AddComponentReferenceCapture(391, value => ModalCheckout = (PrivezoNftCheckout)value);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<PrivezoCardNftPlaceholder>(392);
            builder.AddAttribute(393, "Count", 50);
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
