using System;

namespace Services
{
    /// <summary>
    /// Values kept between runs of the app.
    /// </summary>
    public interface IStorage
    {
        string LoadString(string key, string defaultValue);
        /// <summary>
        /// Null removes the key.
        /// </summary>
        void SaveString(string key, string value);
        /// <summary>
        /// 0 for a missing key.
        /// </summary>
        double LoadDouble(string key);
        void SaveDouble(string key, double value);
        bool LoadBool(string key, bool defaultValue);
        void SaveBool(string key, bool value);
        DateTimeOffset LoadDateTime(string key, DateTimeOffset defaultValue);
        void SaveDateTime(string key, DateTimeOffset value);
    }
}
