/*
 * Tests shared client-library pieces, each on a host from TestHost.Create with no market server.
 * One test writes a search model to the address and reads its values back. Others cover back
 * navigation, share links and how the data client handles an Unauthorized answer. The rest check
 * that the form component applies both FluentValidation and data-annotation rules, and how the
 * input components parse and bind.
 */
using System.ComponentModel.DataAnnotations;
using System.Net;
using Bunit;
using FluentValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using NFTMarket.Customer.Web.Client.Business.DataClients;
using NFTMarket.Customer.Web.Client.Business.Extensions;
using NFTMarket.Customer.Web.Client.Razor.Components;
using NFTMarket.Customer.Web.Shared.Enums;
using NFTMarket.Customer.Web.Shared.Extensions;
using NFTMarket.Customer.Web.Shared.Models.Api;
using NFTMarket.Customer.Web.Shared.Models.Api.Nfts;
using Xunit;

namespace NFTMarket.Customer.Web.Client.Tests
{
    public class LibraryBuildTests
    {
        [Fact]
        public void SearchWrittenToTheAddressIsReadBack()
        {
            using var ctx = TestHost.Create();
            var nav = ctx.Services.GetRequiredService<NavigationManager>();
            var search = new NftItemGridSearchModel { Chain = Blockchain.BuyersChoice, Tags = new() { "a b", "c&d" }, PriceRangeMin = 1.5m, IsBuyNow = true };

            nav.NavigateTo("/explore?" + search.ToQuerystring());

            Assert.True(nav.TryGetQueryString(search.GetJsonProperty(nameof(search.Chain)), out Blockchain chain));
            Assert.Equal(Blockchain.LataMinting, chain);
            Assert.True(nav.TryGetQueryString(search.GetJsonProperty(nameof(search.Tags)), out List<string> tags));
            // A space and an "&" must survive escaping; an unescaped "&" would split the tag into
            // two query parameters.
            Assert.Equal(new[] { "a b", "c&d" }, tags);
            Assert.True(nav.TryGetQueryString(search.GetJsonProperty(nameof(search.PriceRangeMin)), out decimal? min));
            Assert.Equal(1.5m, min);
            Assert.True(nav.TryGetQueryString(search.GetJsonProperty(nameof(search.IsBuyNow)), out bool buyNow) && buyNow);
            // PriceRangeMax was never set, so it is absent from the address and the lookup reports
            // false.
            Assert.False(nav.TryGetQueryString(search.GetJsonProperty(nameof(search.PriceRangeMax)), out decimal? _));
        }

        [Fact]
        public void NavigateBackReturnsToThePreviousPage()
        {
            using var ctx = TestHost.Create();
            var nav = ctx.Services.GetRequiredService<NavigationManager>();
            // The page is rendered so that NavigateBack has a live instance. After "/" then "/a"
            // then "/b", the first back returns to "/a" and the second to "/".
            var page = ctx.Render<HistoryPage>();
            nav.NavigateTo("/a");
            nav.NavigateTo("/b");

            page.Instance.NavigateBack();

            Assert.Equal("http://localhost/a", nav.Uri);
            page.Instance.NavigateBack();
            Assert.Equal("http://localhost/", nav.Uri);
        }

        [Fact]
        public void ShareLinksCarryTheEscapedItemAddress()
        {
            using var ctx = TestHost.Create();
            var share = ctx.Render<PrivezoShare>(p => p.Add(x => x.LinkToItem, "/nft/a b").Add(x => x.ShareType, ShareType.Nft).Add(x => x.Title, "Share"));

            var links = share.FindAll("a[href]").Select(a => a.GetAttribute("href")).ToList();

            // The item path is made absolute against the test base, with the space becoming %20,
            // and is then escaped as a whole: ":" becomes %3A, "/" becomes %2F and "%" becomes
            // %25, giving "...a%2520b".
            string item = Uri.EscapeDataString("http://localhost/nft/a%20b");
            Assert.Contains(links, l => l!.StartsWith("https://twitter.com/") && l.Contains(item));
            Assert.Contains(links, l => l!.StartsWith("https://www.facebook.com/") && l.Contains(item));
            Assert.Contains(links, l => l!.StartsWith("https://t.me/") && l.Contains(item));
        }

