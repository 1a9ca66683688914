/*
 * Wraps IStorage as typed settings: every property reads and writes a string under a fixed key,
 * turning flags, numbers and JSON into strings and back. Missing or unparsable values fall back to
 * defaults of 0, false or null, so a fresh install needs no setup.
 */
using Services;
using Utils;

namespace Misalio
{
    public class Cfg
    {
        private readonly IStorage _storage;
        
        public static readonly string AppleId = "YOUR_APPLE_APP_ID";
        internal static readonly string GooglePackageId = "com.misalio.misalio";

        /// <summary>
        /// Whole seconds between local DateTime.Now and 1970-01-01, with the fraction dropped by
        /// the cast.
        /// </summary>
        internal static long CurrentTimestamp => (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;

        public Cfg(IStorage storage)
        {
            _storage = storage;
        }

        /// <summary>
        /// The storage is inverted here: no stored value means true. Setting false writes "false",
        /// and setting true removes the marker by saving null.
        /// </summary>
        internal bool FirstRun
        {
            get => _storage.LoadString("SearchPage.FirstRun", null).IsEmpty();
            set => _storage.SaveString("SearchPage.FirstRun", value ? null : "false");
        }

        public string MarketRef
        {
            get => _storage.LoadString("InstallReferrerBroadcastReceiver.INSTALL_REFERRER", null);
            set => _storage.SaveString("InstallReferrerBroadcastReceiver.INSTALL_REFERRER", value);
        }

        internal int RunNumber
        {
            get => int.TryParse(_storage.LoadString("Cfg.RunNumber", null), out var runNumber) ? runNumber : 0;
            set => _storage.SaveString("Cfg.RunNumber", value.ToString());
        }

        internal bool IsReviewed
        {
            // Presence flag: any non-empty stored string reads as true, and setting false saves
            // null.
            get => !_storage.LoadString("Cfg.IsReviewed", null).IsEmpty();
            set => _storage.SaveString("Cfg.IsReviewed", value ? "true" : null);
        }

        internal long ReviewEnabledTimestamp
        {
            // The value is written from a long but parsed with int.TryParse, so any stored value
            // outside the int range reads back as 0.
            get => int.TryParse(_storage.LoadString("Cfg.ReviewEnabledTimestamp", null), out var timestamp) ? timestamp : 0;
            set => _storage.SaveString("Cfg.ReviewEnabledTimestamp", value.ToString());
        }

        internal long LastNotNowTimestamp
        {
            get => int.TryParse(_storage.LoadString("Cfg.LastNotNowTimestamp", null), out var timestamp) ? timestamp : 0;
            set => _storage.SaveString("Cfg.LastNotNowTimestamp", value.ToString());
        }

        internal long LastNotNowRunNumber
        {
            get => int.TryParse(_storage.LoadString("Cfg.LastNotNowRunNumber", null), out var runNumber) ? runNumber : 0;
            set => _storage.SaveString("Cfg.LastNotNowRunNumber", value.ToString());
        }
        public string SharedBonusCode
        {
            get => _storage.LoadString("Cfg.SharedBonusCode", null);
            set => _storage.SaveString("Cfg.SharedBonusCode", value);
        }

        public string CartItemsJson
        {
            // Separate key from CartLegacyItemsJson; Cfg passes both through as raw strings and
            // never parses them.
            get => _storage.LoadString("Cart.Items", null);
            set => _storage.SaveString("Cart.Items", value);
        }

        public string CartLegacyItemsJson
        {
            get => _storage.LoadString("CartItem.All", null);
            set => _storage.SaveString("CartItem.All", value);
        }
        
        public bool Checkout_IsPaypalMethod
        {
            // The key is the property name itself, unlike the dotted keys above, so renaming the
            // property changes where the value is stored.
            get => !_storage.LoadString(nameof(Checkout_IsPaypalMethod), null).IsEmpty();
            set => _storage.SaveString(nameof(Checkout_IsPaypalMethod), value ? "true" : null);
        }
    }
}
