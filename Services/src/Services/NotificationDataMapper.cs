using System.Collections.Generic;
using System.Text.Json;

namespace Services
{
    /// <summary>
    /// The JSON form in which notifications are stored and passed in intents.
    /// </summary>
    public static class NotificationDataMapper
    {
        public static string Encode<T>(T value) => JsonSerializer.Serialize(value);

        /// <summary>
        /// Null for null, empty or unreadable text.
        /// </summary>
        public static T? Decode<T>(string? json) where T : class
        {
            if (string.IsNullOrEmpty(json))
                return null;
            try
            {
                return JsonSerializer.Deserialize<T>(json);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// An empty list where Decode gives null.
        /// </summary>
        public static List<T> DecodeList<T>(string? json) where T : class => Decode<List<T>>(json) ?? new List<T>();
    }
}
