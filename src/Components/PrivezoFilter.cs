/*
 * Renders a collapsible filter section: a titled button above a panel that holds the caller's
 * Controls fragment. Each click flips IsShown, updates the button's "collapsed" class to match,
 * and asks ComponentsProc.AccordionToggle to expand or collapse the panel through its element
 * reference.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;

namespace NFTMarket.Customer.Web.Client.Razor.Components;

public class PrivezoFilter : PrivezoControlBase
{
  [Parameter]
  public RenderFragment Controls { get; set; }

  [Parameter]
  public string Title { get; set; }

  [Parameter]
  public string Class { get; set; }

  /// <summary>
  /// Generated once per instance: "fl" followed by the 32 hex digits of a GUID in "N" format,
  /// giving each filter section its own id.
  /// </summary>
  public string FilterId { get; } = $"fl{Guid.NewGuid():N}";

  public string ItemId { get; } = $"flIt{Guid.NewGuid():N}";

  public ElementReference ElementButton { get; set; }

  public ElementReference Element { get; set; }

  private bool IsShown { get; set; }

  /// <summary>
  /// Starts as "collapsed" to match IsShown being false, so the section first renders closed.
  /// </summary>
  private string CollapsedCss { get; set; } = "collapsed";

  public async Task ToggleMenu()
  {
    // The flag and the class change before the JavaScript call, so the class reflects the new
    // state even while the panel is still animating.
    IsShown = !IsShown;
    CollapsedCss = (IsShown ? string.Empty : "collapsed");
    await ComponentsProc.AccordionToggle(Element);
  }

  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    builder.OpenElement(0, "div");
    // A null Class renders as "group-item " because string concatenation treats null as empty.
    builder.AddAttribute(1, "class", "group-item " + Class);
    builder.AddAttribute(2, "id", FilterId);
    builder.OpenElement(3, "button");
    builder.AddAttribute(4, "class", "accordion-button title-wrapper " + CollapsedCss);
    builder.AddAttribute(5, "type", "button");
    builder.AddAttribute(6, "data-bs-toggle", "collapse");
    builder.AddAttribute(7, "aria-expanded", "false");
    builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleMenu));
    builder.AddElementReferenceCapture(9, value => ElementButton = value);
    builder.OpenElement(10, "span");
    builder.AddAttribute(11, "class", "title");
    builder.AddContent(12, Title);
    builder.CloseElement();
    builder.CloseElement();
    builder.AddMarkupContent(13, "\n    ");
    builder.OpenElement(14, "div");
    builder.AddAttribute(15, "class", "accordion-collapse collapse");
    // This captured reference is what ToggleMenu hands to AccordionToggle, so the panel must be
    // rendered before the first click.
    builder.AddElementReferenceCapture(16, value => Element = value);
    builder.OpenElement(17, "div");
    builder.AddAttribute(18, "class", "item-content");
    builder.AddContent(19, Controls);
    builder.CloseElement();
    builder.CloseElement();
    builder.CloseElement();
  }
}
