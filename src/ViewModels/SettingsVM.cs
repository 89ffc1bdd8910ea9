/*
 * A view model for settings that shows on a label whether a mail server is saved in Preferences.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Melvador.Resources.Strings;

namespace Melvador.ViewModels;

public partial class SettingsVM : ObservableObject
{
    /// <summary>
    /// Preferences key of the saved mail (SMTP) server.
    /// </summary>
    public const string MailServerKey = "MailServer";

    /// <summary>
    /// A missing or blank MailServer value counts as not configured. The text comes from
    /// AppResources. The color comes from the app's Success or Warning resource, which must exist
    /// and be a Color, or the lookup or cast throws. The method completes synchronously.
    /// </summary>
    public Task CheckMailConfigurationAsync(Label mailStatusLabel)
    {
        bool configured = !string.IsNullOrWhiteSpace(Preferences.Get(MailServerKey, ""));
        mailStatusLabel.Text = configured ? AppResources.Get("MailConfigured") : AppResources.Get("MailNotConfigured");
        mailStatusLabel.TextColor = (Color)Application.Current!.Resources[configured ? "Success" : "Warning"];
        return Task.CompletedTask;
    }
}
