/*
 * Builds the view's controls, then binds them to the supplied detail view model.
 */
using Melvador.ViewModels;

namespace Melvador.Views.Statics;

public partial class StaticsDetailPage : ContentView
{
    public StaticsDetailPage(StaticsDetailVM vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }
}
