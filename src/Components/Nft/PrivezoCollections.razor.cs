/*
 * Shows a filterable, sortable grid of NFT collections, with a filter sidebar, a top bar of tabs,
 * dropdowns and view toggles, and a paged result list, all built by hand in BuildRenderTree. Each
 * filter or sort change edits SearchModel or SortBy and then calls PullData with a reset. That
 * reset empties Model and posts SearchModel to api/nftcollections, while Load More calls PullData
 * without a reset so the next page is appended. The count query parameter carries how many items
 * are already held, so the server can return the rows after them. Model, IsLoading and
 * IsLoadingMore are the shared state the render helpers read to choose between placeholders,
 * cards, a Load More button and the empty message.
 */
using Blazored.FluentValidation;
using Humanizer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using NFTMarket.Customer.Web.Client.Business.DataClients;
using NFTMarket.Customer.Web.Client.Razor.Globals;
using NFTMarket.Customer.Web.Client.Razor.Globals.Enums;
using NFTMarket.Customer.Web.Client.Razor.Models;
using NFTMarket.Customer.Web.Shared.Enums;
using NFTMarket.Customer.Web.Shared.Models;
using NFTMarket.Customer.Web.Shared.Models.Api;
using NFTMarket.Customer.Web.Shared.Models.Api.Nfts;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using System.Linq;

namespace NFTMarket.Customer.Web.Client.Razor.Components.Nft
{
    /// <summary>
    /// Holds the search state and the loaded page of collections, and renders both directly through
    /// the render tree builder instead of Razor markup.
    /// </summary>
    public class PrivezoCollections : PrivezoControlBase
    {
        #region Parameters

        /// <summary>
        /// Selects which sidebar filters and which tab row are rendered. Explore shows curation,
        /// users and tags filters with page links, and UserCreated shows only tags with switch
        /// buttons. Any other value, including null, shows no filter sections and no tabs.
        /// </summary>
        [EditorRequired][Parameter] public PrivezoNftItemsType? ItemsType { get; set; }

        /// <summary>
        /// Read only in OnInitializedAsync, where a non-blank value pins the search to that user.
        /// Later changes to this parameter do not reach SearchModel.
        /// </summary>
        [Parameter] public string Username { get; set; } = default!;

        /// <summary>
        /// Invoked by the NFTs tab button in the UserCreated tab row, and only when the parent
        /// supplied a handler.
        /// </summary>
        [Parameter] public EventCallback SetUserCreatedNfts { get; set; }
        /// <summary>
        /// Invoked by the Collections tab button in the UserCreated tab row. This component does
        /// not change its own data when the tab is clicked.
        /// </summary>
        [Parameter] public EventCallback SetUserCreatedCollections { get; set; }

        #endregion

        #region Protected

        /// <summary>
        /// Sends the grid search as a POST in PullData; it is the only data source used here.
        /// </summary>
        [Inject] protected IDataClient ApiDataClient { get; set; } = default!;

        #endregion

        #region Private

        /// <summary>
        /// True only while LoadMore is waiting on PullData. While it is set, BuildResults swaps the
        /// Load More button for placeholders so a second click cannot start another page.
        /// </summary>
        public bool IsLoadingMore { get; set; }
        /// <summary>
        /// CSS class suffix for the two grid size buttons. Exactly one holds "active", so the large
        /// view is marked active at first and SetGridLarge or SetGridSmall moves the mark.
        /// </summary>
        public string CssGridSizeBtnLg { get; set; } = "active";
        public string CssGridSizeBtnSm { get; set; } = default!;

        public string PriceRangeMessage { get; set; } = default!;

        /// <summary>
        /// Extra class on the tile row; empty for the large view, "tile-small" for the small view.
        /// </summary>
        public string CssGridSize { get; set; } = default!;

        /// <summary>
        /// Items accumulate across Load More calls, and Total is taken from the first page only.
        /// Starting with an empty list lets the first render and the count logic in PullData work
        /// before any fetch.
        /// </summary>
        public GridResultModel<NftCollectionGridModel> Model { get; set; } = new()
        { Items = new List<NftCollectionGridModel>() };

