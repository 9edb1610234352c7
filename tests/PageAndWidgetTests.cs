/*
 * Renders the library's smaller components in a bare TestHost context with no server. Script calls
 * go to bUnit's loose JS runtime, which records each invocation and returns a default unless a
 * result is set up. Each test sets up only the script results its component needs, then asserts on
 * the markup or on the recorded invocations and their arguments. The last test calls the
 * components and interop processors directly on a small model with labelling attributes.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Bunit;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using NFTMarket.Customer.Web.Client.Razor.Components;
using NFTMarket.Customer.Web.Client.Razor.Processors;
using NFTMarket.Customer.Web.Shared.Enums;
using NFTMarket.Customer.Web.Shared.Models.Api.Profile;
using NFTMarket.Customer.Web.Shared.Models.Create;
using Xunit;

namespace NFTMarket.Customer.Web.Client.Tests
{
    /// <summary>
    /// Jobs 10 to 13: tabs, the wallet widgets, the page plumbing and the public calls.
    /// </summary>
    public class PageAndWidgetTests
    {
        [Fact]
        public void ClickingATabMakesItActive()
        {
            using var ctx = TestHost.Create();
            var tabs = ctx.Render<PrivezoTabControl>(p => p.AddChildContent<PrivezoTabContent>(t => t.Add(x => x.Title, "First"))
                .AddChildContent<PrivezoTabContent>(t => t.Add(x => x.Title, "Second")));

            // Index 1 is the second tab's button. After the click, the active class must sit on
            // that button alone.
            tabs.FindAll("[role=tablist] button")[1].Click();

            var buttons = tabs.FindAll("[role=tablist] button");
            Assert.Equal(new[] { false, true }, buttons.Select(b => b.ClassList.Contains("active")));
        }

        [Fact]
        public void ConnectingMetamaskShowsTheAccount()
        {
            using var ctx = TestHost.Create();
            // IsInstalled returns true and Connect returns an account string, so the component can
            // reach its connected state. The string is then compared verbatim with the shown text.
            ctx.JSInterop.Setup<bool>("Privezo.MetamaskProcessor.IsInstalled").SetResult(true);
            ctx.JSInterop.Setup<string>("Privezo.MetamaskProcessor.Connect").SetResult("0x9592f857576c4ea0aa6401e8252028c2a8b97a3d");
            var metamask = ctx.Render<PrivezoMetamask>();

            metamask.WaitForElement("button.btn-success").Click();

            metamask.WaitForAssertion(() => Assert.Equal("0x9592f857576c4ea0aa6401e8252028c2a8b97a3d", metamask.Find("div").TextContent));
        }

        [Fact]
        public void AlreadySignedInNamesTheStoredWalletOfItsChain()
        {
            using var ctx = TestHost.Create();
            // The matcher answers getItem only for the key PolyActiveWallet. The wallet enum's
            // number is returned as text, since storage holds strings.
            ctx.JSInterop.Setup<string>("localStorage.getItem", i => Equals(i.Arguments[0], "PolyActiveWallet")).SetResult(((int)WalletLogin.MetaMask).ToString());

            // The component must map the stored number back to a wallet name and put it after the
            // chain's name.
            var signedIn = ctx.Render<PrivezoAlreadySignedIn>(p => p.Add(x => x.Chain, Blockchain.Polygon));

            signedIn.WaitForAssertion(() => Assert.EndsWith("Polygon using MetaMask", signedIn.Find("p").TextContent.Trim()));
        }

        [Fact]
        public void PreviewIsHeldInTheProgressIndicatorWhilePreviewing()
        {
            using var ctx = TestHost.Create();

            var preview = ctx.Render<PrivezoNftItemPreview>(p => p.Add(x => x.Model, new CreateSingleModel())
                .Add(x => x.ModelUserProfile, new UserProfileModel()).Add(x => x.IsPreviewingNft, true));

            // When IsPreviewingNft is true, the indicator stays in progress and holds the upload
            // prompt.
            var indicator = preview.FindComponent<HxProgressIndicator>();
            Assert.True(indicator.Instance.InProgress);
            Assert.Contains("Upload your asset to preview", indicator.Find(".item-preview").TextContent);
        }

        [Fact]
        public async Task PagePlumbingScrollsToTheFragmentShowsUpdatesAndSignsOut()
        {
            using var ctx = TestHost.Create();
            var nav = ctx.Services.GetRequiredService<NavigationManager>();
            ctx.Render<PrivezoAnchorNavigation>();
            ctx.Render<PageClassComponent>(p => p.Add(x => x.CssClass, "page-home"));
            var detector = ctx.Render<PrivezoUpdateDetector>();

            // Navigating to the fragment must lead the anchor component to call ScrollToItem with
            // "forms", without the leading '#'.
            nav.NavigateTo("/#forms");
            await detector.InvokeAsync(detector.Instance.OnUpdateAvailable);
            // SignOut is static and navigates through this static NavManager, so the manager is
            // set before the call.
            InvokableProcessor.NavManager = nav;
            await InvokableProcessor.SignOut();

            Assert.Equal("forms", ctx.JSInterop.VerifyInvoke("Privezo.SiteProcessor.ScrollToItem").Arguments[0]);
            Assert.Equal("page-home", ctx.JSInterop.VerifyInvoke("Privezo.SiteProcessor.SetPageClass").Arguments[0]);
            Assert.Contains("Update Available", detector.Markup);
            Assert.Equal("http://localhost/auth/logout", nav.Uri);
        }

        [Fact]
        public void PublicCallsReadTheModelsAttributesAndPrefixTheLibraryName()
        {
            using var ctx = TestHost.Create();
            // The concrete type is used because the test calls GetDisplayName and GetOptionalFlag
            // on it, along with the static IsFluentValidation.
            var processor = (ComponentsProcessor)ctx.Services.GetRequiredService<IComponentsProcessor>();
            var model = new LabelledModel();

            // DisplayName wins first, then Display(Name), and a property with neither falls back
            // to its own name.
            Assert.Equal(new[] { "Shown name", "Display name", "Plain" },
                new[] { "Named", "Displayed", "Plain" }.Select(f => processor.GetDisplayName(new FieldIdentifier(model, f))));
            // Only the unrequired string gets "optional". The Required string and the bool both
            // give "".
            Assert.Equal(new[] { "", "optional", "" },
                new[] { "Named", "Displayed", "Flag" }.Select(f => processor.GetOptionalFlag(new FieldIdentifier(model, f))));
            // The form model from the build tests counts as fluent validation, and the plain model
            // here does not.
            Assert.True(ComponentsProcessor.IsFluentValidation(new LibraryBuildTests.FormModel()));
            Assert.False(ComponentsProcessor.IsFluentValidation(model));
            // The library's prefix is put in front of the given function name.
            Assert.Equal("Privezo.SiteProcessor.IsMobile", ctx.Services.GetRequiredService<IInteropProcessor>().GetFunctionName("SiteProcessor.IsMobile"));
        }

        /// <summary>
        /// Each property covers one labelling case: DisplayName with Required, Display(Name), no
        /// attribute, and a non-string.
        /// </summary>
        public class LabelledModel
        {
            [Required, DisplayName("Shown name")]
            public string Named { get; set; } = "";
            [Display(Name = "Display name")]
            public string Displayed { get; set; } = "";
            public string Plain { get; set; } = "";
            public bool Flag { get; set; }
        }
    }
}
