using Melvador.ViewModels;

namespace Melvador.Views.Contracts;

public partial class ContractsPage : ContentView
{
    private readonly ContractsVM viewModel;

    public ContractsPage(ContractsVM viewModel)
	{
		InitializeComponent();

        // The view model resolves its own services from the MAUI container, so the page only
        // binds to it and loads it when shown.
        this.viewModel = viewModel;
        BindingContext = viewModel;
        Loaded += async (s, e) => await viewModel.LoadContractsCommand.ExecuteAsync(null);
    }
}
