/*
 * Tests the terms-of-service modal in a context whose HTTP client answers every request with 404.
 * Each test opens the modal on the renderer's thread and checks its markup. The second test ticks
 * both boxes, submits, and checks the agreement callback, the stored flag and the cleared state
 * after reopening.
 */
using System.Net;
using Bunit;
using NFTMarket.Customer.Web.Client.Razor.Components;
using Xunit;

namespace NFTMarket.Customer.Web.Client.Tests
{
    public class TermsOfServiceTests
    {
        [Fact]
        public async Task TermsModalOpensWithItsBodyAndButtons()
        {
            using var ctx = NewContext();
            var tos = ctx.Render<PrivezoModalTos>();

            await tos.InvokeAsync(tos.Instance.OpenTosModal);

            Assert.Contains("modal--tos", tos.Find(".modal").ClassName);
            Assert.Contains("Please read", tos.Find(".modal-body").TextContent);
            Assert.Equal(new[] { "Connect", "Cancel" }, tos.FindAll(".modal-footer button").Select(b => b.TextContent.Trim()));
        }

        [Fact]
        public async Task CheckingBothBoxesEnablesConnectWhichStoresTheAgreement()
        {
            using var ctx = NewContext();
            bool agreed = false;
            var tos = ctx.Render<PrivezoModalTos>(p => p.Add(x => x.OnTermsAgreed, () => agreed = true));
            await tos.InvokeAsync(tos.Instance.OpenTosModal);

            var boxes = tos.FindAll("input[type=checkbox]");
            Assert.Equal(2, boxes.Count);
            Assert.Contains("13 years old", tos.Markup);
            boxes[0].Change(true);
            // The submit button without a style attribute is the one checked. It stays disabled
            // while only one box is ticked.
            Assert.True(tos.Find("button[type=submit]:not([style])").HasAttribute("disabled"));
            // The boxes are queried again after the first change.
            tos.FindAll("input[type=checkbox]")[1].Change(true);
            Assert.False(tos.Find("button[type=submit]:not([style])").HasAttribute("disabled"));

            tos.Find("form").Submit();

            Assert.True(agreed);
            // The agreement is stored in localStorage under IsAgreedTos as the string "true".
            Assert.Equal(new object[] { "IsAgreedTos", "true" }, ctx.JSInterop.VerifyInvoke("localStorage.setItem").Arguments);

            // Opened again, the modal shows both boxes clear.
            await tos.InvokeAsync(tos.Instance.OpenTosModal);
            // Reopening clears the boxes, so Connect is disabled again.
            Assert.All(tos.FindAll("input[type=checkbox]"), box => Assert.False(box.HasAttribute("checked")));
            Assert.True(tos.Find("button[type=submit]:not([style])").HasAttribute("disabled"));
        }

        private static Bunit.BunitContext NewContext()
            => TestHost.Create(new HttpClient(new StatusHandler(HttpStatusCode.NotFound)) { BaseAddress = new Uri("http://localhost/") });
    }
}
