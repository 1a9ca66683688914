/*
 * Holds the look of a notification (small icon, color, large-icon flag, channel and optional
 * custom layout ids) and builds a process-wide default from two sources. SetupDefaultStyle writes
 * the app's choices into StaticNotificationStorage and drops the cached default. GetDefaultStyle
 * rebuilds the default on its next call, taking each stored value first and falling back to the
 * application's manifest meta-data for icon, color and channel id. Both the manifest bundle and
 * the default style are cached in static fields.
 */
using System;
using Android.OS;
using Android.App;

namespace Services
{
    public class AndroidNotificationStyle
    {
        public int SmallIconResource { get; }
        public bool DisplayLargeAppIcon { get; }
        public int Color { get; }
        public string ChannelId { get; }
        public string ChannelName { get; }
        public string? ChannelDescOrNull { get; }
        public int CustomLayoutId { get; }
        public int CustomLayoutTitleId { get; }
        public int CustomLayoutBodyId { get; }


        public AndroidNotificationStyle(int smallIcon,
            int color,
            bool displayLargeAppIcon,
            string channelId,
            string channelName,
            string? channelDescOrNull,
            int customLayoutId,
            int customLayoutTitleId,
            int customLayoutBodyId)
        {
            SmallIconResource = smallIcon;
            Color = color;
            DisplayLargeAppIcon = displayLargeAppIcon;
            ChannelId = channelId;
            ChannelName = channelName;
            ChannelDescOrNull = channelDescOrNull;
            CustomLayoutId = customLayoutId;
            CustomLayoutTitleId = customLayoutTitleId;
            CustomLayoutBodyId = customLayoutBodyId;
        }

        /// <summary>
        /// Cached result of GetDefaultStyle; SetupDefaultStyle resets it to null so the next read
        /// picks up the new settings.
        /// </summary>
        private static AndroidNotificationStyle? _default;
        /// <summary>
        /// Application meta-data bundle, loaded once by TryGetMetadata and then reused for every
        /// manifest lookup.
        /// </summary>
        private static Bundle? _metaData;

        public static void SetupDefaultStyle(
            string channelName,
            string? channelId = null,
            string? channelDesc = null,
            int? smallIconResource = null,
            bool? displayLargeAppIcon = null,
            int? color = null,
            int? customLayoutId = null,
            int? customLayoutTitleId = null,
            int? customLayoutBodyId = null)
        {
            // Each Write call removes its key when the argument is null. A parameter left out here
            // therefore also clears any value saved by an earlier call, and GetDefaultStyle falls
            // back to the manifest or to zero for it.
            _default = null;
            StaticNotificationStorage.WriteStyleStrParam("default_style_channel_name", channelName);
            StaticNotificationStorage.WriteStyleStrParam("default_style_channel_id", channelId);
            StaticNotificationStorage.WriteStyleStrParam("default_style_channel_desc", channelDesc);
            StaticNotificationStorage.WriteStyleIntParam("default_style_small_icon", smallIconResource);
            StaticNotificationStorage.WriteStyleBoolParam("default_style_display_large_app_icon", displayLargeAppIcon);
            StaticNotificationStorage.WriteStyleIntParam("default_style_color", color);
            StaticNotificationStorage.WriteStyleIntParam("default_style_custom_layout_id", customLayoutId);
            StaticNotificationStorage.WriteStyleIntParam("default_style_custom_layout_title_id", customLayoutTitleId);
            StaticNotificationStorage.WriteStyleIntParam("default_style_custom_layout_body_id", customLayoutBodyId);
        }

