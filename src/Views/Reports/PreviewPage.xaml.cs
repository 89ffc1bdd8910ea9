/*
 * Shows a report preview bound to its view model and, when print is pressed, sends the embedded
 * web view's content to the Android print service.
 */
using Android.Content;
using Android.Print;
using Melvador.ViewModels;

namespace Melvador.Views.Reports;

public partial class PreviewPage : ContentView
{
    private PreviewVM _vm;
    public PreviewPage(PreviewVM vm)
    {
        InitializeComponent();

        _vm = vm;
        BindingContext = _vm;
        FlowDirection = FlowDirection.RightToLeft;
    }
    private async void OnPrintClicked(object sender, EventArgs e)
    {
        var printManager = Platform.CurrentActivity.GetSystemService(Context.PrintService) as PrintManager;
        // Casts the handler's native view to an Android WebView, which supplies the print adapter.
        var printAdapter = (this.WebView.Handler.PlatformView as Android.Webkit.WebView).CreatePrintDocumentAdapter("Melvador_Invoice");
        // Passing null attributes lets the system print dialog pick defaults.
        printManager.Print("Melvador_Invoice", printAdapter, null);
    }
}
