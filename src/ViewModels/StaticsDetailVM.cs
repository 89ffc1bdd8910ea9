using CommunityToolkit.Mvvm.ComponentModel;

namespace Melvador.ViewModels;

public partial class StaticsDetailVM : ObservableObject
{
}
