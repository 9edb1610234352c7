using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using NFTMarket.Customer.Web.Client.Razor.Components.Nft;
using NFTMarket.Customer.Web.Shared.Enums;
using Xunit;

namespace NFTMarket.Customer.Web.Client.Tests
{
    /// <summary>
    /// Jobs 1-3: the NFT and collection grids on the server's data, and the favourite button.
    /// </summary>
    public class NftGridTests
    {
        [Fact]
        public void NftGridLoadsListingsAndItsFiltersGoToTheAddressAndBack()
        {
            using var server = new MarketServerHost();
            using var ctx = server.Context();
            var grid = RenderGrid(ctx);
            Assert.Equal(12, Names(grid).Count);

            grid.FindAll("input[type=checkbox]").Single(b => b.ParentElement!.TextContent.Contains("Buy Now")).Change(true);

            // Night Bus is only open for offers and Signal Ghost is not listed.
            grid.WaitForAssertion(() => Assert.Equal(10, Names(grid).Count), TimeSpan.FromSeconds(5));
            Assert.DoesNotContain("Night Bus", Names(grid));
            Assert.DoesNotContain("Signal Ghost", Names(grid));
            Assert.Contains("10 results", grid.Find(".total-result").TextContent);
            Assert.Contains("isBuyNow=true", ctx.Services.GetRequiredService<NavigationManager>().Uri);

            grid.Find(".filter-sorting-item input").Click();
            grid.FindAll(".sf-dropdown-popup li").Single(li => li.TextContent.Contains("Videos")).Click();
            grid.WaitForAssertion(() => Assert.Equal(new[] { "Quiet Engine", "Pocket Orbit" }, Names(grid)), TimeSpan.FromSeconds(5));

            // A reload reads the whole search back from the address.
            Assert.Equal(new[] { "Quiet Engine", "Pocket Orbit" }, Names(RenderGrid(ctx, "Pocket Orbit")));
        }

        [Fact]
        public void CollectionGridShowsTheServersCollectionsNewestFirst()
        {
            using var server = new MarketServerHost();
            using var ctx = server.Context();

            var grid = ctx.Render<PrivezoCollections>(p => p.Add(x => x.ItemsType, PrivezoNftItemsType.Explore));

            grid.WaitForAssertion(() => Assert.Equal(
                new[] { "Open Editions", "Vale Archive", "Night Signals", "Lumen Skies" },
                grid.FindAll(".collection-tile--v1 .item-title").Select(a => a.TextContent)), TimeSpan.FromSeconds(5));
        }

        [Fact]
        public async Task FavouriteOnACardTogglesItOnTheServer()
        {
            using var server = new MarketServerHost();
            using var ctx = server.Context();
            var grid = RenderGrid(ctx);

            await ClickFavourite(grid, "Dawn Over Ice");

            grid.WaitForAssertion(() => Assert.Equal("2", FavouriteButton(grid, "Dawn Over Ice").TextContent.Trim()), TimeSpan.FromSeconds(5));
            Assert.Contains("item-favorite--checked", FavouriteButton(grid, "Dawn Over Ice").ClassName);
            var onServer = await server.GridItem("Dawn Over Ice");
            Assert.True(onServer.IsFavorited);
            Assert.Equal(2, onServer.Favorites);
        }

        [Fact]
        public async Task FavouriteSignedOutSendsToSignIn()
        {
            using var server = new MarketServerHost("");
            using var ctx = server.Context();
            var grid = RenderGrid(ctx);

            await ClickFavourite(grid, "Dawn Over Ice");

            Assert.StartsWith("http://localhost/login?returnUrl=", ctx.Services.GetRequiredService<NavigationManager>().Uri);
        }

        private static IRenderedComponent<PrivezoNftItems> RenderGrid(BunitContext ctx, string shown = "Dawn Over Ice")
        {
            var grid = ctx.Render<PrivezoNftItems>(p => p.Add(x => x.ItemsType, PrivezoNftItemsType.Explore));
            grid.WaitForAssertion(() => Assert.Contains(shown, Names(grid)), TimeSpan.FromSeconds(5));
            return grid;
        }

        private static List<string> Names(IRenderedComponent<PrivezoNftItems> grid)
            => grid.FindAll(".user-tile--v1 .item-title").Select(a => a.TextContent).ToList();

        /// <summary>
        /// Finds and clicks on the renderer's thread, so the click is handled before this returns even
        /// while the renderer is busy on another thread.
        /// </summary>
        private static Task ClickFavourite(IRenderedComponent<PrivezoNftItems> grid, string name)
            => grid.InvokeAsync(() => FavouriteButton(grid, name).Click());

        private static AngleSharp.Dom.IElement FavouriteButton(IRenderedComponent<PrivezoNftItems> grid, string name)
            => grid.FindAll(".user-tile--v1").Single(c => c.QuerySelector(".item-title")!.TextContent == name).QuerySelector("button.item-favorite")!;
    }
}