        public static AndroidNotificationStyle GetDefaultStyle()
        {
            if (_default != null)
            {
                return _default;
            }

            // TryReadStyleIntParam tells a stored 0 apart from a missing key, so only a missing
            // icon falls back to the manifest entry, which itself gives 0 when absent.
            var smallIconResource = StaticNotificationStorage.TryReadStyleIntParam("default_style_small_icon", out var savedIcon) ? savedIcon : ReadManifestIntData("com.google.firebase.messaging.default_notification_icon");
            var displayLargeAppIcon = StaticNotificationStorage.ReadStyleBoolParam("default_style_display_large_app_icon", false);
            // A stored color is used as is. Otherwise the manifest entry is a color resource id
            // that gets resolved to its color value, and a missing id (0) yields color 0 without
            // any resource lookup.
            var color = StaticNotificationStorage.TryReadStyleIntParam("default_style_color", out var savedColor)
                ? savedColor
                : ReadManifestIntData("com.google.firebase.messaging.default_notification_color") is var colorId and not 0 ? (int)Application.Context.Resources.GetColor(colorId) : 0;

            var channelId = StaticNotificationStorage.ReadStyleStrParam("default_style_channel_id") ?? ReadManifestData("com.google.firebase.messaging.default_notification_channel_id");
            // Unlike the channel id, the name and description come only from storage and stay null
            // if SetupDefaultStyle never ran.
            var channelName = StaticNotificationStorage.ReadStyleStrParam("default_style_channel_name");
            var channelDesc = StaticNotificationStorage.ReadStyleStrParam("default_style_channel_desc");

            // Missing layout ids come out as 0, which NotificationUtils treats as no custom
            // layout, or as no title or body view.
            StaticNotificationStorage.TryReadStyleIntParam("default_style_custom_layout_id", out var customLayoutId);
            StaticNotificationStorage.TryReadStyleIntParam("default_style_custom_layout_title_id", out var customLayoutTitleId);
            StaticNotificationStorage.TryReadStyleIntParam("default_style_custom_layout_body_id", out var customLayoutBodyId);

            _default = new AndroidNotificationStyle(smallIconResource, color, displayLargeAppIcon, channelId, channelName, channelDesc, customLayoutId, customLayoutTitleId, customLayoutBodyId);
            return _default;
        }

        // https://developer.android.com/develop/ui/compose/graphics/images/loading
        // https://developer.android.com/training/thin-clients/messages
        // https://developer.android.com/develop/ui/views/notifications/notification-permission
        // https://developer.android.com/develop/ui/views/notifications/build-notification

        // https://firebase.google.com/docs/cloud-messaging/android/client#set-a-default-notification-channel
        // https://firebase.google.com/docs/cloud-messaging/android/android-channels
        // https://firebase.google.com/docs/cloud-messaging/android/notifications

        # region ReadManifest

        private static string? ReadManifestData(string key) => TryGetMetadata(key, (b, k) => b.GetString(k), out var result) ? result : null;

        /// <summary>
        /// Bundle.GetInt returns 0 for a key it doesn't hold, so defaultValue only applies when the
        /// meta-data bundle itself can't be read.
        /// </summary>
        private static int ReadManifestIntData(string key, int defaultValue = 0) => TryGetMetadata(key, (b, k) => b.GetInt(k), out var result) ? result : defaultValue;

        /// <summary>
        /// Loads the meta-data bundle on first use and applies getter to it. A missing package
        /// manager or package name, a null bundle, or any exception yields false with result left
        /// at its default. A failed load leaves _metaData null, so the next call tries to load it
        /// again.
        /// </summary>
        private static bool TryGetMetadata<T>(string key, Func<Bundle, string, T> getter, out T result)
        {
            result = default;
            try
            {
                if (_metaData == null)
                {
                    var context = Application.Context;
                    var packageManager = context.PackageManager;
                    var packageName = context.PackageName;
                    if (packageManager == null || packageName == null)
                    {
                        return false;
                    }

                    _metaData = packageManager.GetApplicationInfo(packageName, Android.Content.PM.PackageInfoFlags.MetaData)?.MetaData;
                }

                if (_metaData == null)
                {
                    return false;
                }

                result = getter(_metaData, key);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        # endregion
    }
}
