/*
 * Displays a content view whose bindings resolve against the supplied view model.
 */
using Melvador.ViewModels;

namespace Melvador.Views.Statics;

public partial class StaticsPage : ContentView
{
    public StaticsPage(StaticsVM vm)
    {
        InitializeComponent();
        // Child elements inherit this context unless they set their own.
        BindingContext = vm;
    }
}
