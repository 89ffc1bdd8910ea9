/*
 * Checks a user name and password through UserService and, on a match, initializes the AppState
 * resolved from the MAUI service provider.
 */
using Melvador.Models;
namespace Melvador.State;
using Melvador.Services;
using Microsoft.Extensions.DependencyInjection;
public class AuthService
{
    UserService _userService;
    AppState _appState;
    public AuthService()
    {
    }

    public async Task<bool> LoginAsync(string userName, string password)
    {
        var services = Application.Current.Handler.MauiContext.Services;
        _userService = services.GetRequiredService<UserService>();

        var user = await _userService.GetByUserNameAndPasswordAsync(userName, password);

        // AppState is left untouched when no user matches.
        if (user == null)
            return false;

        _appState = services.GetRequiredService<AppState>();
        await _appState.InitializeAsync(user);

        return true;
    }
}
