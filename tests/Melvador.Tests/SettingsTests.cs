/*
 * Opens Settings from the sidebar and checks two things. The mail status label tracks the mail
 * server preference, and the Email button shows a notice recorded in StandInUser.Shown.
 */
using Melvador.Host;
using Melvador.Resources.Strings;
using Melvador.ViewModels;
using Melvador.Views.Settings;

namespace Melvador.Tests;

public class SettingsTests
{
    [Fact]
    public async Task SettingsOpensFromTheSidebarWithNoticesAndTheMailState()
    {
        var main = await TestApp.LoginAsync();
        var sidebar = Ui.SideBar(main);

        sidebar.GoToSettingsCommand.Execute(null);
        var page = Assert.IsType<SettingsPage>(main.Content());
        var state = page.FindByName<Label>("mailStatusLabel");
        await TestApp.Until(() => state.Text == AppResources.Get("MailNotConfigured"));

        page.GetVisualTreeDescendants().OfType<Button>().Single(b => b.Text == AppResources.Get("Email")).SendClicked();
        // The Email button's notice is recorded with the prefix "Email: ".
        await TestApp.Until(() => StandInUser.Shown.Any(s => s.StartsWith("Email: ")));

        // After the mail server preference is set, opening Settings again builds a new page whose
        // label reads configured.
        Preferences.Set(SettingsVM.MailServerKey, "smtp.example.com");
        sidebar.GoToSettingsCommand.Execute(null);
        state = ((SettingsPage)main.Content()).FindByName<Label>("mailStatusLabel");
        await TestApp.Until(() => state.Text == AppResources.Get("MailConfigured"));
    }
}
