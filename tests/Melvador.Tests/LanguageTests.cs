/*
 * Checks language cycling through LanguageService.Next and the right-to-left layout applied by
 * App.ApplyFlow, each time on a freshly started app.
 */
using Melvador.Resources.Strings;

namespace Melvador.Tests;

public class LanguageTests
{
    [Fact]
    public async Task NextLanguageGoesFromEnglishToFrenchAndBackAfterArabic()
    {
        TestApp.Start();
        Assert.Equal("Customers", AppResources.Get("Customers"));

        // Each step changes the resource strings, stores the language code under app_lang and
        // leaves an AppShell as the window's page.
        LanguageService.Next();
        Assert.Equal("Clients", AppResources.Get("Customers"));
        Assert.Equal("fr", Preferences.Get("app_lang", ""));
        Assert.IsType<AppShell>(TestApp.Window.Page);

        LanguageService.Next();
        Assert.Equal("العملاء", AppResources.Get("Customers"));
        // The third step wraps the cycle back to English.
        LanguageService.Next();
        Assert.Equal("Customers", AppResources.Get("Customers"));
        Assert.Equal("en", Preferences.Get("app_lang", ""));
    }

    [Fact]
    public void RtlPreferenceLaysTheShownPageOutRightToLeft()
    {
        TestApp.Start();
        Assert.Equal(FlowDirection.LeftToRight, TestApp.Shown.FlowDirection);
        Preferences.Set("rtl", true);
        // ApplyFlow reads the rtl preference and lays the shown page out right to left.
        App.ApplyFlow();
        Assert.Equal(FlowDirection.RightToLeft, TestApp.Shown.FlowDirection);
    }
}
