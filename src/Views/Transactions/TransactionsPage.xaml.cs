/*
 * Transaction list view bound to its injected view model; it runs LoadTransactionsCommand whenever
 * Loaded fires.
 */
using Melvador.ViewModels;

namespace Melvador.Views.Transactions;

public partial class TransactionsPage : ContentView
{
    public TransactionsPage(TransactionsVM vm)
    {
        InitializeComponent();
        BindingContext = vm;
        Loaded += async (s, e) => await vm.LoadTransactionsCommand.ExecuteAsync(null);
    }
}
