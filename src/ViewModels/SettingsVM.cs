using CommunityToolkit.Mvvm.ComponentModel;

namespace Melvador.ViewModels;

public partial class SettingsVM : ObservableObject
{
    public Task CheckMailConfigurationAsync(Label settings) => Task.CompletedTask;
}
