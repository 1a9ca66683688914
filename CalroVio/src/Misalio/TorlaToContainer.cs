/*
 * Collects the app's services into one object handed to features, which then reach storage,
 * notifications, the cart and the rest through public readonly fields. Most fields hold the
 * constructor's arguments as given. BookInfo, Config and Cart are built here on top of them, and
 * the Misalio API service is kept only inside BookInfo.
 */
using Misalio.Core.Interfaces;
using Misalio.Core.Services;
using Misalio.Model;
using CalroVio.NewPages;
using Services;

namespace Misalio
{
    public class TorlaToContainer
    {
        public readonly IAlertService Alert;
        public readonly IAnalyticsService Analytics;
        public readonly IAppleSignInService AppleSignIn;
        public readonly IAppLifecycleService AppLifecycle;
        public readonly ICopyPasteService CopyPaste;
        public readonly ICryptographyService Cryptography;
        public readonly IExternalAppService ExternalApp;
        public readonly IFacebookSdkService FacebookSdk;
        public readonly IGoogleHelperService GoogleHelper;
        public readonly IPermissionService Permission;
        public readonly IPlatformInfo PlatformInfo;
        /// <summary>
        /// The single source of reactions that the reminder feature and both reaction controllers
        /// subscribe to and consume.
        /// </summary>
        public readonly INotificationService Notifications;
        public readonly IScreenOnService ScreenOn;
        public readonly ISoundService Sound;
        public readonly IStorage Storage;
        public readonly ISystemActionsService SystemActions;
        public readonly IVibrateService Vibrate;
        /// <summary>
        /// BookInfo and Config both use the given storage, and Cart reaches it through Config.
        /// </summary>
        public readonly Cfg Config;
        public readonly ICart Cart;
        public readonly ImageRepository ImageRepository;
        public readonly IBookInfoService BookInfo;

        public TorlaToContainer(
            IAlertService alert, 
            IAnalyticsService analytics,
            IAppleSignInService appleSignIn,
            IAppLifecycleService appLifecycle,
            IMisalioApiService misalioApi, 
            ICopyPasteService copyPaste,
            ICryptographyService cryptography,
            IExternalAppService externalApp,
            IFacebookSdkService facebookSdk,
            IGoogleHelperService googleHelper,
            IPermissionService permission,
            IPlatformInfo platformInfo,
            INotificationService notifications,
            IScreenOnService screenOn,
            ISoundService sound,
            IStorage storage,
            ISystemActionsService systemActions,
            IVibrateService vibrate,
            ImageRepository imageRepository
        )
        {
            Alert = alert;
            Analytics = analytics;
            AppleSignIn = appleSignIn;
            AppLifecycle = appLifecycle;
            CopyPaste = copyPaste;
            Cryptography = cryptography;
            ExternalApp = externalApp;
            FacebookSdk = facebookSdk;
            GoogleHelper = googleHelper;
            Permission = permission;
            ImageRepository = imageRepository;
            PlatformInfo = platformInfo;
            Notifications = notifications;
            ScreenOn = screenOn;
            Sound = sound;
            Storage = storage;
            SystemActions = systemActions;
            Vibrate = vibrate;
            // Sets a static, process-wide service for the cryptography extensions, so building a
            // second container overwrites it.
            CryptographyExtension.Service = cryptography;
            BookInfo = new BookInfoService(misalioApi, storage);
            // Config must exist before Cart, because Cart is built from it.
            Config = new Cfg(storage);
            Cart = new Cart(Config);
        }
    }
}
