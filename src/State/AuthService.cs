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
        var _Services = Application.Current.Handler.MauiContext.Services;
        _userService = _Services.GetRequiredService<UserService>();

        var user = await _userService.GetByUserNameAndPasswordAsync(userName, password);

        if (user == null)
            return false;

        _appState = _Services.GetRequiredService<AppState>();
        await _appState.InitializeAsync(user);

        return true;
    }
}
