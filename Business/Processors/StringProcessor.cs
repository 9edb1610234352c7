using System.Text;
using NFTMarket.Customer.Web.Shared.Enums;

namespace NFTMarket.Customer.Web.Client.Business.Processors
{
    /// <summary>
    /// String helpers: wallet addresses, base64 and share links.
    /// </summary>
    public static class StringProcessor
    {
        /// <summary>
        /// First 6 and last 4 characters of a long address, for example "GABCDE...WXYZ".
        /// </summary>
        public static string ShortenWalletAddress(string? address)
        {
            if (string.IsNullOrEmpty(address) || address.Length <= 13)
                return address ?? string.Empty;

            return $"{address[..6]}...{address[^4..]}";
        }

        /// <summary>
        /// Decodes base64 into UTF-8 text.
        /// </summary>
        public static string Base64Decode(string base64)
            => Encoding.UTF8.GetString(Convert.FromBase64String(base64));

        // The share type names what is shared; the links have the same form for each.

        public static string SocialMediaTwitter(ShareType shareType, string url, string message)
            => $"https://twitter.com/intent/tweet?text={Uri.EscapeDataString(message ?? string.Empty)}&url={Uri.EscapeDataString(url)}";

        public static string SocialMediaFacebook(string url)
            => $"https://www.facebook.com/sharer/sharer.php?u={Uri.EscapeDataString(url)}";

        public static string SocialMediaTelegram(ShareType shareType, string url, string message)
            => $"https://t.me/share/url?url={Uri.EscapeDataString(url)}&text={Uri.EscapeDataString(message ?? string.Empty)}";
    }
}
