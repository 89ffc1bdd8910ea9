/*
 * Nests a private sealed state class inside SettingsPage with an empty parameterless constructor.
 */
using Melvador.Services;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Melvador.Views.Settings
{
    public partial class SettingsPage : ContentView
    {
        private sealed partial class SettingsPageState
        {
            /// <summary>
            /// The constructor does no work of its own.
            /// </summary>
            public SettingsPageState()
            {
            }
        }
    }
}
