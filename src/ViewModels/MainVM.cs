/*
 * Provides one command that moves Shell back one level using the ".." route.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;


namespace Melvador.ViewModels;

public partial class MainVM : ObservableObject
{
  

    public MainVM()
    {
     
    }

    [RelayCommand]
    private async Task GoToBack()
        => await Shell.Current.GoToAsync("..");
}
