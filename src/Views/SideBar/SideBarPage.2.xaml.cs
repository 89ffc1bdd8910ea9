using Microsoft.Maui.Controls;

namespace Melvador.Views.SideBar;

public partial class SideBarPage : ContentView
{
}
