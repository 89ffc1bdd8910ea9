/*
 * Customer list view bound to its injected view model; it runs LoadCustomersCommand whenever
 * Loaded fires.
 */
using Melvador.ViewModels;

namespace Melvador.Views.Customers;

public partial class CustomersPage : ContentView
{
    public CustomersPage(CustomersVM vm)
    {
        InitializeComponent();
        BindingContext = vm;
        Loaded += async (s, e) => await vm.LoadCustomersCommand.ExecuteAsync(null);
    }
}
