using System.Globalization;
using System.Web;
using Microsoft.AspNetCore.Components;

namespace NFTMarket.Customer.Web.Client.Business.Extensions
{
    public static class NavigationManagerExtensions
    {
        /// <summary>
        /// Reads <paramref name="key"/> from the current address's query as bool, an enum (by name,
        /// any case), string, List&lt;string&gt; (every value of a repeated key) or decimal
        /// (invariant), nullable or not. False, with default, when the key is missing or its value
        /// does not parse.
        /// </summary>
        public static bool TryGetQueryString<T>(this NavigationManager navManager, string key, out T value)
        {
            value = default!;

            string[]? values = HttpUtility.ParseQueryString(navManager.ToAbsoluteUri(navManager.Uri).Query).GetValues(key);
            if (values == null || values.Length == 0)
                return false;

            string text = values[0];
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            object? parsed = null;

            if (type == typeof(string))
                parsed = text;
            else if (type == typeof(List<string>))
                parsed = values.ToList();
            else if (type == typeof(bool) && bool.TryParse(text, out bool b))
                parsed = b;
            else if (type == typeof(decimal) && decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal d))
                parsed = d;
            else if (type.IsEnum && Enum.TryParse(type, text, true, out object? e))
                parsed = e;

            if (parsed == null)
                return false;

            value = (T)parsed;
            return true;
        }
    }
}
