/*
 * Login page whose bindings read from the injected LoginVM.
 */
using Melvador.ViewModels;

namespace Melvador.Views.Login;

public partial class LoginPage : ContentPage
{
    public LoginPage(LoginVM vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }
}
