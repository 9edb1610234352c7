/*
 * Each test builds its own server host and a bUnit context from it, then tells the page's script
 * calls which wallets are installed and how they sign or send. It opens the checkout component as
 * the item list does, through Trigger, and submits the purchase form. It then checks the rendered
 * modals, the script calls made and the server's own records. OpenCheckout,
 * AssertBoughtWithShareLinks, Answer and StellarWallet are shared by the tests, and StellarWallet
 * and the send handler both hash with Sha256Hex.
 */
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using NFTMarket.Customer.Web.Client.Razor.Components;
using NFTMarket.Customer.Web.Shared.Enums;
using NFTMarket.Customer.Web.Shared.Models.Api.Buying;
using Xunit;

namespace NFTMarket.Customer.Web.Client.Tests
{
    /// <summary>
    /// Job 4: buying through PrivezoNftCheckout against the server, opened as PrivezoNftItems opens
    /// it (Trigger), with the browser wallet answered as the wallet stand-in answers.
    /// </summary>
    public class CheckoutTests
    {
        /// <summary>
        /// Listing id shared by three tests and one row of the refused-purchase theory.
        /// </summary>
        private const string DawnOverIce = "b1000000-0000-4000-8000-000000000001";

        [Fact]
        public async Task BuyingAStellarListingWithTheOnlyWalletRecordsTheSale()
        {
            // Host and context are both disposed when the test ends, so each test starts from its
            // own server.
            using var server = new MarketServerHost();
            using var ctx = server.Context();
            // Exactly one Stellar wallet reports itself installed, so no wallet chooser is
            // expected before signing.
            ctx.JSInterop.Setup<bool>("Privezo.RabetProcessor.IsInstalled").SetResult(true);
            ctx.JSInterop.Setup<bool>("Privezo.FreighterProcessor.IsInstalled").SetResult(false);
            ctx.JSInterop.Setup<bool>("Privezo.XBullProcessor.IsInstalled").SetResult(false);
            // The sign call is answered by StellarWallet, so the signature matches the account the
            // server expects for this user.
            ctx.JSInterop.AddInvocationHandler(StellarWallet("Privezo.RabetProcessor.Sign"));
            var checkout = await OpenCheckout(ctx, DawnOverIce);
            Assert.Contains("Dawn Over Ice", checkout.Find(".modal--make-purchase .item-name").TextContent);

            // The purchase runs asynchronously after the submit, so the check that follows waits
            // for the result instead of reading it at once.
            checkout.Find(".modal--make-purchase form").Submit();

            await AssertBoughtWithShareLinks(server, checkout, "Dawn Over Ice", DawnOverIce);
        }

        /// <summary>
        /// The buyer's-choice path: the chain chooser, the mint on the chosen chain, then the buy.
        /// </summary>
        [Fact]
        public async Task BuyersChoiceIsMintedOnTheChosenChainThenBought()
        {
            const string PocketOrbit = "b1000000-0000-4000-8000-000000000009";
            using var server = new MarketServerHost();
            using var ctx = server.Context();
            ctx.JSInterop.Setup<bool>("Privezo.RabetProcessor.IsInstalled").SetResult(true);
            ctx.JSInterop.AddInvocationHandler(StellarWallet("Privezo.RabetProcessor.Sign"));
            var checkout = ctx.Render<PrivezoNftCheckout>();
            // Passing true takes the buyer's-choice path, which first asks for a chain;
            // OpenCheckout passes false.
            await checkout.InvokeAsync(() => checkout.Instance.Trigger(PocketOrbit, true));

            // The chain buttons must appear in this order, so index 0 below is Stellar.
            Assert.Equal(new[] { "Stellar", "Polygon" }, checkout.FindAll("button.single-item .item-title").Select(t => t.TextContent));
            checkout.FindAll("button.single-item")[0].Click();
            checkout.WaitForAssertion(() => Assert.Contains("minted on Stellar", checkout.Find(".modal--make-purchase").TextContent));
            checkout.Find(".modal--make-purchase form").Submit();

            await AssertBoughtWithShareLinks(server, checkout, "Pocket Orbit", PocketOrbit);
        }

        /// <summary>
        /// Two wallets installed: the chooser opens, and Wallet Connect signs.
        /// </summary>
        [Fact]
        public async Task BuyingAStellarListingWithWalletConnectChosenCompletes()
        {
            using var server = new MarketServerHost();
            using var ctx = server.Context();
            ctx.JSInterop.Setup<bool>("Privezo.RabetProcessor.IsInstalled").SetResult(true);
            ctx.JSInterop.Setup<bool>("Privezo.FreighterProcessor.IsInstalled").SetResult(true);
            ctx.JSInterop.AddInvocationHandler(StellarWallet("Privezo.WalletConnProc.SignStellar"));
            var checkout = await OpenCheckout(ctx, DawnOverIce);

            checkout.Find(".modal--make-purchase form").Submit();
            var chooser = checkout.FindComponent<PrivezoWalletChooser>();
            // The chooser opens asynchronously after the submit, so the test waits up to five
            // seconds for its "show" class.
            chooser.WaitForAssertion(() => Assert.Contains("show", chooser.Find(".modal").ClassName), TimeSpan.FromSeconds(5));
            Assert.Equal(new[] { "Rabet", "Freighter", "Wallet Connect" }, chooser.FindAll("button.single-item").Select(b => b.TextContent.Trim()));
            // The last button is Wallet Connect, whose sign call is the only one answered, at the
            // handler set up above.
            chooser.FindAll("button.single-item").Last().Click();

            await AssertBoughtWithShareLinks(server, checkout, "Dawn Over Ice", DawnOverIce);
        }

