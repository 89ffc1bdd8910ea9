/*
 * Contract detail view bound to the injected ContractsDetailVM; it starts no load itself.
 */
using Melvador.ViewModels;

namespace Melvador.Views.Contracts;

public partial class ContractsDetailPage : ContentView
{
    public ContractsDetailPage(ContractsDetailVM vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }
}
