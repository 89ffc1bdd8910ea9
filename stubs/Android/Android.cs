// Stand-in for the Android platform types that Melvador names (Xamarin/.NET for Android). Android
// cannot run here; these keep MainActivity, MainApplication, Resource.designer and PreviewPage
// building unchanged, and carry the print job to a file instead of the system print dialog.
using Microsoft.Maui;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Android.Content.Context
    {
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }

        internal void Create(Android.OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string PrintService = "print";

        public virtual object GetSystemService(string name)
            => name == PrintService ? new Android.Print.PrintManager() : null;
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode { SingleTop = 1 }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400,
        SmallestScreenSize = 0x800, Density = 0x1000
    }
}

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0 }
}

namespace Android.Print
{
    public class PrintAttributes { }

    /// <summary>What a print job prints: here the HTML document that the web view holds.</summary>
    public class PrintDocumentAdapter
    {
        internal PrintDocumentAdapter(string html) => Html = html;

        internal string Html { get; }
    }

    /// <summary>Writes each job to prints/ under the app's data folder and says where.</summary>
    public class PrintManager
    {
        public object Print(string printJobName, PrintDocumentAdapter documentAdapter, PrintAttributes attributes)
        {
            var folder = Path.Combine(Microsoft.Maui.Storage.FileSystem.AppDataDirectory, "prints");
            Directory.CreateDirectory(folder);
            var file = Path.Combine(folder, $"{printJobName}-{DateTime.Now:yyyyMMddHHmmssfff}.html");
            File.WriteAllText(file, documentAdapter.Html ?? "");
            Melvador.Host.AndroidHost.LastPrintJob = file;
            Console.WriteLine($"Print job '{printJobName}' written to {file}");
            return file;
        }
    }
}

namespace Android.Webkit
{
    /// <summary>The platform view behind a MAUI WebView: it keeps the HTML it was given.</summary>
    public class WebView : IWebViewDelegate
    {
        public string Html { get; private set; }

        public void LoadHtml(string html, string baseUrl) => Html = html;

        public void LoadUrl(string url) => Html = null;

        public Android.Print.PrintDocumentAdapter CreatePrintDocumentAdapter(string documentName)
            => new Android.Print.PrintDocumentAdapter(Html);
    }
}

namespace _Microsoft.Android.Resource.Designer
{
    public class ResourceConstant { }
}
