// Stand-in for the Android host: Android would create the [Application] class, call its OnCreate,
// then start the MainLauncher [Activity]. Main does that here and reports the page the window
// shows. The app's data folder is MELVADOR_DATA, else ~/.local/share/Melvador.
using System.Reflection;
using Android.App;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;

namespace Melvador.Host
{
    public static class AndroidHost
    {
        public static string DataDirectory =>
            Environment.GetEnvironmentVariable("MELVADOR_DATA") is { Length: > 0 } folder
                ? folder
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Melvador");

        /// <summary>The file that the last print job was written to.</summary>
        public static string LastPrintJob { get; internal set; }

        public static int Main(string[] args)
        {
            var window = Start();
            Console.WriteLine("Shown: " + ShownPage(window)?.GetType().Name);
            return 0;
        }

        /// <summary>Starts the app as Android does and returns its window.</summary>
        public static Window Start()
        {
            var types = typeof(AndroidHost).Assembly.GetTypes();
            var applicationType = types.Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
            var activityType = types.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

            var application = (Microsoft.Maui.MauiApplication)Activator.CreateInstance(
                applicationType, IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
            application.OnCreate();
            ((Activity)Activator.CreateInstance(activityType)).Create(null);
            return Application.Current.Windows[0];
        }

        public static Page ShownPage(Window window) => window.Page is Shell shell ? shell.CurrentPage : window.Page;

        internal static void InstallDevice()
        {
            Directory.CreateDirectory(DataDirectory);
            DispatcherProvider.SetCurrent(new InlineDispatcher());
            SetInternal(typeof(Microsoft.Maui.Storage.Preferences), "SetDefault", new FilePreferences(Path.Combine(DataDirectory, "preferences.json")));
            SetInternal(typeof(Microsoft.Maui.Devices.DeviceInfo), "SetCurrent", new AndroidDevice());
            SetInternal(typeof(Microsoft.Maui.Storage.FileSystem), "SetCurrent", new DataFolderFileSystem());
        }

        static void SetInternal(Type type, string method, object implementation)
            => type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!
                .Invoke(null, new[] { implementation });
    }
}
