/*
 * Header view that loads its XAML, then binds to a fresh HeaderVM.
 */
using Melvador.ViewModels;

namespace Melvador.Views.Header;

public partial class HeaderPage : ContentView
{
    public HeaderPage()
    {
        InitializeComponent();
        BindingContext = new HeaderVM();
    }
}
