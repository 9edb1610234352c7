/*
 * Renders an input field that opens a dropdown panel filled with the caller's DropDownMenu
 * fragment, with the panel's alignment set once from MenuAlign. Clicking the input passes its
 * captured element reference to ComponentsProc.DropdownToggle. The panel's reference is kept in
 * Element.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using NFTMarket.Customer.Web.Client.Razor.Globals.Enums;
using System.Text;

namespace NFTMarket.Customer.Web.Client.Razor.Components;

public class PrivezoDropDownSearch : PrivezoControlBase
{
  [Parameter]
  public RenderFragment DropDownMenu { get; set; }

  [Parameter]
  public DropDownMenuSize MenuSize { get; set; } = DropDownMenuSize.Normal;

  [Parameter]
  public DropDownMenuAlign MenuAlign { get; set; } = DropDownMenuAlign.Right;

  public ElementReference Element { get; set; }

  public ElementReference ElementButton { get; set; }

  protected string CssClass { get; set; }

  protected string CssMenuAlign { get; set; }

  /// <summary>
  /// The size and alignment classes are built once here; the render tree reads only the alignment.
  /// </summary>
  protected override void OnInitialized()
  {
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
    // Right gives "dropdown-menu-end" and Left an empty string; any other value leaves
    // CssMenuAlign unassigned.
    switch (MenuAlign)
    {
      case DropDownMenuAlign.Left:
        CssMenuAlign = string.Empty;
        break;

      case DropDownMenuAlign.Right:
        CssMenuAlign = "dropdown-menu-end";
        break;
    }
  }

  /// <summary>
  /// Receives the input's reference, not the panel's; it is captured during render, before any
  /// click can reach this handler.
  /// </summary>
  public async Task ToggleMenu()
  {
    await ComponentsProc.DropdownToggle(ElementButton);
  }

  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    builder.OpenElement(0, "div");
    builder.AddAttribute(1, "class", "dropdown dropdown--default");
    // The input has no type attribute, so the browser treats it as a text box; the same element
    // acts as both search field and dropdown trigger.
    builder.OpenElement(2, "input");
    builder.AddAttribute(3, "class", "section-title-button");
    builder.AddAttribute(4, "data-bs-toggle", "dropdown");
    // Bootstrap's "outside" setting keeps the panel open while the user clicks inside it.
    builder.AddAttribute(5, "data-bs-auto-close", "outside");
    builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleMenu));
    builder.AddElementReferenceCapture(7, value => ElementButton = value);
    builder.CloseElement();
    builder.AddMarkupContent(8, "\n    ");
    builder.OpenElement(9, "div");
    // The panel is a div rather than a list, so DropDownMenu can hold any markup, not only li
    // items.
    builder.AddAttribute(10, "class", "dropdown-menu " + CssMenuAlign);
    builder.AddElementReferenceCapture(11, value => Element = value);
    builder.AddContent(12, DropDownMenu);
    builder.CloseElement();
    builder.CloseElement();
  }
}
