/*
 * A freshly started app shows the login page first.
 */
using Melvador.Views.Login;

namespace Melvador.Tests;

public class StartTests
{
    [Fact]
    public void HostStartsOnTheLoginPage()
    {
        TestApp.Start();
        Assert.IsType<LoginPage>(TestApp.Shown);
    }
}
