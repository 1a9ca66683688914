/*
 * Turns .NET values into JSON text and back. Encode walks a value recursively through Write,
 * appending to one StringBuilder. Decode parses the text with JsonDocument, and Read builds an
 * instance of the asked type from that tree, recursing into members and items. Both directions
 * take an object's keys from Members, so a class encoded with LowerCaseFirst decodes back from the
 * same keys. An object-typed target goes through ReadAny, which keeps only the JSON shape.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace AKJson
{
    /// <summary>
    /// The app's JSON: an object's public instance fields and properties are its keys, named by
    /// the class's SerializableModes. Decoding keeps the initial value of a member whose key is
    /// missing or whose value does not fit, and skips unknown keys.
    /// </summary>
    public static class Json
    {
        /// <summary>
        /// Escapes only what JSON needs, so text stays readable.
        /// </summary>
        private static readonly JsonSerializerOptions Plain = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string Encode(object? value)
        {
            var sb = new StringBuilder();
            Write(sb, value);
            return sb.ToString();
        }

        public static T Decode<T>(string json)
        {
            // Parse throws on text that is not JSON; the document is disposed on return, so Read
            // copies values out instead of keeping elements.
            using var document = JsonDocument.Parse(json);
            return (T)Read(document.RootElement, typeof(T))!;
        }

        private static void Write(StringBuilder sb, object? value)
        {
            // Case order matters: string, Enum and IDictionary come before the IFormattable and
            // IEnumerable cases they also match, so a string is not written as an array of chars
            // and a dictionary not as a list of entries.
            switch (value)
            {
                case null:
                    sb.Append("null");
                    break;
                case string s:
                    sb.Append(JsonSerializer.Serialize(s, Plain));
                    break;
                case bool b:
                    sb.Append(b ? "true" : "false");
                    break;
                // Enums are written by name, so a value Good becomes "Good"; Read accepts that
                // name in any case, or a number.
                case Enum e:
                    sb.Append(JsonSerializer.Serialize(e.ToString(), Plain));
                    break;
                // Only primitive numbers and decimal land here, written with the invariant culture
                // so 1.5 stays 1.5 under a comma culture; other IFormattable values such as
                // DateTime fall through to the object case.
                case IFormattable number when value.GetType().IsPrimitive || value is decimal:
                    sb.Append(number.ToString(null, CultureInfo.InvariantCulture));
                    break;
                case IDictionary dictionary:
                    sb.Append('{');
                    var first = true;
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        if (!first)
                            sb.Append(',');
                        first = false;
                        // Keys are converted with the invariant culture, so an int key 3 becomes
                        // "3".
                        sb.Append(JsonSerializer.Serialize(Convert.ToString(entry.Key, CultureInfo.InvariantCulture), Plain));
                        sb.Append(':');
                        Write(sb, entry.Value);
                    }
                    sb.Append('}');
                    break;
                case IEnumerable list:
                    sb.Append('[');
                    var firstItem = true;
                    foreach (var item in list)
                    {
                        if (!firstItem)
                            sb.Append(',');
                        firstItem = false;
                        Write(sb, item);
                    }
                    sb.Append(']');
                    break;
                default:
                    sb.Append('{');
                    var firstMember = true;
                    // Any other value becomes a JSON object of its members, in Members' order:
                    // fields first, then properties.
                    foreach (var (key, member) in Members(value.GetType()))
                    {
                        if (!firstMember)
                            sb.Append(',');
                        firstMember = false;
                        sb.Append(JsonSerializer.Serialize(key, Plain));
                        sb.Append(':');
                        Write(sb, member is FieldInfo field ? field.GetValue(value) : ((PropertyInfo)member).GetValue(value));
                    }
                    sb.Append('}');
                    break;
            }
        }

        /// <summary>
        /// Public instance fields and readable properties, with their keys.
        /// </summary>
        private static IEnumerable<(string Key, MemberInfo Member)> Members(Type type)
        {
            // The modes come from the type's SerializableAttribute; without one the keys are the
            // member names as written.
            var modes = type.GetCustomAttribute<SerializableAttribute>()?.Modes ?? SerializableModes.None;
            var members = type.GetFields(BindingFlags.Public | BindingFlags.Instance).Cast<MemberInfo>()
                .Concat(type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(it => it.CanRead && it.GetIndexParameters().Length == 0));
            foreach (var member in members)
            {
                var name = member.Name;
                // Only the first character is lowered: "UserId" becomes "userId", and an already
                // lower-case name stays as it is.
                if (modes.HasFlag(SerializableModes.LowerCaseFirst))
                    name = char.ToLowerInvariant(name[0]) + name[1..];
                yield return (name, member);
            }
        }

        private static object? Read(JsonElement element, Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type);
            // A JSON null gives default for a non-nullable value type (0 for int, false for bool)
            // and null otherwise, so a member set from null is cleared, not kept.
            if (element.ValueKind == JsonValueKind.Null)
                return type.IsValueType && underlying == null ? Activator.CreateInstance(type) : null;
            type = underlying ?? type;

            if (type == typeof(object))
                return ReadAny(element);
            // A non-string value read into a string keeps its raw text, so 42 becomes "42" and an
            // object its JSON.
            if (type == typeof(string))
                return element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();
            // A quoted "true" or "false" is accepted; bool.Parse throws FormatException on any
            // other text.
            if (type == typeof(bool))
                return element.ValueKind == JsonValueKind.String ? bool.Parse(element.GetString()!) : element.GetBoolean();
            if (type.IsEnum)
                return element.ValueKind == JsonValueKind.Number
                    ? Enum.ToObject(type, element.GetInt64())
                    : Enum.Parse(type, element.GetString()!, true);
            if (type.IsPrimitive || type == typeof(decimal))
            {
                // Numbers may come quoted. Each is parsed as double and then converted, so 3.7
                // read into an int gives 4 (Convert rounds to nearest, even on a tie), and a value
                // outside the target's range throws OverflowException.
                var text = element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();
                return Convert.ChangeType(double.Parse(text!, NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            }
            if (type.IsArray)
            {
                var itemType = type.GetElementType()!;
                // Items are read first so the typed array can be created with the exact count.
                var items = element.EnumerateArray().Select(it => Read(it, itemType)).ToList();
                var array = Array.CreateInstance(itemType, items.Count);
                for (var i = 0; i < items.Count; i++)
                    array.SetValue(items[i], i);
                return array;
            }
            if (typeof(IDictionary).IsAssignableFrom(type))
            {
                // Values take the dictionary's second type argument; keys are always the JSON
                // property names, so the key type must take a string, and a repeated name
                // overwrites the earlier value.
                var valueType = type.IsGenericType ? type.GetGenericArguments()[1] : typeof(object);
                var dictionary = (IDictionary)Activator.CreateInstance(type)!;
                foreach (var property in element.EnumerateObject())
                    dictionary[property.Name] = Read(property.Value, valueType);
                return dictionary;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                // Needs a parameterless constructor; items take the first generic argument, or
                // object for a non-generic list.
                var itemType = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
                var list = (IList)Activator.CreateInstance(type)!;
                foreach (var item in element.EnumerateArray())
                    list.Add(Read(item, itemType));
                return list;
            }

            // At the root this exception reaches Decode's caller; for a member it is caught below
            // and the member keeps its value.
            if (element.ValueKind != JsonValueKind.Object)
                throw new InvalidOperationException($"{element.ValueKind} is not a {type.Name}");
            // true allows a non-public parameterless constructor; the values it sets are the ones
            // kept for missing or failed keys.
            var result = Activator.CreateInstance(type, true)!;
            // When two members share a key the first wins, and fields come before properties.
            var members = Members(type).GroupBy(it => it.Key).ToDictionary(it => it.Key, it => it.First().Member);
            foreach (var property in element.EnumerateObject())
            {
                if (!members.TryGetValue(property.Name, out var member))
                    continue;
                try
                {
                    // Read-only properties are passed over silently, and a failure anywhere in a
                    // nested value, such as one bad item in a list, drops the whole member.
                    if (member is FieldInfo field)
                        field.SetValue(result, Read(property.Value, field.FieldType));
                    else if (member is PropertyInfo { CanWrite: true } writable)
                        writable.SetValue(result, Read(property.Value, writable.PropertyType));
                }
                catch (Exception e) when (e is InvalidOperationException or FormatException or ArgumentException or OverflowException or InvalidCastException or KeyNotFoundException)
                {
                    // A value of another type than the member's: the member keeps its value.
                }
            }
            return result;
        }

        /// <summary>
        /// Objects as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, numbers as
        /// long or double.
        /// </summary>
        private static object? ReadAny(JsonElement element) => element.ValueKind switch
        {
            JsonValueKind.Object => element.EnumerateObject().ToDictionary(it => it.Name, it => ReadAny(it.Value)),
            JsonValueKind.Array => element.EnumerateArray().Select(ReadAny).ToList(),
            JsonValueKind.String => element.GetString(),
            JsonValueKind.Number => element.TryGetInt64(out var l) ? (object)l : element.GetDouble(),
            JsonValueKind.True => true,
            JsonValueKind.False => false,
            _ => null
        };
    }
}
