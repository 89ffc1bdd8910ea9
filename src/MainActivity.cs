/*
 * Declares the Android launcher activity that hosts the MAUI app on the splash theme and handles
 * the listed configuration changes without being recreated.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Melvador
{
    [Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
    public class MainActivity : MauiAppCompatActivity
    {
    }
}
