using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace NFTMarket.Customer.Web.Shared.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// The JSON name of a property: its [JsonPropertyName] if set, else the camel-cased name.
        /// It is also the key ToQuerystring writes the property under.
        /// </summary>
        public static string GetJsonProperty(this object model, string propertyName)
        {
            return model.GetType().GetProperty(propertyName)?.GetCustomAttribute<JsonPropertyNameAttribute>()?.Name
                ?? JsonNamingPolicy.CamelCase.ConvertName(propertyName);
        }

        /// <summary>
        /// Writes every set property that has a public getter and setter as "key=value" under its
        /// JSON name, joined with "&amp;" and without a leading "?". Null values, blank strings,
        /// false bools and empty lists are left out; a list gives one pair per item. Values are
        /// URL-escaped, enums written by name and numbers in the invariant culture.
        /// </summary>
        public static string ToQuerystring(this object model)
        {
            List<string> pairs = new();

            foreach (PropertyInfo property in model.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0)
                {
                    continue;
                }

                string key = Uri.EscapeDataString(model.GetJsonProperty(property.Name));
                object? value = property.GetValue(model);
                IEnumerable values = value is IEnumerable list and not string ? list : new[] { value };

                foreach (object? item in values)
                {
                    string? text = item switch
                    {
                        null or false => null,
                        true => "true",
                        _ => Convert.ToString(item, CultureInfo.InvariantCulture)
                    };

                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        pairs.Add($"{key}={Uri.EscapeDataString(text)}");
                    }
                }
            }

            return string.Join("&", pairs);
        }
    }
}
