/*
 * Renders a "Wallets" toggle button above a list with one row each for Stellar, Ethereum and
 * Polygon. After the first render the component loads the user's wallets from
 * "api/profile/wallets" and renders again. A chain with a wallet shows its shortened public key
 * and a copy icon, and both copy the full key and show a toast. A chain without one shows an "Add
 * … Wallet" link that navigates to that chain's login page. The button flips CssActive, which is
 * appended to the list's class to mark it open or closed.
 */
using Humanizer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using NFTMarket.Customer.Web.Client.Business.DataClients;
using NFTMarket.Customer.Web.Client.Business.Processors;
using NFTMarket.Customer.Web.Client.Razor.Globals.Enums;
using NFTMarket.Customer.Web.Shared.Enums;
using NFTMarket.Customer.Web.Shared.Models.Api.Profile;
using System.Text;

namespace NFTMarket.Customer.Web.Client.Razor.Components;

public class PrivezoDropDownMenuChains : PrivezoControlBase
{
  [Inject]
  public NavigationManager NavManager { get; set; }

  [Inject]
  protected IDataClient ApiDataClient { get; set; }

  [Parameter]
  public RenderFragment DropDownMenu { get; set; }

  [Parameter]
  public DropDownMenuSize MenuSize { get; set; } = DropDownMenuSize.Normal;

  [Parameter]
  public DropDownMenuAlign MenuAlign { get; set; } = DropDownMenuAlign.Right;

  /// <summary>
  /// Null until the first-render fetch finishes; HasWallet treats null and an empty list the same,
  /// as no wallets.
  /// </summary>
  protected List<WalletModel> Wallets { get; set; }

  public ElementReference Element { get; set; }

  public ElementReference ElementButton { get; set; }

  protected string CssClass { get; set; }

  protected string CssMenuAlign { get; set; }

  /// <summary>
  /// Holds "active" while the list is open and an empty string (or null before the first click)
  /// while it is closed.
  /// </summary>
  public string CssActive { get; set; }

  protected override async Task OnAfterRenderAsync(bool firstRender)
  {
    // Loading runs once per component instance, after the first paint, so that paint shows every
    // row as an "Add … Wallet" link.
    if (firstRender)
    {
      Wallets = await ApiDataClient.Get<List<WalletModel>>("api/profile/wallets");
      // Assigning Wallets inside OnAfterRenderAsync does not by itself schedule another render, so
      // this call is what makes the loaded wallets appear.
      StateHasChanged();
    }

    await base.OnAfterRenderAsync(firstRender);
  }

  protected override void OnInitialized()
  {
    // The size picks the button classes; for example Small gives "btn btn-sm " and Normal gives
    // "btn ", each with a trailing space from the loop below.
    List<string> list = new List<string> { "btn" };
    switch (MenuSize)
    {
      case DropDownMenuSize.Small:
        list.Add("btn-sm");
        break;

      case DropDownMenuSize.Large:
        list.Add("btn-lg");
        break;
    }

    StringBuilder stringBuilder = new StringBuilder();
    foreach (string item in list)
    {
      stringBuilder.Append($"{item} ");
    }

    CssClass = stringBuilder.ToString();
    // Right maps to "dropdown-menu-right" and Left to an empty string; any other value leaves
    // CssMenuAlign unassigned.
    switch (MenuAlign)
    {
      case DropDownMenuAlign.Left:
        CssMenuAlign = string.Empty;
        break;

      case DropDownMenuAlign.Right:
        CssMenuAlign = "dropdown-menu-right";
        break;
    }
  }

  public async Task ToggleMenu()
  {
    // Null, empty and whitespace all count as closed, so the first click always opens the list.
    if (string.IsNullOrWhiteSpace(CssActive))
    {
      CssActive = "active";
    }
    else
    {
      CssActive = string.Empty;
    }
  }

  private async Task CopyWalletAddress(Blockchain chain, string walletPublicKey)
  {
    // The clipboard gets the full key rather than the shortened text shown in the row; the toast
    // reads, for example, "Polygon address copied".
    await InteropProc.CopyClipboard(walletPublicKey);
    await ComponentsProc.ShowToast(ToastType.Info, chain.Humanize() + " address copied");
  }

  private bool HasWallet(Blockchain chain)
  {
    if (Wallets == null || !Wallets.Any())
    {
      return false;
    }

    // This only reports whether a match exists; the render tree then takes the first matching
    // wallet in list order.
    return Wallets.Any((WalletModel a) => a.Chain == chain);
  }