        /// <summary>
        /// Posted as the request body in every fetch, so filters take effect only when a later
        /// PullData runs. ClearSearch replaces the whole instance.
        /// </summary>
        public NftCollectionGridSearchModel SearchModel { get; set; } = new();

        public PrivezoDropDownMenu ddlBlockchain { get; set; } = default!;
        public PrivezoDropDownMenu ddlSortBy { get; set; } = default!;
        /// <summary>
        /// Value shown by the blockchain dropdown, kept in step by SelectedValueChanged so
        /// ClearSearch can reset the visible choice to All Blockchains.
        /// </summary>
        public string BlockchainSelected = "";
        /// <summary>
        /// Values are Blockchain enum names parsed back by ChangeBlockchainType. The empty value
        /// stands for no chain filter.
        /// </summary>
        private List<DropdownListItem> ListBlockchains = new()
        {
            new DropdownListItem { Text = "All Blockchains", Value = "", Icon = "" },
            new DropdownListItem { Text = "Stellar", Value = Blockchain.Stellar.ToString(),Icon = "icon-stellar" },
            new DropdownListItem { Text = "Polygon", Value = Blockchain.Polygon.ToString(),Icon = "icon-polygon" } ,
            new DropdownListItem { Text = "Ethereum", Value = Blockchain.Ethereum.ToString(),Icon = "icon-eth" } ,
            new DropdownListItem { Text = "Choose My Own", Value = Blockchain.BuyersChoice.ToString(),Icon = "icon-lata-minting" }
        };

        /// <summary>
        /// Displayed value of the sort dropdown only. The sort actually sent is SortBy, which
        /// starts unset, so the first requests carry an empty sort value until the user picks one.
        /// </summary>
        public string SortBySelected = "DateCreated desc";
        /// <summary>
        /// Each Value is passed unchanged as the sort query parameter, for example "Views desc"
        /// becomes sort=Views desc.
        /// </summary>
        private List<DropdownListItem> ListSortBy = new()
        {
            new DropdownListItem { Text = "Recently Listed", Value = "DateCreated desc", Icon = "" },
            new DropdownListItem { Text = "Most Views", Value = "Views desc",Icon = "" },
            new DropdownListItem { Text = "Most Favorites", Value = "Favorites desc",Icon = "" } ,
            new DropdownListItem { Text = "Oldest", Value = "DateCreated asc",Icon = "" }
        };

        //sorting
        private string NftSortBy { get; set; } = default!;
        private string BlockchainTypeTitle { get; set; } = default!;

        public string SortBy { get; set; } = default!;

        public bool IsLoading { get; set; }

        #endregion
        /// <summary>
        /// The initial dropdown titles and the user pin are set before the first fetch, so the
        /// first request already carries UsernameExplicit. The first page is awaited before base
        /// initialisation runs.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            DefineInitialDDL();

            if (!string.IsNullOrWhiteSpace(Username))
            {
                SearchModel.UsernameExplicit = Username;
            }
            await PullData(true);

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Sets only the title fields; the dropdown selections themselves are kept in
        /// BlockchainSelected and SortBySelected.
        /// </summary>
        private void DefineInitialDDL()
        {
            NftSortBy = "Recently Listed";
            BlockchainTypeTitle = "All Blockchains";
        }

        /// <summary>
        /// Filter changes start again from the first page, because keeping old rows would mix
        /// results from different filters.
        /// </summary>
        public async Task DoSearch()
        {
            await PullData(true);
        }

        /// <summary>
        /// A new sort reorders every row, so the grid is reset instead of appended to.
        /// </summary>
        public async Task DoSort()
        {
            await PullData(true);
        }

        /// <summary>
        /// Backs the refresh button; it reloads the first page with the current filters and sort.
        /// </summary>
        public async Task RefreshData()
        {
            await PullData(true);
        }

