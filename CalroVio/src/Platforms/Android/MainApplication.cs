/*
 * Builds the MAUI app when the Android process starts and stores it in MauiApp for MainActivity's
 * services.
 */
using Android.App;
using Android.Runtime;

namespace Misalio;

[Application]
public class MainApplication : Android.App.Application
{
    public static MauiApp MauiApp { get; private set; }

    public MainApplication(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership)
    {
    }

    public override void OnCreate()
    {
        base.OnCreate();
        MauiApp = MauiProgram.CreateMauiApp();
    }
}
