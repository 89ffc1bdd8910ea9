namespace Melvador
{
    public partial class App : Microsoft.Maui.Controls.Application
    {

        public App()
        {
            InitializeComponent();
            // App cultures from preferences
            Melvador.Resources.Strings.AppResources.SetCulture(Microsoft.Maui.Storage.Preferences.Get("app_lang", "en"));

        }
        protected override Microsoft.Maui.Controls.Window CreateWindow(Microsoft.Maui.IActivationState? activationState)
        {
            // Flow is applied to the new window straight away, because no Navigated event has
            // fired yet to trigger it.
            var window = new Window(new AppShell());
            ApplyFlow(window);
            return window;
        }

        /// <summary>
        /// With no window given, every open window of the running app is updated, for use after the
        /// rtl preference changes.
        /// </summary>
        public static void ApplyFlow(Microsoft.Maui.Controls.Window window = null)
        {
            bool rtl = Microsoft.Maui.Storage.Preferences.Get("rtl", false);
            var flow = rtl ? Microsoft.Maui.FlowDirection.RightToLeft : Microsoft.Maui.FlowDirection.LeftToRight;
            // Before any window exists, Current or its Windows can be null, and the method then
            // does nothing.
            var windows = window != null ? new[] { window } : Microsoft.Maui.Controls.Application.Current?.Windows;
            if (windows == null) return;
            foreach (var win in windows)
            {
                if (win.Page == null) continue;
                ApplyFlowToPage(win.Page, flow);
            }
        }

        private static void ApplyFlowToPage(Microsoft.Maui.Controls.Page page, Microsoft.Maui.FlowDirection flow)
        {
            // For a Shell only the visible page is changed; pages shown later get the flow when
            // AppShell's Navigated handler calls back here.
            if (page is Microsoft.Maui.Controls.Shell shell)
            {
                var current = shell.CurrentPage;
                if (current != null) current.FlowDirection = flow;
                return;
            }
            page.FlowDirection = flow;
        }
    }
}
