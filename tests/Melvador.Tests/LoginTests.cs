/*
 * Checks the login page. The admin signs in to the dashboard with the user name shown in the
 * header. A wrong or empty password stays on the login page, each with its own message.
 */
using Melvador.Resources.Strings;
using Melvador.ViewModels;
using Melvador.Views.Header;
using Melvador.Views.Login;
using Melvador.Views.Statics;

namespace Melvador.Tests;

public class LoginTests
{
    [Fact]
    public async Task AdminLogsInToTheDashboardWithTheNameInTheHeader()
    {
        var main = await TestApp.LoginAsync();

        Assert.IsType<StaticsPage>(main.Content());
        var header = main.GetVisualTreeDescendants().OfType<HeaderPage>().Single();
        // The header shows "Admin" although the sign-in used "admin".
        Assert.Equal("Admin", ((HeaderVM)header.BindingContext).NameUser);
    }

    [Fact]
    public async Task WrongOrEmptyPasswordStaysOnLoginWithItsMessage()
    {
        TestApp.Start();
        var login = (LoginVM)((LoginPage)TestApp.Shown).BindingContext;
        Assert.True(string.IsNullOrEmpty(login.UserName) && string.IsNullOrEmpty(login.Password));

        login.UserName = "admin";
        login.Password = "wrong";
        await login.LoginCommand.ExecuteAsync(null);
        Assert.Equal(AppResources.Get("IncorrectLoginDetails"), login.ErrorMessage);
        Assert.True(login.HasError);
        // After a failed attempt the busy flag is cleared, so the user can try again.
        Assert.True(login.IsNotBusy);
        Assert.IsType<LoginPage>(TestApp.Shown);

        // An empty password gives the entry-data message instead of the incorrect-login one.
        login.Password = "";
        await login.LoginCommand.ExecuteAsync(null);
        Assert.Equal(AppResources.Get("ErrorMessageEntryData"), login.ErrorMessage);
        Assert.IsType<LoginPage>(TestApp.Shown);
    }
}
