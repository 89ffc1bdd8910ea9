/*
 * Builds the XAML-defined view and binds its content to the supplied view model.
 */
using Melvador.ViewModels;

namespace Melvador.Views.Transactions;

public partial class TransactionsDetailPage : ContentView
{
    public TransactionsDetailPage(TransactionsDetailVM vm)
    {
        InitializeComponent();

        BindingContext = vm;
    }
}
