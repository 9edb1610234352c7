/*
 * Code-behind for a dropdown menu whose button shows either a title or an icon over a render
 * fragment of items. Size and alignment come from enum parameters, and defaults give a
 * normal-size, right-aligned menu. Opening and closing go through the components processor, which
 * receives the button's element reference.
 */
using NFTMarket.Customer.Web.Client.Razor.Globals.Enums;
using Microsoft.AspNetCore.Components;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public partial class PrivezoDropDownMenu
    {
        #region Properties Parameters
        [Parameter]
        public RenderFragment DropDownMenu { get; set; }

        [Parameter]
        public string Title { get; set; } = "Action";

        [Parameter]
        public string CssClassContainer { get; set; } = "dropdown dropdown--default";

        [Parameter]
        public string CssClassButton { get; set; } = "section-title-button";

        [Parameter]
        public DropDownMenuSize MenuSize { get; set; } = DropDownMenuSize.Normal;

        [Parameter]
        public DropDownMenuAlign MenuAlign { get; set; } = DropDownMenuAlign.Right;

        [Parameter]
        public bool IsHideArrow { get; set; } = false;

        [Parameter]
        public bool IsIconOnly { get; set; } = false;

        [Parameter]
        public string Icon { get; set; }
        
        #endregion

        #region Properties Literals
        public ElementReference Element { get; set; }

        /// <summary>
        /// The markup binds this reference; ToggleMenu relies on it pointing at the rendered
        /// button.
        /// </summary>
        public ElementReference ElementButton { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// The open or closed state is kept outside this component; this method only asks the
        /// processor to toggle the menu for the referenced button.
        /// </summary>
        public async Task ToggleMenu()
        {
            await this.ComponentsProc.DropdownToggle(ElementButton);
        }
        #endregion Methods
    }
}
