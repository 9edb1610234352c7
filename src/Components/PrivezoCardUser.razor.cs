/*
 * Code-behind for a user card component that takes a UserGridModel to show and holds an element
 * reference the markup can bind.
 */
using Microsoft.AspNetCore.Components;
using NFTMarket.Customer.Web.Shared.Models.Api.Nfts;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    public partial class PrivezoCardUser
    {
        #region Parameters

        [Parameter]
        public UserGridModel Model { get; set; }

        #endregion

        #region Properties

        public ElementReference Element { get; set; }

        #endregion
    }
}
