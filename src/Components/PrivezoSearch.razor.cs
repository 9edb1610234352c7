/*
 * Renders a search box whose results appear in a dropdown grouped into collections, NFTs and
 * users. Input and focus events update SearchText and, once it holds at least three characters and
 * is not all whitespace, call Trigger. Trigger restarts a 600 ms debounce timer, so only the last
 * keystroke in a burst leads to a request. When the timer elapses, DoActionNeeded fetches the
 * results through DataClient and stores them in SearchResult and ResultCss. BuildRenderTree reads
 * both fields, and CloseResults clears SearchResult to hide the dropdown.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using NFTMarket.Customer.Web.Client.Business.DataClients;
using NFTMarket.Customer.Web.Client.Business.Models;
using NFTMarket.Customer.Web.Shared.Models.Api.Search;
using System;
using System.Linq;
using System.Timers;


namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public partial class PrivezoSearch : ComponentBase
    {
        /// <summary>
        /// Holds at most one pending debounce timer; Trigger replaces it and DisposeTimer releases
        /// it, so no older timer can fire after a newer keystroke.
        /// </summary>
        private System.Timers.Timer timerDebounce;

        #region Injections
        [Inject]
        public IDataClient DataClient { get; set; }
        [Inject]
        protected IAppSettingsModel AppSettings { get; set; }
        #endregion

        public string ResultCss { get; set; }
        public SearchResultModel SearchResult { get; set; }
        public string SearchText { get; set; }
        /// <summary>
        /// Timer callback that runs the search. It disposes the timer first, because a
        /// System.Timers.Timer repeats by default and would otherwise fire again every 600 ms.
        /// </summary>
        protected async void DoActionNeeded(object sender, EventArgs e)
        {
            DisposeTimer();
            await ToggleProcessing(true);
            ResultCss = AppSettings.IsMobile ? "mobile-result-show" : string.Empty;
            // Snapshot of the text being searched, compared after the await to find out whether
            // the user kept typing while the request was in flight.
            string searchedText = SearchText;
            // The text is escaped into a single path segment, so spaces or slashes cannot change
            // the route; for example "a b" becomes "a%20b".
            SearchResultModel result = await DataClient.Get<SearchResultModel>($"api/search/all/{Uri.EscapeDataString(searchedText)}", false);
            // The text changed or was cleared while the request ran: the newer input decides.
            if (searchedText != SearchText)
                return;
            // A null result leaves SearchResult null, so BuildRenderTree draws no dropdown;
            // ResultCss keeps the value set before the request.
            SearchResult = result;
            // On desktop this yields "form-search-wrapper result-show keyup", which
            // BuildRenderTree appends to the wrapper's class list.
            if (SearchResult is not null)
                ResultCss = "form-search-wrapper " + (AppSettings.IsMobile ? "mobile-result-show" : "result-show") + " keyup";
            await ToggleProcessing(false);
        }
        /// <summary>
        /// Restarts the debounce. Typing "abc" and then "abcd" within 600 ms disposes the first
        /// timer, so only "abcd" is sent to the server.
        /// </summary>
        public async Task Trigger()
        {
            // Re-renders and yields so the newly typed value is painted before the timer is
            // rebuilt.
            StateHasChanged();
            await Task.Yield();
            DisposeTimer();
            // The TimeSpan is converted back to a double because the Timer constructor takes its
            // interval in milliseconds.
            timerDebounce = new System.Timers.Timer(TimeSpan.FromMilliseconds(600).TotalMilliseconds);
            timerDebounce.Elapsed += DoActionNeeded;
            timerDebounce.Enabled = true;
            timerDebounce.Start();
        }

        /// <summary>
        /// Disabling the timer and detaching the handler before disposing it keeps a timer that is
        /// already queued from calling DoActionNeeded after it has been replaced.
        /// </summary>
        private void DisposeTimer()
        {
            if (timerDebounce != null)
            {
                timerDebounce.Enabled = false;
                timerDebounce.Elapsed -= DoActionNeeded;
                timerDebounce.Dispose();
                timerDebounce = null;
            }
        }
        #region UI invokers
        /// <summary>
        /// Requests a re-render and yields so the renderer can paint; the isProcessing argument
        /// does not affect what it does.
        /// </summary>
        public async Task ToggleProcessing(bool isProcessing)
        {
            StateHasChanged();
            await Task.Yield();
        }
        #endregion
        #region UI invokers
        /// <summary>
        /// Setting SearchResult to null is what removes the dropdown from the render tree.
        /// </summary>
        private async Task CloseResults()
        {
            ResultCss = AppSettings.IsMobile ? string.Empty : "mobile-result-show";
            SearchResult = null;
        }
        /// <summary>
        /// Runs on every keystroke through oninput, so SearchText tracks the typed text before the
        /// change event fires; non-string values are ignored.
        /// </summary>
        private async Task CheckUrlTrigger(ChangeEventArgs arg)
        {
            if (arg is not null)
            {
                if (arg.Value is string)
                {
                    SearchText = (string)arg.Value;
                    // A length of at least three is required; "ab" closes the results instead of
                    // searching, while "  a" passes because it is not all whitespace.
                    if (!string.IsNullOrWhiteSpace(SearchText) && SearchText.Length >= 3)
                        await Trigger();
                    else
                        CloseResults();
                }
            }
        }
        /// <summary>
        /// Refocusing the box with qualifying text runs the search again, so the dropdown can
        /// reopen without the user typing anything.
        /// </summary>
        private async Task CheckUrlTriggerFocus(FocusEventArgs arg)
        {
            if (!string.IsNullOrWhiteSpace(SearchText) && SearchText.Length >= 3)
                await Trigger();
            else
                CloseResults();
        }
        #endregion

        #region Rendering
        /// <summary>
        /// Hand-written render tree; each sequence number is fixed to one source position, which
        /// lets the diffing algorithm match elements between renders. Numbers that repeat inside
        /// the loops are expected.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // ResultCss decides whether the wrapper shows the dropdown styling or the mobile
            // styling.
            builder.AddAttribute(1, "class", "form-search-wrapper " + ResultCss);

            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "type", "button");
            builder.AddAttribute(4, "class", "btn-close search-close-btn");
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseResults));
            builder.CloseElement();
            builder.AddMarkupContent(6, "\n");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "form-search");
            builder.AddMarkupContent(9, "<i class=\"icon icon-zoom\"></i>\n");

            // The search input pairs oninput, which debounces the search, with a value/onchange
            // binding that keeps SearchText in sync.
            builder.OpenElement(10, "input");
            builder.AddAttribute(11, "class", "form-control has-result-dropdown");
            builder.AddAttribute(12, "type", "search");
            builder.AddAttribute(13, "placeholder", "Search Collections, NFTs or Users");
            builder.AddAttribute(14, "aria-label", "Search");
            builder.AddAttribute(15, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, CheckUrlTrigger));
            builder.AddAttribute(16, "onfocus", EventCallback.Factory.Create<FocusEventArgs>(this, CheckUrlTriggerFocus));
            builder.AddAttribute(17, "value", BindConverter.FormatValue(SearchText));
            builder.AddAttribute(18, "onchange", EventCallback.Factory.CreateBinder(this, value => SearchText = value, SearchText));
            // Tells the renderer that the onchange binder updates "value", so the browser's
            // current text is not overwritten with a stale value during the diff.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            // The dropdown exists only while a result is held; CloseResults and empty inputs
            // remove it.
            if (SearchResult is not null)
            {
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "search-modal element-closeable");

                builder.OpenElement(21, "button");
                builder.AddAttribute(22, "type", "button");
                builder.AddAttribute(23, "class", "btn-close element-close-btn");
                builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseResults));
                builder.CloseElement();
                builder.AddMarkupContent(25, "\n");

                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "keyup-result-wrapper");
                builder.OpenElement(28, "div");
                builder.AddAttribute(29, "class", "search-result-inner");

                // Each group renders only when its list is non-null and non-empty, so an empty
                // category shows no heading.
                if (SearchResult.Collections != null && SearchResult.Collections.Any())
                {
                    builder.OpenElement(30, "div");
                    builder.AddAttribute(31, "class", "result-items result-collections");
                    builder.AddMarkupContent(32, "<div class=\"elements-title\">Collections</div>");
                    // Every link in an item calls CloseResults, so the dropdown closes when the
                    // user follows a result.
                    foreach (var collection in SearchResult.Collections)
                    {
                        builder.OpenElement(33, "div");
                        builder.AddAttribute(34, "class", "result-item");
                        builder.OpenElement(35, "a");
                        builder.AddAttribute(36, "href", collection.Url);
                        builder.AddAttribute(37, "class", "thumbnail-wrapper");
                        builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseResults));
                        builder.OpenElement(39, "img");
                        builder.AddAttribute(40, "class", "thumbnail");
                        builder.AddAttribute(41, "src", collection.Icon);
                        builder.AddAttribute(42, "alt", "thumbnail");
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.AddMarkupContent(43, "\n");
                        builder.OpenElement(44, "div");
                        builder.AddAttribute(45, "class", "content-text");
                        builder.OpenElement(46, "a");
                        builder.AddAttribute(47, "href", collection.Url);
                        builder.AddAttribute(48, "class", "item-title");
                        builder.AddAttribute(49, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseResults));
                        builder.AddContent(50, collection.Name);
                        builder.CloseElement();
                        builder.AddMarkupContent(51, "\n");
                        builder.OpenElement(52, "span");
                        builder.AddAttribute(53, "class", "item-user");
                        builder.AddContent(54, collection.CreatorName);
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }

                // Same layout as the collections group, filled from the NFT name, icon and
                // creator.
                if (SearchResult.NFTs != null && SearchResult.NFTs.Any())
                {
                    builder.OpenElement(55, "div");
                    builder.AddAttribute(56, "class", "result-items result-nfts");
                    builder.AddMarkupContent(57, "<div class=\"elements-title\">NFTs</div>");
                    foreach (var nft in SearchResult.NFTs)
                    {
                        builder.OpenElement(58, "div");
                        builder.AddAttribute(59, "class", "result-item");
                        builder.OpenElement(60, "a");
                        builder.AddAttribute(61, "href", nft.Url);
                        builder.AddAttribute(62, "class", "thumbnail-wrapper");
                        builder.AddAttribute(63, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseResults));
                        builder.OpenElement(64, "img");
                        builder.AddAttribute(65, "class", "thumbnail");
                        builder.AddAttribute(66, "src", nft.Icon);
                        builder.AddAttribute(67, "alt", "thumbnail");
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.AddMarkupContent(68, "\n");
                        builder.OpenElement(69, "div");
                        builder.AddAttribute(70, "class", "content-text");
                        builder.OpenElement(71, "a");
                        builder.AddAttribute(72, "href", nft.Url);
                        builder.AddAttribute(73, "class", "item-title");
                        builder.AddAttribute(74, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseResults));
                        builder.AddContent(75, nft.Name);
                        builder.CloseElement();
                        builder.AddMarkupContent(76, "\n");
                        builder.OpenElement(77, "span");
                        builder.AddAttribute(78, "class", "item-user");
                        builder.AddContent(79, nft.CreatorName);
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }

                // Users show their avatar as the thumbnail, and the username in both the title and
                // the subtitle.
                if (SearchResult.Users != null && SearchResult.Users.Any())
                {
                    builder.OpenElement(80, "div");
                    builder.AddAttribute(81, "class", "result-items result-users");
                    builder.AddMarkupContent(82, "<div class=\"elements-title\">Users</div>");
                    foreach (var user in SearchResult.Users)
                    {
                        builder.OpenElement(83, "div");
                        builder.AddAttribute(84, "class", "result-item");
                        builder.OpenElement(85, "a");
                        builder.AddAttribute(86, "href", user.Url);
                        builder.AddAttribute(87, "class", "thumbnail-wrapper");
                        builder.AddAttribute(88, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseResults));
                        builder.OpenElement(89, "img");
                        builder.AddAttribute(90, "class", "thumbnail");
                        builder.AddAttribute(91, "src", user.Avatar);
                        builder.AddAttribute(92, "alt", "thumbnail");
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.AddMarkupContent(93, "\n");
                        builder.OpenElement(94, "div");
                        builder.AddAttribute(95, "class", "content-text");
                        builder.OpenElement(96, "a");
                        builder.AddAttribute(97, "href", user.Url);
                        builder.AddAttribute(98, "class", "item-title");
                        builder.AddAttribute(99, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseResults));
                        builder.AddContent(100, user.Username);
                        builder.CloseElement();
                        builder.AddMarkupContent(101, "\n");
                        builder.OpenElement(102, "span");
                        builder.AddAttribute(103, "class", "item-user");
                        builder.AddContent(104, user.Username);
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.AddMarkupContent(105, "\n");
                // Static markup that sits after all groups and is not bound to the search text.
                builder.AddMarkupContent(106, "<div class=\"all-result\"><a href=\"#\" class=\"btn btn--outline-dark border-2 w-100\"><span class=\"btn-text\">\n                            All Results\n                        </span></a></div>");
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }
        #endregion
    }
}
