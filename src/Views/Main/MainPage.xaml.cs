/*
 * Binds the main page to its view model, stores the page in application resources, and shows the
 * statistics view first when a service provider is reachable.
 */
using Melvador.ViewModels;
using Melvador.Views.Statics;
using Microsoft.Extensions.DependencyInjection;

namespace Melvador.Views.Main;

public partial class MainPage : ContentPage
{
    public MainPage(MainVM vm)
    {
        InitializeComponent();
        BindingContext = vm;

        // Đăng ký global MainPage
        if (Application.Current != null)
        {
            Application.Current.Resources["MainPageRef"] = this;
        }

        // If any link in this chain is null, no initial view is loaded.
        var services = Application.Current?.Handler?.MauiContext?.Services;

        if (services != null)
        {
            var statisticsPage = services.GetRequiredService<StaticsPage>();
            LoadPage(statisticsPage);
        }

    }

    public void LoadPage(ContentView page)
    {
        // Clearing first keeps only one view in the content area.
        MainContent.Children.Clear();
        MainContent.Children.Add(page);
    }
}
