/*
 * Drives the login form. It checks that both fields are filled, calls AuthService.LoginAsync,
 * shows localized error text on failure and navigates to the "//main" route on success. IsBusy
 * blocks a second login while one runs, and the change hooks raise notifications for the derived
 * HasError and IsNotBusy properties.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Runtime.CompilerServices;
using Melvador.State;
using Melvador.Resources.Strings;

namespace Melvador.ViewModels;

public partial class LoginVM : ObservableObject
{

    [ObservableProperty]    private string _userName;
    [ObservableProperty]    private string _password;
    [ObservableProperty]    private bool _isBusy;
    [ObservableProperty]    private string _errorMessage;

    private AuthService _authService;
    public LoginVM()
    {
        var services = Application.Current!.Handler!.MauiContext!.Services;
        _authService = services.GetRequiredService<AuthService>();
    }

    public bool HasError => !string.IsNullOrWhiteSpace(ErrorMessage);

    public bool IsNotBusy => !IsBusy;

    [RelayCommand]
    private async Task LoginAsync()
    {
        // A second command run while a login is in progress is ignored.
        if (IsBusy)
            return;

        // Clears the previous error before validating, so an old message does not stay beside a
        // new attempt.
        ErrorMessage = string.Empty;

        if (string.IsNullOrWhiteSpace(UserName) ||
            string.IsNullOrWhiteSpace(Password))
        {
            ErrorMessage = AppResources.Get("ErrorMessageEntryData");
            return;
        }

        try
        {
            IsBusy = true;

            bool success = await _authService.LoginAsync(UserName, Password);

            if (!success)
            {
                ErrorMessage = AppResources.Get("IncorrectLoginDetails");
                return;
            }

            await Shell.Current.GoToAsync("//main");
        }
        finally
        {
            // Runs even if LoginAsync or the navigation throws, so the form is unlocked. The
            // exception still propagates to the command.
            IsBusy = false;
        }
    }

    partial void OnIsBusyChanged(bool value)
    {
        OnPropertyChanged(nameof(IsNotBusy));
    }

    partial void OnErrorMessageChanged(string value)
    {
        OnPropertyChanged(nameof(HasError));
    }
}