        /// <summary>
        /// A lata-minted Polygon listing bought with MetaMask, which is on Ethereum at first: the
        /// wallet is switched to Polygon before it sends the mint, and then the buy.
        /// </summary>
        [Fact]
        public async Task LataMintedPolygonListingIsMintedAndBoughtOnPolygonWithMetamask()
        {
            using var server = new MarketServerHost();
            using var ctx = server.Context();
            // Starts on chain "0x1"; SwitchToChain overwrites it, and the send handler hashes
            // whatever chain is current at send time.
            string chainId = "0x1";
            // Answers only getItem calls for the key EthActiveWallet, giving the enum value's
            // number as text.
            ctx.JSInterop.Setup<string>("localStorage.getItem", i => Equals(i.Arguments[0], "EthActiveWallet")).SetResult(((int)WalletLogin.MetaMask).ToString());
            ctx.JSInterop.Setup<string>("Privezo.MetamaskProcessor.Connect").SetResult("0x9592f857576c4ea0aa6401e8252028c2a8b97a3d");
            // Records the requested chain id and reports the switch as done.
            ctx.JSInterop.AddInvocationHandler(new Answer<bool>("Privezo.MetamaskProcessor.SwitchToChain", i =>
            {
                chainId = (string)i.Arguments[0]!;
                return true;
            }));
            // Sends as the wallet stand-in does: "0x" + sha256hex(chainId + "|" + from + "|" + data).
            ctx.JSInterop.AddInvocationHandler(new Answer<string>("Privezo.MetamaskProcessor.Send", i =>
            {
                // The first argument is a JSON-RPC request as text; the transaction is params[0],
                // and its from and data fields go into the hash. The result is "0x" followed by 64
                // lowercase hex characters.
                JsonNode tx = JsonNode.Parse((string)i.Arguments[0]!)!["params"]![0]!;
                return JsonSerializer.Serialize(new { jsonrpc = "2.0", result = "0x" + Sha256Hex($"{chainId}|{tx["from"]}|{tx["data"]}") });
            }));
            var checkout = await OpenCheckout(ctx, "b1000000-0000-4000-8000-000000000010");

            checkout.Find(".modal--make-purchase form").Submit();

            // Only the success modal is checked here; the share-link and stock checks of
            // AssertBoughtWithShareLinks are not made.
            checkout.WaitForAssertion(() =>
            {
                Assert.Contains("show", checkout.Find(".modal--success-message").ClassName);
                Assert.Contains("You bought Copper Field", checkout.Find(".modal--success-message .modal-title").TextContent);
            }, TimeSpan.FromSeconds(5));
        }

        /// <summary>
        /// Row one signs in a user who is refused with "This item is yours." and stays on the home
        /// address. Row two has an empty user name and is sent to the Stellar sign-in address.
        /// </summary>
        [Theory]
        [InlineData("buyer", "b1000000-0000-4000-8000-000000000012", "This item is yours.", "http://localhost/")]
        [InlineData("", DawnOverIce, "Sign in to buy this item.", "http://localhost/login/stellar")]
        public async Task RefusedPurchaseEndsInTheWarning(string user, string listing, string message, string address)
        {
            using var server = new MarketServerHost(user);
            using var ctx = server.Context();

            await OpenCheckout(ctx, listing);

            // VerifyInvoke expects exactly one call, and its arguments must be the warning modal's
            // id and the message.
            Assert.Equal(new object[] { "modalAlertWarning", message }, ctx.JSInterop.VerifyInvoke("Privezo.ComponentsProcessor.ShowAlertModal").Arguments);
            // No ToggleModal call may pass true, so the purchase modal never opened.
            Assert.DoesNotContain(ctx.JSInterop.Invocations["Privezo.ComponentsProcessor.ToggleModal"], i => Equals(i.Arguments[0], true));
            Assert.Equal(address, ctx.Services.GetRequiredService<NavigationManager>().Uri);
        }

