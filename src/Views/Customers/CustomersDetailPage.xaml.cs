/*
 * Builds the customer detail view from its XAML and uses the view model passed to the constructor
 * as its binding context, also keeping it in a private property.
 */
using Melvador.ViewModels;

namespace Melvador.Views.Customers;

public partial class CustomersDetailPage : ContentView
{
    CustomersDetailVM _VM { get; set; }
    public CustomersDetailPage(CustomersDetailVM VM)
    {
        InitializeComponent();
        this.BindingContext = _VM = VM;
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
    }
}
