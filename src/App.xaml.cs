/*
 * Starts the app in the culture saved under "app_lang" (default "en") and creates its window
 * around the shell, then lays pages out right-to-left or left-to-right from the "rtl" preference
 * (default false).
 */
using Melvador.Resources.Strings;

namespace Melvador
{
    public partial class App : Application
    {

        public App()
        {
            InitializeComponent();
            // App cultures from preferences
            AppResources.SetCulture(Preferences.Get("app_lang", "en"));

        }
        protected override Window CreateWindow(IActivationState? activationState)
        {
            var window = new Window(new AppShell());
            ApplyFlow(window);
            return window;
        }

        public static void ApplyFlow(Window window = null)
        {
            bool rtl = Preferences.Get("rtl", false);
            var flow = rtl ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            // Without an argument every open window is updated; if Application.Current is null,
            // nothing changes.
            var windows = window != null ? new[] { window } : Application.Current?.Windows;
            if (windows == null) return;
            foreach (var win in windows)
            {
                if (win.Page == null) continue;
                ApplyFlowToPage(win.Page, flow);
            }
        }

        private static void ApplyFlowToPage(Page page, FlowDirection flow)
        {
            // The shell's own direction is left alone, and only the page it now shows is set.
            if (page is Shell shell)
            {
                var current = shell.CurrentPage;
                if (current != null) current.FlowDirection = flow;
                return;
            }
            page.FlowDirection = flow;
        }
    }
}
