using Bunit;
using NFTMarket.Customer.Web.Client.Razor.Components;
using Xunit;

namespace NFTMarket.Customer.Web.Client.Tests
{
    /// <summary>
    /// Jobs 5 and 10: the header's search box and the signed-in user's wallets, from the server.
    /// </summary>
    public class HeaderTests
    {
        [Fact]
        public async Task SearchShowsCollectionsNftsAndUsersFromThreeLettersOn()
        {
            using var server = new MarketServerHost();
            using var ctx = server.Context();
            var search = ctx.Render<SearchProbe>();

            search.Find("input").Input("va");
            Assert.Empty(search.FindAll(".search-modal"));

            await search.InvokeAsync(() => search.Instance.SearchFor("nig"));
            search.WaitForAssertion(() =>
            {
                Assert.Equal("Night Signals", search.Find(".result-collections .item-title").TextContent);
                Assert.Equal("Night Bus", search.Find(".result-nfts .item-title").TextContent);
            }, TimeSpan.FromSeconds(5));

            await search.InvokeAsync(() => search.Instance.SearchFor("vale"));
            search.WaitForAssertion(() => Assert.Equal("nora", search.Find(".result-users .item-title").TextContent), TimeSpan.FromSeconds(5));
            Assert.Empty(search.FindAll(".result-nfts"));
        }

        /// <summary>
        /// In the browser the debounce timer's handler runs on the page's one thread; here it is
        /// run on the renderer's, as the timer would once 600 ms pass.
        /// </summary>
        public class SearchProbe : PrivezoSearch
        {
            public void SearchFor(string text)
            {
                SearchText = text;
                DoActionNeeded(this, EventArgs.Empty);
            }
        }

        [Fact]
        public void WalletsMenuShowsTheSignedInUsersWalletsShortened()
        {
            using var server = new MarketServerHost("milo");
            using var ctx = server.Context();

            var menu = ctx.Render<PrivezoDropDownMenuChains>();

            menu.WaitForAssertion(() => Assert.Equal(
                new[] { "GEH2KV...OJFL", "0x2693...7328", "Add Polygon Wallet" },
                menu.FindAll(".dropdown-text").Select(s => s.TextContent.Trim())), TimeSpan.FromSeconds(5));
        }
    }
}
