/*
 * Android application class whose only job is to build the MAUI app through
 * MauiProgram.CreateMauiApp when the runtime asks for it.
 */
using Android.App;
using Android.Runtime;

namespace Melvador
{
    [Application]
    public class MainApplication : MauiApplication
    {
        public MainApplication(IntPtr handle, JniHandleOwnership ownership)
            : base(handle, ownership)
        {
        }

        protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
    }
}
