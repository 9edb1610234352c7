/*
 * Wraps a Syncfusion dropdown list. The parameters set its width, popup width, placeholder and
 * items. OnChange copies the chosen value into SelectedValue and raises both SelectedValueChanged
 * and ValueChanged, so either binding style receives it.
 */
using Microsoft.AspNetCore.Components;
using NFTMarket.Customer.Web.Client.Razor.Models;
using Syncfusion.Blazor.DropDowns;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public partial class PrivezoDropDownList
    {
        #region Properties

        [Parameter]
        public string Width { get; set; } = "150px";
        [Parameter]
        public string PopupWidth { get; set; } = "260px";

        [Parameter]
        public string Placeholder { get; set; }

        [Parameter]
        public string SelectedValue { get; set; }
        [Parameter]
        public EventCallback<string> SelectedValueChanged { get; set; }

        [Parameter]
        public List<DropdownListItem> ListItems { get; set; }

        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }

        /// <summary>
        /// A new dictionary is built on each read, passing the privezo-dropdown-btn class to the
        /// input as an extra attribute.
        /// </summary>
        public Dictionary<string, object> InputAttribs => new() { { "class", "privezo-dropdown-btn" } };

        #endregion

        #region Methods

        private async Task OnChange(ChangeEventArgs<string, DropdownListItem> args)
        {
            if (args != null)
            {
                this.SelectedValue = args.Value;

                // Called even when no delegate is bound; an EventCallback without a delegate
                // completes without doing anything.
                await SelectedValueChanged.InvokeAsync(this.SelectedValue);
            }

            //for two way binding for value
            if (ValueChanged.HasDelegate && args != null)
            {
                await ValueChanged.InvokeAsync(args.Value);
            }
        }
        #endregion
    }
}
