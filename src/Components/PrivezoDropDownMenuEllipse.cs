/*
 * Renders an icon-only button that opens a dropdown list filled with the caller's DropDownMenu
 * fragment. Alignment comes from MenuAlign and is computed once in OnInitialized. A click passes
 * the captured button reference to ComponentsProc.DropdownToggle, which handles the opening and
 * closing. The list's own element reference is captured into Element.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using NFTMarket.Customer.Web.Client.Razor.Globals.Enums;
using System.Text;

namespace NFTMarket.Customer.Web.Client.Razor.Components;

public class PrivezoDropDownMenuEllipse : PrivezoControlBase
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
  /// CssClass and CssMenuAlign are computed from parameters once; this render tree uses only
  /// CssMenuAlign, on the list.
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
    // Right maps to "dropdown-menu-end" and Left to an empty string; any other value leaves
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
  /// Depends on ElementButton, which is captured during render; a click can only happen after that
  /// render, so the reference is already set.
  /// </summary>
  public async Task ToggleMenu()
  {
    await ComponentsProc.DropdownToggle(ElementButton);
  }

  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    builder.OpenElement(0, "div");
    builder.AddAttribute(1, "class", "dropdown dropdown--default");
    builder.OpenElement(2, "button");
    builder.AddAttribute(3, "class", "section-title-button");
    builder.AddAttribute(4, "data-bs-toggle", "dropdown");
    // In Bootstrap, "outside" closes the menu only on clicks outside it, so clicks on items inside
    // DropDownMenu leave it open.
    builder.AddAttribute(5, "data-bs-auto-close", "outside");
    builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleMenu));
    builder.AddElementReferenceCapture(7, value => ElementButton = value);
    builder.AddMarkupContent(8, "<i class=\"icon icon-menu-5\"></i>");
    builder.CloseElement();
    builder.AddMarkupContent(9, "\n    ");
    builder.OpenElement(10, "ul");
    // With Left alignment the class is "dropdown-menu " with a trailing space and no alignment
    // modifier.
    builder.AddAttribute(11, "class", "dropdown-menu " + CssMenuAlign);
    builder.AddElementReferenceCapture(12, value => Element = value);
    // The caller's fragment supplies the list items; a null fragment renders an empty list.
    builder.AddContent(13, DropDownMenu);
    builder.CloseElement();
    builder.CloseElement();
  }
}