        /// <summary>
        /// Fetches one page. With isResetGrid it first shows the loading placeholders and replaces
        /// Model with an empty grid; without it the next page is appended to the items already
        /// held.
        /// </summary>
        private async Task PullData(bool isResetGrid = false)
        {
            try
            {
                if (isResetGrid)
                {
                    // The render here shows placeholders and hides the result count while the
                    // request runs.
                    IsLoading = true;
                    StateHasChanged();

                    Model = new GridResultModel<NftCollectionGridModel>()
                    { Items = new List<NftCollectionGridModel>(), Total = 0 };
                }

                string url = $"api/nftcollections?sort={SortBy}";
                // Total is zero right after a reset, so the first page asks for count=0. On Load
                // More with 50 items held out of 120, the URL ends in count=50.
                if (Model.Total == 0)
                {
                    url = $"{url}&count=0";
                }
                else if (Model.Items != null)
                {
                    url = $"{url}&count={Model.Items.Count}";
                }

                // The grid reference is captured before the await so the reference check after it
                // can detect that a reset swapped Model in the meantime.
                GridResultModel<NftCollectionGridModel> grid = Model;
                GridResultModel<NftCollectionGridModel>? result =
                    await ApiDataClient.Post<NftCollectionGridSearchModel, GridResultModel<NftCollectionGridModel>>(
                        url, SearchModel);
                // A newer search reset the grid while this request ran; that search's own request
                // fills it.
                if (grid != Model)
                {
                    // Returning here leaves IsLoading as the newer search set it, so its
                    // placeholders stay until that search finishes.
                    return;
                }

                if (result != null && result.Items != null)
                {
                    // Only the first page of a search sets Total; appended pages keep the total
                    // reported at the start. A null result or null Items adds nothing but still
                    // clears the loading flag below.
                    if (Model.Total == 0)
                    {
                        Model.Total = result.Total;
                    }

                    Model.Items.AddRange(result.Items);
                }

                IsLoading = false;
                StateHasChanged();
            }
            catch (Exception)
            {
                // Any exception, including a failed request, leaves an empty grid, so BuildResults
                // shows the not-found message and its button to clear the search.
                Model = new GridResultModel<NftCollectionGridModel>()
                { Items = new List<NftCollectionGridModel>(), Total = 0 };
                IsLoading = false;
            }
        }

        /// <summary>
        /// Switches the tile row to the default size and moves the active mark to the large view
        /// button; no data is fetched.
        /// </summary>
        private void SetGridLarge()
        {
            CssGridSize = string.Empty;
            CssGridSizeBtnSm = string.Empty;

            CssGridSizeBtnLg = "active";
        }

        /// <summary>
        /// Adds tile-small to the tile row and marks the small view button active; only CSS
        /// changes.
        /// </summary>
        private void SetGridSmall()
        {
            CssGridSize = "tile-small";
            CssGridSizeBtnLg = string.Empty;

            CssGridSizeBtnSm = "active";
        }

