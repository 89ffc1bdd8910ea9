/*
 * Invoice list view bound to its injected view model; it runs LoadInvoicesCommand whenever Loaded
 * fires.
 */
using Melvador.ViewModels;

namespace Melvador.Views.Invoices;

public partial class InvoicesPage : ContentView
{
    public InvoicesPage(InvoicesVM vm)
    {
        InitializeComponent();
        BindingContext = vm;
        Loaded += async (s, e) => await vm.LoadInvoicesCommand.ExecuteAsync(null);
    }
}
