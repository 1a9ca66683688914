/*
 * Keeps IStorage values in the private SharedPreferences file app_storage and commits every write
 * synchronously. Doubles and dates pass through SaveString as invariant-culture text, so a read
 * that cannot parse the text falls back to 0 or to the given default.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content;

namespace Services
{
    /// <summary>
    /// IStorage over the app's SharedPreferences; numbers and dates are kept as invariant text.
    /// </summary>
    public class AndroidStorage : IStorage
    {
        private readonly ISharedPreferences _preferences = Application.Context.GetSharedPreferences("app_storage", FileCreationMode.Private);

        public string LoadString(string key, string defaultValue) => _preferences.GetString(key, defaultValue);

        public void SaveString(string key, string value)
        {
            var editor = _preferences.Edit();
            // A null value removes the key, so a later LoadString returns its default.
            if (value == null)
                editor.Remove(key);
            else
                editor.PutString(key, value);
            editor.Commit();
        }

        public double LoadDouble(string key)
            => double.TryParse(LoadString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : 0;

        /// <summary>
        /// The round-trip R format keeps the full value; for example, 0.1 reads back as exactly
        /// 0.1.
        /// </summary>
        public void SaveDouble(string key, double value) => SaveString(key, value.ToString("R", CultureInfo.InvariantCulture));

        public bool LoadBool(string key, bool defaultValue) => _preferences.GetBoolean(key, defaultValue);

        public void SaveBool(string key, bool value) => _preferences.Edit().PutBoolean(key, value).Commit();

        public DateTimeOffset LoadDateTime(string key, DateTimeOffset defaultValue)
            => DateTimeOffset.TryParse(LoadString(key, null), CultureInfo.InvariantCulture, DateTimeStyles.None, out var value) ? value : defaultValue;

        /// <summary>
        /// The O format keeps the offset, and LoadDateTime parses it back.
        /// </summary>
        public void SaveDateTime(string key, DateTimeOffset value) => SaveString(key, value.ToString("O", CultureInfo.InvariantCulture));
    }
}