        /// <summary>
        /// Signed in as ada, the wallet signs with buyer's account: completebuy refuses it, and the
        /// issued buy goes with the refusal, so ada can try again.
        /// </summary>
        [Fact]
        public async Task RefusedSignatureEndsThePurchaseAndFreesTheItem()
        {
            // The signed-in user differs from the account StellarWallet signs for, so completebuy
            // refuses the signature.
            using var server = new MarketServerHost("ada");
            using var ctx = server.Context();
            ctx.JSInterop.Setup<bool>("Privezo.RabetProcessor.IsInstalled").SetResult(true);
            ctx.JSInterop.AddInvocationHandler(StellarWallet("Privezo.RabetProcessor.Sign"));
            var checkout = await OpenCheckout(ctx, "b1000000-0000-4000-8000-000000000007");

            checkout.Find(".modal--make-purchase form").Submit();

            // The failure shows as a toast whose second argument is this text, found by waiting up
            // to five seconds.
            checkout.WaitForAssertion(() => Assert.Contains(ctx.JSInterop.Invocations["Privezo.ComponentsProcessor.ShowToast"],
                i => Equals(i.Arguments[1], "Unable to complete purchase")), TimeSpan.FromSeconds(5));
            // The refused buy must no longer hold the item, so the card shows no purchase in
            // progress.
            Assert.False((await server.GridItem("Field Notes")).IsPurchaseProcessing);
        }

        /// <summary>
        /// A mint or buy that is issued and never completed shows on the card until it lapses.
        /// </summary>
        [Fact]
        public async Task IssuedMintAndBuyLapseWhenNotCompleted()
        {
            // No page is rendered here; the host's HTTP client issues the mint and the buy
            // directly.
            using var server = new MarketServerHost("ada");
            using var client = server.Client();
            await client.PostAsJsonAsync("api/purchase/getminthash", new CanBuyCheckRequestModel { ListingGuid = "b1000000-0000-4000-8000-000000000011" });
            await client.PostAsJsonAsync("api/purchase/getbuyhash", new CanBuyCheckRequestModel { ListingGuid = "b1000000-0000-4000-8000-000000000003" });
            Assert.True((await server.GridItem("Quiet Engine")).IsMintProcessing);
            Assert.True((await server.GridItem("Low Tide Loop")).IsPurchaseProcessing);

            // With a zero lifetime, both issued actions count as lapsed on the next read, without
            // the test having to wait.
            server.Store.IssuedLifetime = TimeSpan.Zero;

            Assert.False((await server.GridItem("Quiet Engine")).IsMintProcessing);
            Assert.False((await server.GridItem("Low Tide Loop")).IsPurchaseProcessing);
        }

        /// <summary>
        /// Trigger runs through InvokeAsync so it executes on the renderer's dispatcher. Passing
        /// false skips the chain chooser.
        /// </summary>
        private static async Task<IRenderedComponent<PrivezoNftCheckout>> OpenCheckout(BunitContext ctx, string listing)
        {
            var checkout = ctx.Render<PrivezoNftCheckout>();
            await checkout.InvokeAsync(() => checkout.Instance.Trigger(listing, false));
            return checkout;
        }

        /// <summary>
        /// The success modal with its share links, and the sale on the server: one unit fewer.
        /// </summary>
        private static async Task AssertBoughtWithShareLinks(MarketServerHost server, IRenderedComponent<PrivezoNftCheckout> checkout, string name, string listing)
        {
            // WaitForAssertion retries after each render until all three checks pass or five
            // seconds run out.
            checkout.WaitForAssertion(() =>
            {
                Assert.Contains("show", checkout.Find(".modal--success-message").ClassName);
                Assert.Contains("You bought " + name, checkout.Find(".modal--success-message .modal-title").TextContent);
                // The share links are opened in a new tab, and their href holds the escaped path:
                // "detail/nft/Stellar" becomes "detail%2Fnft%2FStellar".
                Assert.Equal(3, checkout.FindAll(".modal--success-message a[target=_blank][href*='detail%2Fnft%2FStellar']").Count);
            }, TimeSpan.FromSeconds(5));
            // The sale is checked on the server, not in the page: a fresh client asks canbuy, and
            // 4 units must be left.
            var response = await server.Client().PostAsJsonAsync("api/purchase/canbuy", new CanBuyCheckRequestModel { ListingGuid = listing });
            Assert.Equal(4, (await response.Content.ReadFromJsonAsync<CanBuyCheckRequestModel>())!.QuantityAvailable);
        }

        /// <summary>
        /// Answers one script function with what the given function makes of the call.
        /// </summary>
        private sealed class Answer<T>(string identifier, Func<JSRuntimeInvocation, T> answer)
            : JSRuntimeInvocationHandlerBase<T>(i => i.Identifier == identifier, false)
        {
            protected override Task<T> HandleAsync(JSRuntimeInvocation invocation) => Task.FromResult(answer(invocation));
        }

        /// <summary>
        /// Signs a Stellar transaction (the call's first argument) as the wallet stand-in does for the
        /// buyer's account: tx + "." + sha256hex(account + "|" + tx).
        /// </summary>
        private static Answer<string> StellarWallet(string identifier) => new(identifier, i =>
        {
            string tx = (string)i.Arguments[0]!;
            return tx + "." + Sha256Hex("GEUM5NEQXINJBBVCZGINXUSJUV3JOXY7TZ2PS3NQSVDL5QX7PBD3CKGO|" + tx);
        });

        /// <summary>
        /// Hashes the UTF-8 bytes of the text and gives lowercase hex, always 64 characters for
        /// SHA-256.
        /// </summary>
        private static string Sha256Hex(string text) => Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(text)));
    }
}
