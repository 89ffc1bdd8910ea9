using Melvador.Services;
using Melvador.State;
using Melvador.ViewModels;
using Melvador.Views.Contracts;

namespace Melvador.Views.Contracts;

public partial class ContractsPage : ContentPage
{
    private readonly ContractsVM viewModel;

    public ContractsPage()
	{
		InitializeComponent();

        var services = Application.Current.Handler.MauiContext.Services;

        var service = services.GetRequiredService<ContractService>();
        var appState = services.GetRequiredService<AppState>();

        BindingContext = this;
        // The view model resolves its own services from the MAUI container, so the page only
        // creates it and binds to it.
        viewModel = new ContractsVM();
        BindingContext = viewModel;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
    }
}
