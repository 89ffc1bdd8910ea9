// Stand-in for the platform handlers that Android gives MAUI's elements. Nothing is drawn: the
// window, its pages and their views get handlers that hold the MauiContext (so Loaded, dialogs and
// animations work), and a WebView's handler keeps its HTML in the stand-in Android WebView.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Handlers;

namespace Melvador.Host
{
    internal static class StandInHandlers
    {
        sealed class ElementStandIn : ElementHandler<IElement, object>
        {
            public ElementStandIn() : base(new PropertyMapper<IElement>()) { }
            protected override object CreatePlatformElement() => new object();
        }

        sealed class ViewStandIn : ViewHandler<IView, object>
        {
            public ViewStandIn() : base(new PropertyMapper<IView>()) { }
            protected override object CreatePlatformView() => new object();
        }

        sealed class WebViewStandIn : ViewHandler<IWebView, Android.Webkit.WebView>
        {
            static readonly PropertyMapper<IWebView, WebViewStandIn> Mapper = new()
            {
                [nameof(IWebView.Source)] = (handler, view) => view.Source?.Load(handler.PlatformView)
            };

            public WebViewStandIn() : base(Mapper) { }
            protected override Android.Webkit.WebView CreatePlatformView() => new();
        }

        internal static void Attach(Element element, IMauiContext context)
        {
            if (element.Handler != null) return;
            IElementHandler handler = element switch
            {
                Microsoft.Maui.Controls.WebView => new WebViewStandIn(),
                VisualElement => new ViewStandIn(),
                _ => new ElementStandIn()
            };
            handler.SetMauiContext(context);
            element.Handler = handler;
        }

        /// <summary>Gives the window and everything under it handlers, now and as views are added,
        /// and creates the Shell's current page as the platform does.</summary>
        internal static void Show(Window window, IMauiContext context)
        {
            Attach(window, context);
            window.DescendantAdded += (_, e) => Attach(e.Element, context);
            window.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName == nameof(Window.Page)) ShowPage(window.Page, context);
            };
            ShowPage(window.Page, context);
        }

        static void ShowPage(Page page, IMauiContext context)
        {
            if (page == null) return;
            foreach (var element in new[] { page }.Concat(page.GetVisualTreeDescendants().OfType<Element>()))
                Attach(element, context);
            if (page is Shell shell)
            {
                CreateCurrentContent(shell);
                shell.PropertyChanged += (_, e) =>
                {
                    if (e.PropertyName == nameof(Shell.CurrentItem)) CreateCurrentContent(shell);
                };
            }
        }

        static void CreateCurrentContent(Shell shell)
        {
            if (shell.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController content)
                content.GetOrCreateContent();
        }
    }
}
