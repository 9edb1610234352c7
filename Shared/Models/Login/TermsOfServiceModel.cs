namespace NFTMarket.Customer.Web.Shared.Models.Login
{
    public class TermsOfServiceModel
    {
        public bool IsCheckedAge { get; set; }
        public bool IsCheckedTosAgree { get; set; }

        /// <summary>
        /// True when both boxes are checked.
        /// </summary>
        public bool IsAgreed => IsCheckedAge && IsCheckedTosAgree;
    }
}