  private void AddWallet(Blockchain chain)
  {
    // Flips CssActive before leaving, so a list that was open is marked closed; Stellar, for
    // example, navigates to "/login/Stellar".
    ToggleMenu();
    NavManager.NavigateTo("/login/" + chain.Humanize());
  }

  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    // Sequence numbers must stay fixed per source position and unique in this method, because
    // Blazor's diff uses them to match old and new frames; new elements need new numbers.
    builder.OpenElement(0, "button");
    builder.AddAttribute(1, "class", "wallet-id-inner slide-toggle");
    builder.AddAttribute(2, "type", "button");
    builder.AddAttribute(3, "data-container", "toggle-1");
    // An EventCallback created with this as receiver re-renders the component after the handler
    // runs, which is how the new CssActive value reaches the list's class.
    builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleMenu));
    builder.AddMarkupContent(5, "<span class=\"text\">Wallets</span>\n    <i class=\"toggle-icon icon icon-down-arrow\"></i>");
    builder.CloseElement();
    builder.AddMarkupContent(6, "\n\n");
    builder.OpenElement(7, "ul");
    // CssActive is concatenated directly, so a closed list renders with a trailing space and no
    // "active" class.
    builder.AddAttribute(8, "class", "other-wallets list-unstyled toggle-container " + CssActive);
    builder.AddAttribute(9, "id", "toggle-1");
    builder.AddElementReferenceCapture(10, value => Element = value);

    builder.OpenElement(11, "li");
    builder.OpenElement(12, "button");
    builder.AddAttribute(13, "class", "dropdown-item");
    builder.AddAttribute(14, "type", "button");
    builder.AddMarkupContent(15, "<span class=\"connected-blockchain\"><i class=\"icon icon-stellar\"></i></span>");
    // Because HasWallet returned true, the FirstOrDefault below always finds a wallet, so wallet
    // is not null inside this branch.
    if (HasWallet(Blockchain.Stellar))
    {
      WalletModel wallet = Wallets.FirstOrDefault(a => a.Chain == Blockchain.Stellar);
      builder.OpenElement(16, "span");
      builder.AddAttribute(17, "class", "dropdown-text");
      // The shortened address and the copy icon both copy the same full public key.
      builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CopyWalletAddress(Blockchain.Stellar, wallet.PublicKey)));
      builder.AddContent(19, StringProcessor.ShortenWalletAddress(wallet.PublicKey));
      builder.CloseElement();
      builder.AddMarkupContent(20, "\n                ");
      builder.OpenElement(21, "span");
      builder.AddAttribute(22, "class", "wallet-id-copy");
      builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CopyWalletAddress(Blockchain.Stellar, wallet.PublicKey)));
      builder.AddMarkupContent(24, "<i class=\"icon icon-copy-2-2\"></i>");
      builder.CloseElement();
    }
    else
    {
      // This branch uses its own sequence numbers so the diff treats switching between "add" and
      // "connected" as different content.
      builder.OpenElement(25, "span");
      builder.AddAttribute(26, "class", "dropdown-text");
      builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddWallet(Blockchain.Stellar)));
      builder.AddContent(28, "Add Stellar Wallet");
      builder.CloseElement();
    }

    builder.CloseElement();
    builder.CloseElement();
    builder.AddMarkupContent(29, "\n    ");

    builder.OpenElement(30, "li");
    builder.OpenElement(31, "button");
    builder.AddAttribute(32, "class", "dropdown-item");
    builder.AddAttribute(33, "type", "button");
    builder.AddMarkupContent(34, "<span class=\"connected-blockchain\"><i class=\"icon icon-eth\"></i></span>");
    // The Ethereum row repeats the Stellar layout with its own sequence range; this branch adds no
    // whitespace markup between its two spans.
    if (HasWallet(Blockchain.Ethereum))
    {
      WalletModel wallet = Wallets.FirstOrDefault(a => a.Chain == Blockchain.Ethereum);
      builder.OpenElement(35, "span");
      builder.AddAttribute(36, "class", "dropdown-text");
      builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CopyWalletAddress(Blockchain.Ethereum, wallet.PublicKey)));
      builder.AddContent(38, StringProcessor.ShortenWalletAddress(wallet.PublicKey));
      builder.CloseElement();
      builder.OpenElement(39, "span");
      builder.AddAttribute(40, "class", "wallet-id-copy");
      builder.AddAttribute(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CopyWalletAddress(Blockchain.Ethereum, wallet.PublicKey)));
      builder.AddMarkupContent(42, "<i class=\"icon icon-copy-2-2\"></i>");
      builder.CloseElement();
    }
    else
    {
      builder.OpenElement(43, "span");
      builder.AddAttribute(44, "class", "dropdown-text");
      builder.AddAttribute(45, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddWallet(Blockchain.Ethereum)));
      builder.AddContent(46, " Add Ethereum Wallet");
      builder.CloseElement();
    }

    builder.CloseElement();
    builder.CloseElement();
    builder.AddMarkupContent(47, "\n    ");

    builder.OpenElement(48, "li");
    builder.OpenElement(49, "button");
    builder.AddAttribute(50, "class", "dropdown-item");
    builder.AddAttribute(51, "type", "button");
    builder.AddMarkupContent(52, "<span class=\"connected-blockchain\"><i class=\"icon icon-polygon\"></i></span>");
    // The Polygon row follows the same pattern, using sequence numbers 53 through 65.
    if (HasWallet(Blockchain.Polygon))
    {
      WalletModel wallet = Wallets.FirstOrDefault(a => a.Chain == Blockchain.Polygon);
      builder.OpenElement(53, "span");
      builder.AddAttribute(54, "class", "dropdown-text");
      builder.AddAttribute(55, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CopyWalletAddress(Blockchain.Polygon, wallet.PublicKey)));
      builder.AddContent(56, StringProcessor.ShortenWalletAddress(wallet.PublicKey));
      builder.CloseElement();
      builder.AddMarkupContent(57, "\n                ");
      builder.OpenElement(58, "span");
      builder.AddAttribute(59, "class", "wallet-id-copy");
      builder.AddAttribute(60, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CopyWalletAddress(Blockchain.Polygon, wallet.PublicKey)));
      builder.AddMarkupContent(61, "<i class=\"icon icon-copy-2-2\"></i>");
      builder.CloseElement();
    }
    else
    {
      builder.OpenElement(62, "span");
      builder.AddAttribute(63, "class", "dropdown-text");
      builder.AddAttribute(64, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddWallet(Blockchain.Polygon)));
      builder.AddContent(65, "Add Polygon Wallet ");
      builder.CloseElement();
    }

    builder.CloseElement();
    builder.CloseElement();
    // Closes the ul opened at sequence 7; the two closes before it end the Polygon button and li.
    builder.CloseElement();
  }
}
