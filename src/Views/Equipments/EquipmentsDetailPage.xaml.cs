/*
 * Code-behind that loads this view's XAML and binds it to the view model passed to its
 * constructor.
 */
using Melvador.ViewModels;
using Microsoft.Maui.Controls;

namespace Melvador.Views.Equipments;

public partial class EquipmentsDetailPage : ContentView
{
    private EquipmentsDetailVM _vm;
    public EquipmentsDetailPage(EquipmentsDetailVM vm)
    {
        InitializeComponent();
        // Set after InitializeComponent so the loaded XAML bindings resolve against this view
        // model.
        BindingContext = _vm = vm;
    }
}
