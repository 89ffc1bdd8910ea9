/*
 * Creates this content view and loads its declared layout.
 */
using Microsoft.Maui.Controls;

namespace Melvador.Views.Settings;

public partial class SettingsPage : ContentView
{
    public SettingsPage()
    {
        // Named elements stay null until this call returns.
        InitializeComponent();
    }
}
