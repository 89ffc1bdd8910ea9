// Stand-in for MAUI's Android layer (Microsoft.Maui.MauiApplication, MauiAppCompatActivity and
// Essentials' Platform.CurrentActivity), which ships only in the Android workload. It starts the
// app as the Android host does: the application builds the MauiApp and gets a handler with a
// MauiContext, then the launcher activity asks the application for its window.
using Android.Runtime;
using Melvador.Host;
using Microsoft.Maui.Controls;

namespace Microsoft.Maui
{
    public abstract class MauiApplication : Android.Content.Context
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership)
        {
            Current = this;
        }

        public static MauiApplication Current { get; private set; }

        public IApplication Application { get; private set; }

        internal IMauiContext MauiContext { get; private set; }

        protected abstract MauiApp CreateMauiApp();

        public virtual void OnCreate()
        {
            AndroidHost.InstallDevice();
            var mauiApp = CreateMauiApp();
            MauiContext = new MauiContext(new HostServices(mauiApp.Services));
            Application = MauiContext.Services.GetRequiredService<IApplication>();
            StandInHandlers.Attach((Element)Application, MauiContext);
        }
    }

    public class MauiAppCompatActivity : Android.App.Activity
    {
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ApplicationModel.Platform.CurrentActivity = this;
            var app = MauiApplication.Current;
            var window = (Window)app.Application.CreateWindow(new ActivationState(app.MauiContext));
            StandInHandlers.Show(window, app.MauiContext);
        }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public static class Platform
    {
        public static Android.App.Activity CurrentActivity { get; internal set; }
    }
}

namespace CommunityToolkit.Maui
{
    // Stand-in for CommunityToolkit.Maui, which the package registry does not serve: the app uses
    // none of its controls, only this registration call.
    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}
