/*
 * Equipment list view bound to its injected view model; it runs LoadEquipmentsCommand whenever
 * Loaded fires.
 */
using Melvador.ViewModels;

namespace Melvador.Views.Equipments;

public partial class EquipmentsPage : ContentView
{
    public EquipmentsPage(EquipmentsVM vm)
    {
        InitializeComponent();
        BindingContext = vm;
        Loaded += async (s, e) => await vm.LoadEquipmentsCommand.ExecuteAsync(null);
    }
}
