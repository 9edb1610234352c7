// Stand-in for the third-party package Havit.Blazor.Components.Web.Bootstrap, written from this project's callers.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Havit.Blazor.Components.Web.Bootstrap
{
    /// <summary>
    /// Shows its content and, while InProgress, a Bootstrap spinner over it.
    /// </summary>
    public class HxProgressIndicator : ComponentBase
    {
        [Parameter]
        public bool InProgress { get; set; }

        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "position-relative");
            builder.AddContent(2, ChildContent);
            if (InProgress)
            {
                builder.AddMarkupContent(3, "<div class=\"position-absolute top-0 start-0 w-100 h-100 d-flex align-items-center justify-content-center bg-body bg-opacity-75\"><div class=\"spinner-border\" role=\"status\"></div></div>");
            }
            builder.CloseElement();
        }
    }
}