        /// <summary>
        /// Fetches only when the choice differs from the current SortBy. A blank choice is stored
        /// as an empty string, so picking Recently Listed while SortBy is still unset does cause a
        /// fetch.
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
        /// A blank choice removes the chain filter and searches only if a chain was set. A named
        /// chain is parsed case-insensitively and searched only when it differs from the current
        /// one.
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
                // Enum.TryParse also accepts numeric strings, so a value such as "1" would map to
                // the enum member with that number.
                bool IsDefined = Enum.TryParse(valueSelected, true, out Blockchain result);
                if (IsDefined)
                {
                    if (SearchModel.Chain != result)
                    {
                        SearchModel.Chain = result;
                        await DoSearch();
                    }
                }
                else
                {
                    // An unparsable value clears the chain filter without fetching, so the grid
                    // keeps its rows until the next search.
                    SearchModel.Chain = null;
                }
            }
        }

        /// <summary>
        /// Shared by the mobile Filter button and the desktop sidebar arrow; the sidebar is opened
        /// and closed through InteropProc on the JavaScript side, not by component state.
        /// </summary>
        private async Task ToggleFilter()
        {
            await InteropProc.ToggleSidebarFilter();
        }

        /// <summary>
        /// Fetches only when the curation choice really changes, so re-selecting the current radio
        /// does nothing.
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
        /// Stores the tags without fetching; the tag filter's Apply button runs the search.
        /// </summary>
        private async Task OnSelectTags(List<string> tags)
        {
            SearchModel.Tags = tags;
        }

        /// <summary>
        /// The flag is raised and rendered before the await so the Load More button is replaced at
        /// once. It is lowered afterwards, and the render that follows the completed event callback
        /// removes the placeholders.
        /// </summary>
        private async Task LoadMore()
        {
            IsLoadingMore = true;
            StateHasChanged();
            await PullData();
            IsLoadingMore = false;
        }

        /// <summary>
        /// A new search model drops every filter but UsernameExplicit, set from Username at init.
        /// The dropdowns and the sort are reset too, and then the first page is fetched again.
        /// </summary>
        private async Task ClearSearch()
        {
            // UsernameExplicit is copied from the old model so a grid pinned to one user stays
            // pinned after clearing.
            SearchModel = new NftCollectionGridSearchModel { UsernameExplicit = SearchModel.UsernameExplicit };
            DefineInitialDDL();
            BlockchainSelected = string.Empty;
            SortBySelected = "DateCreated desc";
            // SortBy is cleared while SortBySelected goes back to Recently Listed, so the request
            // sends an empty sort while the dropdown shows the default.
            SortBy = string.Empty;
            await PullData(true);
        }

        /// <summary>
        /// Has no effect when the parent gave no handler.
        /// </summary>
        private async Task DoSwitchToNfts()
        {
            if (SetUserCreatedNfts.HasDelegate)
            {
                await SetUserCreatedNfts.InvokeAsync();
            }
        }

        private async Task DoSwitchToCollections()
        {
            if (SetUserCreatedCollections.HasDelegate)
            {
                await SetUserCreatedCollections.InvokeAsync();
            }
        }

        #region Rendering

        /// <summary>
        /// Sequence numbers run on from 0 to 238 across this method and the three Build helpers,
        /// and each must stay unique and fixed so the renderer can diff the tree. Elements added
        /// later need numbers that are not already in use.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "offcanvas-toggler-button--mobile");
            builder.OpenComponent<PrivezoButton>(2);
            builder.AddAttribute(3, "CssClass", "toggler-button-mobile offcanvas-toggler-mobile--filter");
            builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create(this, ToggleFilter));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(6, "<i class=\"icon icon-options\"></i>Filter\n    ");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(7, "\n\n");

            // The sidebar takes numbers 8 to 101, so the markup after it continues at 102.
            BuildSidebar(builder);
            builder.AddMarkupContent(102, "\n\n");

            builder.OpenElement(103, "section");
            builder.AddAttribute(104, "class", "sidebar-container-body");
            // The filter bar uses 105 to 191 and the results use 193 to 238; the separator between
            // them takes 192.
            BuildFilterBar(builder);
            builder.AddMarkupContent(192, "\n    ");
            BuildResults(builder);
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the off-canvas filter panel: a header with toggle buttons, then a form over
        /// SearchModel whose filter sections depend on ItemsType.
        /// </summary>
        private void BuildSidebar(RenderTreeBuilder builder)
        {
            builder.OpenElement(8, "aside");
            builder.AddAttribute(9, "class", "sidebar sidebar-offcanvas--filter");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "sidebar-offcanvas");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "offcanvas-header");
            builder.OpenComponent<PrivezoButton>(14);
            builder.AddAttribute(15, "CssClass", "offcanvas-header-title");
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(17, "<div class=\"header-title--desktop\"><i class=\"icon icon-options\"></i>Filter</div>\n");
                content.AddMarkupContent(18, "<button class=\"pills-clear--mobile\">Clear All</button>");
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(19, "\n");
            builder.OpenComponent<PrivezoButton>(20);
            builder.AddAttribute(21, "CssClass", "toggler-button-desktop toggler-button-desktop--filter");
            builder.AddAttribute(22, "OnClick", EventCallback.Factory.Create(this, ToggleFilter));
            builder.AddAttribute(23, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(24, "<i class=\"offcanvas-toggler-icon-desktop icon icon-arrow-left\"></i>\n");
                content.AddMarkupContent(25, "<div class=\"offcanvas-toggler-mobile--done\">Done</div>");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(26, "\n");

            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "offcanvas-body");
            builder.OpenComponent<PrivezoForm>(29);
            builder.AddAttribute(30, "Model", SearchModel);
            builder.AddAttribute(31, "class", "form needs-validation");
            builder.AddAttribute(32, "Controls", (RenderFragment)(form =>
            {
                // The curation radios reflect IsExclusiveOnly. Each branch renders its input under
                // its own sequence numbers, so the checked and unchecked inputs are treated as
                // different elements and the checked state is rebuilt from the model.
                if (ItemsType == PrivezoNftItemsType.Explore)
                {
                    form.OpenComponent<PrivezoFilter>(33);
                    form.AddAttribute(34, "Title", "Curation");
                    form.AddAttribute(35, "Class", "item-curation");
                    form.AddAttribute(36, "Controls", (RenderFragment)(filter =>
                    {
                        filter.OpenElement(37, "label");
                        filter.AddAttribute(38, "class", "form-radio-label");
                        if (!SearchModel.IsExclusiveOnly)
                        {
                            filter.OpenElement(39, "input");
                            filter.AddAttribute(40, "name", "curation");
                            filter.AddAttribute(41, "class", "form-radio-field");
                            filter.AddAttribute(42, "type", "radio");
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
                            // Shown when Featured is active, so choosing All NFTs turns
                            // IsExclusiveOnly off and searches again.
                            filter.AddAttribute(49, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => DoCurationChange(false)));
                            filter.CloseElement();
                        }
                        filter.AddMarkupContent(50, "<i class=\"form-radio-button\"></i>\n");
                        filter.AddMarkupContent(51, "<span class=\"text\">All NFTs</span>");
                        filter.CloseElement();
                        filter.AddMarkupContent(52, "\n");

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
                            // Shown when All NFTs is active, so choosing Featured turns
                            // IsExclusiveOnly on and searches again.
                            filter.AddAttribute(65, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => DoCurationChange(true)));
                            filter.CloseElement();
                        }
                        filter.AddMarkupContent(66, "<i class=\"form-radio-button\"></i>\n");
                        filter.AddMarkupContent(67, "<span class=\"text\">\n Privezo Featured <i class=\"icon icon-privezo-featured\"></i></span>");
                        filter.CloseElement();
                    }));
                    form.CloseComponent();
                }

                if (ItemsType == PrivezoNftItemsType.Explore)
                {
                    form.OpenComponent<PrivezoFilter>(68);
                    form.AddAttribute(69, "Title", "Users");
                    form.AddAttribute(70, "Class", "sidebar-creators");
                    form.AddAttribute(71, "Controls", (RenderFragment)(filter =>
                    {
                        filter.OpenElement(72, "div");
                        filter.AddAttribute(73, "class", "form-input form-input-search");
                        filter.AddMarkupContent(74, "<i class=\"icon icon-zoom\"></i>\n");
                        filter.OpenElement(75, "input");
                        filter.AddAttribute(76, "class", "form-control");
                        filter.AddAttribute(77, "type", "search");
                        filter.AddAttribute(78, "placeholder", "Search Users");
                        // Two-way binding: the value comes from SearchModel.Username, and the
                        // change binder writes it back. SetUpdatesAttributeName lets the renderer
                        // keep the typed text in sync.
                        filter.AddAttribute(79, "value", BindConverter.FormatValue(SearchModel.Username));
                        filter.AddAttribute(80, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => SearchModel.Username = value, SearchModel.Username));
                        filter.SetUpdatesAttributeName("value");
                        filter.CloseElement();
                        filter.CloseElement();
                        filter.AddMarkupContent(81, "\n");
                        filter.OpenElement(82, "button");
                        filter.AddAttribute(83, "type", "button");
                        filter.AddAttribute(84, "class", "btn btn--outline-dark");
                        // Typing only updates SearchModel.Username; the search runs when Apply is
                        // clicked.
                        filter.AddAttribute(85, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DoSearch));
                        filter.AddContent(86, "Apply");
                        filter.CloseElement();
                    }));
                    form.CloseComponent();
                }

                // The tag filter is the only section shared by both grid types. TagsChanged writes
                // the list into SearchModel, and its Apply button starts the search.
                if (ItemsType == PrivezoNftItemsType.Explore || ItemsType == PrivezoNftItemsType.UserCreated)
                {
                    form.OpenComponent<PrivezoFilter>(87);
                    form.AddAttribute(88, "Title", "Tags");
                    form.AddAttribute(89, "Class", "sidebar-tags");
                    form.AddAttribute(90, "Controls", (RenderFragment)(filter =>
                    {
                        filter.OpenComponent<PrivezoTagify>(91);
                        filter.AddAttribute(92, "CssClass", "form-input form-input-search");
                        filter.AddAttribute(93, "Placeholder", "Enter tag then comma...");
                        filter.AddAttribute(94, "Tags", SearchModel.Tags);
                        filter.AddAttribute(95, "TagsChanged", EventCallback.Factory.Create<List<string>>(this, (List<string> value) => SearchModel.Tags = value));
                        filter.CloseComponent();
                        filter.AddMarkupContent(96, "\n");
                        filter.OpenElement(97, "button");
                        filter.AddAttribute(98, "type", "button");
                        filter.AddAttribute(99, "class", "btn btn--outline-dark");
                        filter.AddAttribute(100, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DoSearch));
                        filter.AddContent(101, "Apply");
                        filter.CloseElement();
                    }));
                    form.CloseComponent();
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the top bar: the tab row chosen by ItemsType on the left, and on the right the
        /// blockchain and sort dropdowns, the grid size toggles and the refresh button.
        /// </summary>
        private void BuildFilterBar(RenderTreeBuilder builder)
        {
            builder.OpenElement(105, "div");
            builder.AddAttribute(106, "class", "filter-bar body-top space");
            builder.OpenElement(107, "div");
            builder.AddAttribute(108, "class", "container-fluid");
            builder.OpenElement(109, "div");
            builder.AddAttribute(110, "class", "row");
            builder.OpenElement(111, "div");
            builder.AddAttribute(112, "class", "col-12");
            builder.OpenElement(113, "div");
            builder.AddAttribute(114, "class", "filter-wrapper");

            builder.OpenElement(115, "div");
            builder.AddAttribute(116, "class", "filter-bar-item--left");
            builder.OpenElement(117, "div");
            builder.AddAttribute(118, "class", "filter-tab btn-group");
            // Explore uses navigation links with Collections marked active, so switching tabs
            // loads another page instead of calling back into this component.
            if (ItemsType == PrivezoNftItemsType.Explore)
            {
                builder.OpenComponent<PrivezoButtonLink>(119);
                builder.AddAttribute(120, "Href", "/explore");
                builder.AddAttribute(121, "Text", "NFTs");
                builder.AddAttribute(122, "Theme", Theme.GrayOutline);
                builder.AddAttribute(123, "Size", ButtonSize.ExtraSmall);
                builder.CloseComponent();
                builder.AddMarkupContent(124, "\n");
                builder.OpenComponent<PrivezoButtonLink>(125);
                builder.AddAttribute(126, "Href", "/explore/collections");
                builder.AddAttribute(127, "Text", "Collections");
                builder.AddAttribute(128, "Theme", Theme.GrayOutline);
                builder.AddAttribute(129, "IsActive", true);
                builder.AddAttribute(130, "Size", ButtonSize.ExtraSmall);
                builder.CloseComponent();
                builder.AddMarkupContent(131, "\n");
                builder.OpenComponent<PrivezoButtonLink>(132);
                builder.AddAttribute(133, "Href", "/explore/users");
                builder.AddAttribute(134, "Text", "Users");
                builder.AddAttribute(135, "Theme", Theme.GrayOutline);
                builder.AddAttribute(136, "Size", ButtonSize.ExtraSmall);
                builder.CloseComponent();
            }
            // UserCreated uses buttons that call the parent callbacks, so the parent swaps views
            // within the same page.
            if (ItemsType == PrivezoNftItemsType.UserCreated)
            {
                builder.OpenComponent<PrivezoButton>(137);
                builder.AddAttribute(138, "Text", "NFTs");
                builder.AddAttribute(139, "Theme", Theme.GrayOutline);
                builder.AddAttribute(140, "Size", ButtonSize.Small);
                builder.AddAttribute(141, "OnClick", EventCallback.Factory.Create(this, DoSwitchToNfts));
                builder.CloseComponent();
                builder.AddMarkupContent(142, "\n");
                builder.OpenComponent<PrivezoButton>(143);
                builder.AddAttribute(144, "Text", "Collections");
                builder.AddAttribute(145, "Theme", Theme.GrayOutline);
                builder.AddAttribute(146, "IsActive", true);
                builder.AddAttribute(147, "Size", ButtonSize.Small);
                builder.AddAttribute(148, "OnClick", EventCallback.Factory.Create(this, DoSwitchToCollections));
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(149, "\n");

            builder.OpenElement(150, "div");
            builder.AddAttribute(151, "class", "filter-bar-item--right");
            builder.OpenElement(152, "div");
            builder.AddAttribute(153, "class", "filter-sorting");

            builder.OpenElement(154, "div");
            builder.AddAttribute(155, "class", "filter-sorting-item");
            builder.OpenComponent<PrivezoDropDownList>(156);
            builder.AddAttribute(157, "ListItems", ListBlockchains);
            // ValueChanged drives the search, while SelectedValueChanged only records the shown
            // value so it can be reset later.
            builder.AddAttribute(158, "ValueChanged", EventCallback.Factory.Create<string>(this, ChangeBlockchainType));
            builder.AddAttribute(159, "Width", "200px");
            builder.AddAttribute(160, "PopupWidth", "260px");
            builder.AddAttribute(161, "SelectedValue", BlockchainSelected);
            builder.AddAttribute(162, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, (string value) => BlockchainSelected = value));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(163, "\n");

            builder.OpenElement(164, "div");
            builder.AddAttribute(165, "class", "filter-sorting-item");
            builder.OpenComponent<PrivezoDropDownList>(166);
            builder.AddAttribute(167, "ListItems", ListSortBy);
            // Selecting a sort calls ChangeSorting, which fetches only if the value differs from
            // SortBy.
            builder.AddAttribute(168, "ValueChanged", EventCallback.Factory.Create<string>(this, ChangeSorting));
            builder.AddAttribute(169, "Width", "220px");
            builder.AddAttribute(170, "PopupWidth", "270px");
            builder.AddAttribute(171, "SelectedValue", SortBySelected);
            builder.AddAttribute(172, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, (string value) => SortBySelected = value));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(173, "\n");

            builder.OpenElement(174, "div");
            builder.AddAttribute(175, "class", "filter-sorting-item btn-group btn-capsule");
            builder.OpenElement(176, "button");
            builder.AddAttribute(177, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SetGridLarge));
            // The active suffix is appended to the class list, for example "... grid-view--large
            // active" when the large view is chosen.
            builder.AddAttribute(178, "class", "btn btn--icon btn--icon--no-text btn--xs grid-view--large " + CssGridSizeBtnLg);
            builder.AddAttribute(179, "type", "button");
            builder.AddMarkupContent(180, "<i class=\"icon icon-gallery-view\"></i>");
            builder.CloseElement();
            builder.AddMarkupContent(181, "\n");
            builder.OpenElement(182, "button");
            builder.AddAttribute(183, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SetGridSmall));
            builder.AddAttribute(184, "type", "button");
            builder.AddAttribute(185, "class", "btn btn--icon btn--icon--no-text btn--xs grid-view--small " + CssGridSizeBtnSm);
            builder.AddMarkupContent(186, "<i class=\"icon icon-grid-view\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(187, "\n");

            builder.OpenElement(188, "div");
            builder.AddAttribute(189, "class", "filter-sorting-item");
            builder.OpenComponent<PrivezoRefreshButton>(190);
            builder.AddAttribute(191, "OnRefreshClick", EventCallback.Factory.Create(this, RefreshData));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Chooses what the result area shows: placeholders while a reset fetch runs, the cards
        /// with an optional Load More control, or the not-found message when no items are held.
        /// </summary>
        private void BuildResults(RenderTreeBuilder builder)
        {
            builder.OpenElement(193, "div");
            builder.AddAttribute(194, "class", "container-fluid body-bottom space");

            builder.OpenElement(195, "div");
            builder.AddAttribute(196, "class", "row pill--search");
            builder.OpenElement(197, "div");
            builder.AddAttribute(198, "class", "col-12");
            builder.OpenElement(199, "div");
            builder.AddAttribute(200, "class", "total-result");
            // The count is hidden while loading, because a reset sets Total to zero and would show
            // 0 results for a moment.
            if (Model != null && !IsLoading)
            {
                builder.OpenElement(201, "span");
                // The n0 format adds group separators and no decimals, for example 1234 shows as
                // 1,234 under an English culture.
                builder.AddContent(202, Model.Total.ToString("n0"));
                builder.AddContent(203, " results");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(204, "\n\n");

            builder.OpenElement(205, "div");
            builder.AddAttribute(206, "class", "row tile-fluid tile-row " + CssGridSize);
            if (Model != null)
            {
                // Fifty placeholder cards fill the grid while the first page of a search is
                // loading.
                if (IsLoading)
                {
                    builder.OpenComponent<PrivezoCardCollectionPlaceholder>(207);
                    builder.AddAttribute(208, "Count", 50);
                    builder.CloseComponent();
                }
                else if (Model.Items != null && Model.Items.Any())
                {
                    foreach (NftCollectionGridModel item in Model.Items)
                    {
                        builder.OpenElement(209, "div");
                        builder.AddAttribute(210, "class", "tile-col");
                        builder.OpenComponent<PrivezoCardCollection>(211);
                        builder.AddAttribute(212, "Model", item);
                        builder.CloseComponent();
                        builder.CloseElement();
                    }

                    // Load More appears only while fewer items are held than the first page
                    // reported. For example, with Total 120 and 50 loaded it shows, and after a
                    // short last page it disappears.
                    if (Model.Total > Model.Items.Count)
                    {
                        // During a Load More fetch, placeholders take the button's place, which
                        // blocks a second request for the same page.
                        if (!IsLoadingMore)
                        {
                            builder.OpenElement(213, "div");
                            builder.AddAttribute(214, "class", "load-more-item");
                            builder.OpenComponent<PrivezoButton>(215);
                            builder.AddAttribute(216, "Theme", Theme.GrayDark);
                            builder.AddAttribute(217, "Text", "Load More");
                            builder.AddAttribute(218, "Size", ButtonSize.Medium);
                            builder.AddAttribute(219, "OnClick", EventCallback.Factory.Create(this, LoadMore));
                            builder.CloseComponent();
                            builder.CloseElement();
                        }
                        else
                        {
                            builder.OpenComponent<PrivezoCardCollectionPlaceholder>(220);
                            builder.AddAttribute(221, "Count", 50);
                            builder.CloseComponent();
                        }
                    }
                }
                else
                {
                    // Reached when the fetch returned nothing or failed. The button clears the
                    // filters, all but the grid's own user, and starts again.
                    builder.OpenElement(222, "div");
                    builder.AddAttribute(223, "class", "content--not-found");
                    builder.OpenElement(224, "div");
                    builder.AddAttribute(225, "class", "body-content-item");
                    builder.OpenElement(226, "div");
                    builder.AddAttribute(227, "class", "content-inner");
                    builder.AddMarkupContent(228, "<h2 class=\"area-title\">No Collections Found</h2>\n");
                    builder.AddMarkupContent(229, "<p class=\"description\">Try expanding your search</p>\n");
                    builder.OpenElement(230, "div");
                    builder.AddAttribute(231, "class", "space");
                    builder.OpenComponent<PrivezoButton>(232);
                    builder.AddAttribute(233, "OnClick", EventCallback.Factory.Create(this, ClearSearch));
                    builder.AddAttribute(234, "Text", "Back to All Collections");
                    builder.AddAttribute(235, "Theme", Theme.Primary);
                    builder.AddAttribute(236, "Size", ButtonSize.Small);
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            else
            {
                // Placeholders are also shown if Model is null, so the grid never renders blank.
                builder.OpenComponent<PrivezoCardCollectionPlaceholder>(237);
                builder.AddAttribute(238, "Count", 50);
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        #endregion
    }
}
