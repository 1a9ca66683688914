/*
 * Keeps settings in an in-memory dictionary of strings, so typed values round-trip through text as
 * they would in persisted storage. Every typed Load and Save goes through LoadString and
 * SaveString, which lock the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Services;

namespace CalroVio.Tests.Helpers;

/// <summary>
/// IStorage kept in a dictionary, as text like the app's own.
/// </summary>
public class MemoryStorage : IStorage
{
    public readonly Dictionary<string, string> Values = new();

    public string LoadString(string key, string defaultValue)
    {
        lock (Values)
            return Values.TryGetValue(key, out var value) ? value : defaultValue;
    }

    public void SaveString(string key, string value)
    {
        lock (Values)
        {
            // A null value deletes the key, so a later load returns the caller's default.
            if (value == null)
                Values.Remove(key);
            else
                Values[key] = value;
        }
    }

    /// <summary>
    /// A missing key reads as "0", so LoadDouble returns 0. Invariant culture stops "2.5" being
    /// read as 25 under a comma-decimal locale.
    /// </summary>
    public double LoadDouble(string key) => double.Parse(LoadString(key, "0"), CultureInfo.InvariantCulture);
    public void SaveDouble(string key, double value) => SaveString(key, value.ToString(CultureInfo.InvariantCulture));
    public bool LoadBool(string key, bool defaultValue) => bool.Parse(LoadString(key, defaultValue.ToString()));
    public void SaveBool(string key, bool value) => SaveString(key, value.ToString());
    /// <summary>
    /// A null default lets a missing key fall back to defaultValue without parsing. The "O" format
    /// in SaveDateTime keeps the offset, so the round trip is exact.
    /// </summary>
    public DateTimeOffset LoadDateTime(string key, DateTimeOffset defaultValue) => LoadString(key, null) is { } value ? DateTimeOffset.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
    public void SaveDateTime(string key, DateTimeOffset value) => SaveString(key, value.ToString("O"));
}
