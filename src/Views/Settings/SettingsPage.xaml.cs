/*
 * Binds the settings view to the given view model, which is asked to check mail configuration with
 * mailStatusLabel once the view loads.
 */
namespace Melvador.Views.Settings;

using Melvador.ViewModels;
using System;

public partial class SettingsPage : ContentView
{
	SettingsVM _VM;

	public SettingsPage(SettingsVM VM)
	{
		InitializeComponent();
		// Kept in _VM so the Loaded handler can call the view model.
		BindingContext = _VM = VM;
		Loaded += _Loaded;
	}

	async void _Loaded(object sender, EventArgs e)
	{
	    await _VM.CheckMailConfigurationAsync(mailStatusLabel);
	}
}