        [Fact]
        public async Task UnauthorizedUserCallSendsToSignInAndVisitorCallGetsNull()
        {
            // Every call goes through StatusHandler, which is given Unauthorized, so the data
            // client sees that status on each request.
            using var ctx = TestHost.Create(new HttpClient(new StatusHandler(HttpStatusCode.Unauthorized)) { BaseAddress = new Uri("http://localhost/") });
            var nav = ctx.Services.GetRequiredService<NavigationManager>();
            nav.NavigateTo("/explore?x=1");
            var client = ctx.Services.GetRequiredService<IDataClient>();

            // With false passed to Post, the unauthorized answer only yields null. A Get yields
            // null and also navigates to login, with the current relative address escaped as
            // returnUrl.
            Assert.Null(await client.Post<ActionResultModel>("api/nftitems/addfav?id=1", false));
            Assert.Equal("http://localhost/explore?x=1", nav.Uri);

            Assert.Null(await client.Get<ActionResultModel>("api/profile/wallets"));
            Assert.Equal("http://localhost/login?returnUrl=" + Uri.EscapeDataString("/explore?x=1"), nav.Uri);
        }

        [Fact]
        public void FluentAndDataAnnotationRulesBlockAnInvalidSubmit()
        {
            using var ctx = TestHost.Create();
            var model = new FormModel();
            bool submitted = false;
            var form = ctx.Render<PrivezoForm>(p => p
                .Add(x => x.Model, model)
                .Add(x => x.OnValidSubmit, () => submitted = true));

            // Name "ab" fails the three-letter rule and Code is null, so both rule sets fail and
            // OnValidSubmit must not run.
            form.Find("form").Submit();

            Assert.False(submitted);
            // The FluentValidation message is expected before the data-annotation one.
            Assert.Equal(new[] { "Name needs three letters", "The Code field is required." }, form.FindComponent<EditForm>().Instance.EditContext!.GetValidationMessages());
            Assert.Equal(new object[] { "warningToast", "Check your input for errors" }, ctx.JSInterop.VerifyInvoke("Privezo.ComponentsProcessor.ShowToast").Arguments);
        }

        /// <summary>
        /// Letters in a number box give the parse message; the radio shows and sets its bool; the
        /// switch's label points at its box.
        /// </summary>
        [Fact]
        public void InputsParseTextBindTheRadioAndLinkTheSwitchLabel()
        {
            using var ctx = TestHost.Create();
            var form = ctx.Render<InputsForm>();

            // "ten" cannot be parsed, so the parse message shows and Quantity keeps its value of
            // 1.
            form.Find("input.form-control").Change("ten");
            Assert.Equal("Quantity field isn't valid.", form.Find(".validation-message").TextContent);
            Assert.Equal(1, form.Instance.Model.Quantity);

            Assert.False(form.Find("input[type=radio]").HasAttribute("checked"));
            // The radio's "true" value is parsed into the bool, and the next render marks the
            // radio checked.
            form.Find("input[type=radio]").Change("true");
            Assert.True(form.Instance.Model.IsOnStellar);
            Assert.True(form.Find("input[type=radio]").HasAttribute("checked"));

            var box = form.Find(".switcher input[type=checkbox]");
            // The checkbox gets a generated id starting with "inp", and the label's for attribute
            // must name that same id.
            Assert.StartsWith("inp", box.Id);
            Assert.Equal(box.Id, form.Find(".switcher label").GetAttribute("for"));
        }

        public class FormModel
        {
            /// <summary>
            /// The default has two letters, one fewer than the validator's minimum, so an untouched
            /// form is invalid.
            /// </summary>
            public string Name { get; set; } = "ab";
            [Required]
            public string? Code { get; set; }

            public class Validator : AbstractValidator<FormModel>
            {
                public Validator()
                {
                    RuleFor(x => x.Name).MinimumLength(3).WithMessage("Name needs three letters");
                }
            }
        }

        /// <summary>
        /// An empty subclass, which gives the back-navigation test a concrete page to render.
        /// </summary>
        public class HistoryPage : PrivezoPageComponent
        {
        }
    }
}
