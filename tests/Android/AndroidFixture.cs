using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using Services;
using Xunit;

namespace CalroVio.Tests.Android;

/// <summary>
/// The stand-in's device for the Android tests: a data folder of its own and one activity fed to
/// the lifecycle service, as the app's main activity does.
/// </summary>
public sealed class AndroidFixture
{
    public readonly AndroidAppLifecycleService Lifecycle = new();
    public readonly Activity Activity;

    public AndroidFixture()
    {
        Context.DataDirectory = Path.Combine(Path.GetTempPath(), "calrovio-tests-android-" + Guid.NewGuid().ToString("N"));
        Activity = new TestActivity(Lifecycle);
        Lifecycle.OnCreate(Activity, null);
        Lifecycle.OnResume();
    }

    /// <summary>
    /// Runs what the app posted to the main thread until until holds, for at most twenty seconds
    /// (the end-to-end tests may keep the machine busy meanwhile).
    /// </summary>
    public static void RunUntil(Func<bool> until)
    {
        var end = DateTime.Now.AddSeconds(20);
        while (!until() && DateTime.Now < end)
        {
            Looper.MainLooper.RunPending();
            System.Threading.Thread.Sleep(10);
        }
        Assert.True(until(), "the main thread did not get there in time");
    }

    private class TestActivity(AndroidAppLifecycleService lifecycle) : Activity
    {
        public override void OnActivityResult(int requestCode, Result resultCode, Intent? data) => lifecycle.OnActivityResult(requestCode, resultCode, data!);

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
            => lifecycle.OnRequestPermissionsResult(requestCode, permissions, grantResults);

        public override void OnNewIntent(Intent? intent) => lifecycle.OnNewIntent(this, intent);
    }
}

[CollectionDefinition("android")]
public class AndroidCollection : ICollectionFixture<AndroidFixture>
{
}
