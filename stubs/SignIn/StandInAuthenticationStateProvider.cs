// Stands in for the marketplace's sign-in service, which can't be had: asks the server stand-in
// who is signed in, and stores the wallet each chain was signed in with, as the real sign-in does.
using System.Security.Claims;
using System.Text.Json;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using NFTMarket.Customer.Web.Shared.Enums;

namespace NFTMarket.Customer.Web.Client.SignIn
{
    /// <summary>
    /// Signed in when <c>api/auth/me</c> answers a user; anonymous when it answers nothing.
    /// </summary>
    public class StandInAuthenticationStateProvider : AuthenticationStateProvider
    {
        /// <summary>
        /// The local storage key of each chain's wallet and the wallet the stand-in signs in with.
        /// </summary>
        private static readonly (string Key, WalletLogin Wallet)[] ActiveWallets =
        {
            ("StellActiveWallet", WalletLogin.Rabet),
            ("EthActiveWallet", WalletLogin.MetaMask),
            ("PolyActiveWallet", WalletLogin.MetaMask)
        };

        private readonly HttpClient _http;
        private readonly ILocalStorageService _localStorage;

        public StandInAuthenticationStateProvider(HttpClient http, ILocalStorageService localStorage)
        {
            _http = http;
            _localStorage = localStorage;
        }

        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            using HttpResponseMessage response = await _http.GetAsync("api/auth/me");
            response.EnsureSuccessStatusCode();
            string json = await response.Content.ReadAsStringAsync();
            SignedInUser? user = string.IsNullOrWhiteSpace(json) ? null : JsonSerializer.Deserialize<SignedInUser>(json, JsonSerializerOptions.Web);

            if (user == null)
            {
                foreach ((string key, _) in ActiveWallets)
                {
                    await _localStorage.RemoveItemAsync(key);
                }
                return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()));
            }

            foreach ((string key, WalletLogin wallet) in ActiveWallets)
            {
                await _localStorage.SetItemAsync(key, wallet);
            }
            ClaimsIdentity identity = new(new[] { new Claim(ClaimTypes.Name, user.UserName) }, "StandInSignIn");
            return new AuthenticationState(new ClaimsPrincipal(identity));
        }

        private record SignedInUser(string UserName, string DisplayName);
    }
}
