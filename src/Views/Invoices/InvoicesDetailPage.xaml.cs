/*
 * Loads the view's XAML layout, then makes the supplied view model its binding source.
 */
using Melvador.ViewModels;
using Microsoft.Maui.Controls;

namespace Melvador.Views.Invoices;

public partial class InvoicesDetailPage : ContentView
{
    public InvoicesDetailPage(InvoicesDetailVM vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }
}
