/*
 * Sidebar view that loads its XAML layout, then binds to a new SideBarVM.
 */
using Microsoft.Maui.Controls;
using Melvador.ViewModels;

namespace Melvador.Views.SideBar;

public partial class SideBarPage : ContentView
{
    public SideBarPage()
	{
		InitializeComponent();
        this.BindingContext = new SideBarVM();
    }
}
