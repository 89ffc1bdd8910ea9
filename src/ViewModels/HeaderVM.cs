/*
 * Shows the signed-in user's name in the header, read once from AppState at construction, so a
 * later change of user needs a new HeaderVM.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Melvador.Models;
using Melvador.Services;
using Melvador.Resources.Strings;
using Melvador.Views.Main;
using Melvador.State;


namespace Melvador.ViewModels
{
    public partial class HeaderVM : ObservableObject
    {
        private readonly AppState _appState;
        [ObservableProperty]
        private string nameUser;

        public HeaderVM()
        {
            var services = Application.Current.Handler.MauiContext.Services;
            _appState = services.GetRequiredService<AppState>();
            NameUser = _appState.CurrentUser.Name;

        }
    }
}
