/*
 * Drives the NFT and collection grid components against an in-process marketplace server. Each
 * test that touches data makes its own MarketServerHost, so purchases and favourites from one test
 * never reach another. A test renders a component through the host's bUnit context and waits up to
 * five seconds for the asynchronous fetch to show titles. It then clicks filters or buttons and
 * asserts on the shown titles, the navigation address, or the server's own view of an item. The
 * failure test swaps the server for a handler that always throws, and the card and tag tests use a
 * context with no server at all.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using NFTMarket.Customer.Web.Client.Razor.Components;
using NFTMarket.Customer.Web.Client.Razor.Components.Nft;
using NFTMarket.Customer.Web.Shared.Enums;
using NFTMarket.Customer.Web.Shared.Models.Api.Nfts;
using Xunit;

namespace NFTMarket.Customer.Web.Client.Tests
{
    /// <summary>
    /// Jobs 1-3: the NFT and collection grids on the server's data, their cards and tag inputs, and
    /// the favourite button.
    /// </summary>
    public class NftGridTests
    {
        /// <summary>
        /// The unfiltered grid holds 12 titles. Ticking Buy Now leaves 10, and picking the video
        /// category leaves 2. Rendering the grid anew in the same context must then read the whole
        /// filter back from the address.
        /// </summary>
        [Fact]
        public void NftGridLoadsListingsAndItsFiltersGoToTheAddressAndBack()
        {
            using var server = new MarketServerHost();
            using var ctx = server.Context();
            var grid = RenderGrid(ctx);
            Assert.Equal(12, Names(grid).Count);

            // The checkbox is found by its label text in the parent element, so the test does not
            // depend on checkbox order. Single throws if the label matches none or several.
            grid.FindAll("input[type=checkbox]").Single(b => b.ParentElement!.TextContent.Contains("Buy Now")).Change(true);

            // Night Bus is only open for offers and Signal Ghost is not listed.
            grid.WaitForAssertion(() => Assert.Equal(10, Names(grid).Count), TimeSpan.FromSeconds(5));
            Assert.DoesNotContain("Night Bus", Names(grid));
            Assert.DoesNotContain("Signal Ghost", Names(grid));
            Assert.Contains("10 results", grid.Find(".total-result").TextContent);
            // The filter must be written into the NavigationManager's address, because the
            // re-render at the end of this test gets its filter from there.
            Assert.Contains("isBuyNow=true", ctx.Services.GetRequiredService<NavigationManager>().Uri);

            // The dropdown's popup list renders after the click, hence WaitForElements before the
            // Videos entry is picked.
            grid.Find(".filter-sorting-item input").Click();
            grid.WaitForElements(".sf-dropdown-popup li").Single(li => li.TextContent.Contains("Videos")).Click();
            // Arrays are compared, so the server's order for the filtered results is checked too,
            // not just which items are in them.
            grid.WaitForAssertion(() => Assert.Equal(new[] { "Quiet Engine", "Pocket Orbit" }, Names(grid)), TimeSpan.FromSeconds(5));

            // A reload reads the whole search back from the address.
            Assert.Equal(new[] { "Quiet Engine", "Pocket Orbit" }, Names(RenderGrid(ctx, "Pocket Orbit")));
        }

        /// <summary>
        /// With no Username, Explore lists every user's collections. The expected array is the
        /// server's full set in newest-first order.
        /// </summary>
        [Fact]
        public void CollectionGridShowsTheServersCollectionsNewestFirst()
        {
            using var server = new MarketServerHost();
            using var ctx = server.Context();

            var grid = ctx.Render<PrivezoCollections>(p => p.Add(x => x.ItemsType, PrivezoNftItemsType.Explore));

            // WaitForAssertion retries until the fetch's answer has rendered. An immediate
            // assertion could run while the grid is still loading.
            grid.WaitForAssertion(() => Assert.Equal(
                new[] { "Open Editions", "Vale Archive", "Night Signals", "Lumen Skies" },
                CollectionNames(grid)), TimeSpan.FromSeconds(5));
        }

        /// <summary>
        /// Clearing the filters keeps the grid's own user: a user's page lists that user's items
        /// and collections again.
        /// </summary>
        [Fact]
        public void ClearingFiltersKeepsTheGridsOwnUser()
        {
            using var server = new MarketServerHost();
            using var ctx = server.Context();
            // Username limits the grid to one user. milos is that user's four items in the order
            // the server returns them.
            var nfts = ctx.Render<PrivezoNftItems>(p => p.Add(x => x.ItemsType, PrivezoNftItemsType.Explore).Add(x => x.Username, "milo"));
            string[] milos = { "Quiet Engine", "Signal Ghost", "Night Bus", "Low Tide Loop" };
            nfts.WaitForAssertion(() => Assert.Equal(milos, Names(nfts)), TimeSpan.FromSeconds(5));
            // Buy Now narrows the four to two, so the filter is shown to be active before it is
            // cleared.
            nfts.FindAll("input[type=checkbox]").Single(b => b.ParentElement!.TextContent.Contains("Buy Now")).Change(true);
            nfts.WaitForAssertion(() => Assert.Equal(2, Names(nfts).Count), TimeSpan.FromSeconds(5));

            // After clearing, the list must be the user's four items again, not the twelve-item
            // listing of every user.
            nfts.Find("button.pills-clear").Click();

            nfts.WaitForAssertion(() => Assert.Equal(milos, Names(nfts)), TimeSpan.FromSeconds(5));

            // The same check for collections: the user has one collection, and the chain entry
            // picked below leaves none.
            var collections = ctx.Render<PrivezoCollections>(p => p.Add(x => x.ItemsType, PrivezoNftItemsType.Explore).Add(x => x.Username, "milo"));
            collections.WaitForAssertion(() => Assert.Equal(new[] { "Night Signals" }, CollectionNames(collections)), TimeSpan.FromSeconds(5));
            collections.Find(".filter-sorting-item input").Click();
            collections.WaitForElements(".sf-dropdown-popup li").Single(li => li.TextContent.Contains("Polygon")).Click();
            // The empty state replaces the tiles, so the markup is searched for its text instead
            // of reading titles.
            collections.WaitForAssertion(() => Assert.Contains("No Collections Found", collections.Markup), TimeSpan.FromSeconds(5));

            // The empty state's reset button must restore the user's one collection, not all four.
            collections.FindAll("button").Single(b => b.TextContent.Contains("Back to All Collections")).Click();

            collections.WaitForAssertion(() => Assert.Equal(new[] { "Night Signals" }, CollectionNames(collections)), TimeSpan.FromSeconds(5));
        }

        /// <summary>
        /// A failed fetch ends the placeholders in the "not found" block, and a search applied twice
        /// before its answer lists each collection once.
        /// </summary>
        [Fact]
        public async Task FailedOrRepeatedFetchEndsInOneListing()
        {
            // OfflineHandler throws 50 ms after each send, so the grids first render their loading
            // state and only then see the failure. Both grids must settle in their not-found
            // blocks.
            using (var offline = TestHost.Create(new HttpClient(new OfflineHandler()) { BaseAddress = new Uri("http://localhost/") }))
            {
                var nfts = offline.Render<PrivezoNftItems>(p => p.Add(x => x.ItemsType, PrivezoNftItemsType.Explore));
                nfts.WaitForAssertion(() => Assert.Contains("No Items Found", nfts.Markup), TimeSpan.FromSeconds(5));

                var collections = offline.Render<PrivezoCollections>(p => p.Add(x => x.ItemsType, PrivezoNftItemsType.Explore));
                collections.WaitForAssertion(() => Assert.Contains("No Collections Found", collections.Markup), TimeSpan.FromSeconds(5));
                // The sidebar search is applied once more while offline, and it must also end in
                // the not-found block.
                collections.Find(".sidebar-creators .btn--outline-dark").Click();
                collections.WaitForAssertion(() => Assert.Contains("No Collections Found", collections.Markup), TimeSpan.FromSeconds(5));
            }

            // The second half uses the real server, so the repeated search returns data.
            using var server = new MarketServerHost();
            using var ctx = server.Context();
            var grid = ctx.Render<PrivezoCollections>(p => p.Add(x => x.ItemsType, PrivezoNftItemsType.Explore));
            // The first load must finish before the double click, so its answer cannot mix with
            // the clicks' answers.
            grid.WaitForAssertion(() => Assert.Equal(4, CollectionNames(grid).Count), TimeSpan.FromSeconds(5));

            // Both clicks on the renderer's thread, so the second comes before the first's answer.
            Task[] clicks = await grid.InvokeAsync(() => new[]
            {
                grid.Find(".sidebar-creators .btn--outline-dark").ClickAsync(new()),
                grid.Find(".sidebar-creators .btn--outline-dark").ClickAsync(new())
            });
            // Awaiting both click tasks lets both fetches complete. The list must then show the
            // four collections once each, with no duplicates from two answers.
            await Task.WhenAll(clicks);

            // No retry is needed here, because both handlers have finished and the markup is
            // final.
            Assert.Equal(new[] { "Open Editions", "Vale Archive", "Night Signals", "Lumen Skies" }, CollectionNames(grid));
        }

        /// <summary>
        /// A video tile without a preview starts its source just past zero, once, however often it
        /// renders.
        /// </summary>
        [Fact]
        public void VideoCardKeepsOneMediaFragmentAcrossRenders()
        {
            // The card is rendered from the given model alone, so no HTTP client is needed.
            using var ctx = TestHost.Create();
            var card = ctx.Render<PrivezoCardNft>(p => p.Add(x => x.Model, new NftItemGridModel { Category = NftItemCategory.Video, MediaUrl = "clip.mp4" }));

            // This is a second render. The exact comparison below would fail if the fragment were
            // appended again on each render.
            card.Render();

            Assert.Equal("clip.mp4#t=0.001", card.Find("source").GetAttribute("src"));
        }

        /// <summary>
        /// Two tag inputs on a page: the script's report of an edit reaches the input it was made in.
        /// </summary>
        [Fact]
        public async Task TagEditsReachTheirOwnTagInput()
        {
            using var ctx = TestHost.Create();
            // The callbacks record which input received the tags, so a report routed to the wrong
            // input shows up as a non-null second.
            List<string>? first = null, second = null;
            var tags = ctx.Render<PrivezoTagify>(p => p.Add(x => x.TagsChanged, t => first = t));
            ctx.Render<PrivezoTagify>(p => p.Add(x => x.TagsChanged, t => second = t));
            // The first recorded CreateTags call belongs to the first input. Its third argument is
            // the .NET reference the script calls back through.
            var script = (DotNetObjectReference<PrivezoTagify>)ctx.JSInterop.Invocations["Privezo.ComponentsProcessor.CreateTags"][0].Arguments[2]!;

            // The JSON tag array is passed on the renderer's thread, as a script callback would
            // arrive. Only the first input's TagsChanged may fire.
            await tags.InvokeAsync(() => script.Value.TagOnSelectedTag("[{\"value\":\"sketch\"}]"));

            Assert.Equal(new[] { "sketch" }, first);
            Assert.Null(second);
        }

        [Fact]
        public async Task FavouriteOnACardTogglesItOnTheServer()
        {
            using var server = new MarketServerHost();
            using var ctx = server.Context();
            var grid = RenderGrid(ctx);

            // The click runs on the renderer's thread, so it has been handled before the
            // assertions start.
            await ClickFavourite(grid, "Dawn Over Ice");

            // Both the button's count and its checked class must update after one click.
            grid.WaitForAssertion(() => Assert.Equal("2", FavouriteButton(grid, "Dawn Over Ice").TextContent.Trim()), TimeSpan.FromSeconds(5));
            Assert.Contains("item-favorite--checked", FavouriteButton(grid, "Dawn Over Ice").ClassName);
            // The server's state is read separately, so the toggle is shown to have been stored,
            // not just drawn.
            var onServer = await server.GridItem("Dawn Over Ice");
            Assert.True(onServer.IsFavorited);
            Assert.Equal(2, onServer.Favorites);
        }

        [Fact]
        public async Task FavouriteSignedOutSendsToSignIn()
        {
            // An empty user makes both the server and bUnit's authorization treat requests as
            // signed out.
            using var server = new MarketServerHost("");
            using var ctx = server.Context();
            var grid = RenderGrid(ctx);

            await ClickFavourite(grid, "Dawn Over Ice");

            // Only the start of the address is compared, so the return URL's encoding is not
            // checked.
            Assert.StartsWith("http://localhost/login?returnUrl=", ctx.Services.GetRequiredService<NavigationManager>().Uri);
        }

        /// <summary>
        /// Waits until a given title is shown. The default is in the unfiltered listing; callers
        /// whose filter hides it pass a title that stays visible.
        /// </summary>
        private static IRenderedComponent<PrivezoNftItems> RenderGrid(BunitContext ctx, string shown = "Dawn Over Ice")
        {
            var grid = ctx.Render<PrivezoNftItems>(p => p.Add(x => x.ItemsType, PrivezoNftItemsType.Explore));
            grid.WaitForAssertion(() => Assert.Contains(shown, Names(grid)), TimeSpan.FromSeconds(5));
            return grid;
        }

        /// <summary>
        /// Collection titles in document order.
        /// </summary>
        private static List<string> CollectionNames(IRenderedComponent<PrivezoCollections> grid)
            => grid.FindAll(".collection-tile--v1 .item-title").Select(a => a.TextContent).ToList();

        /// <summary>
        /// NFT tile titles in document order.
        /// </summary>
        private static List<string> Names(IRenderedComponent<PrivezoNftItems> grid)
            => grid.FindAll(".user-tile--v1 .item-title").Select(a => a.TextContent).ToList();

        /// <summary>
        /// Finds and clicks on the renderer's thread, so the click is handled before this returns even
        /// while the renderer is busy on another thread.
        /// </summary>
        private static Task ClickFavourite(IRenderedComponent<PrivezoNftItems> grid, string name)
            => grid.InvokeAsync(() => FavouriteButton(grid, name).Click());

        /// <summary>
        /// Finds the tile whose title equals the name exactly, then that tile's favourite button.
        /// Single throws if no tile or several tiles have that title.
        /// </summary>
        private static AngleSharp.Dom.IElement FavouriteButton(IRenderedComponent<PrivezoNftItems> grid, string name)
            => grid.FindAll(".user-tile--v1").Single(c => c.QuerySelector(".item-title")!.TextContent == name).QuerySelector("button.item-favorite")!;
    }
}
