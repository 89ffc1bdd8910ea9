/*
 * Settings menu clicks each pop up a modal alert with a fixed title, message and OK button on the
 * application's main page. Every handler has the standard event signature and ignores its sender
 * and event arguments. No state is shared between handlers, and they can be called in any order.
 */
using System;
using Microsoft.Maui.Controls;

namespace Melvador.Views.Settings
{
    public partial class SettingsPage : ContentView
    {
        /// <summary>
        /// If there is no current application, or it has no MainPage, the null-conditional chain
        /// skips the call and the click does nothing. The Task from DisplayAlert is not awaited, so
        /// the handler returns before the user closes the alert.
        /// </summary>
        void OnLanguageClicked(object? s, EventArgs e) => Application.Current?.MainPage?.DisplayAlert("Language", "Language settings coming soon.", "OK");
        void OnPageItemsClicked(object? s, EventArgs e) => Application.Current?.MainPage?.DisplayAlert("Page Items", "Header and sidebar items routes.", "OK");

        /// <summary>
        /// This shows the same title and text as OnLanguageClicked, and OnNavPageItemsClicked
        /// repeats OnPageItemsClicked. A wording change to one of these messages has to be made in
        /// both handlers to keep them matching.
        /// </summary>
        void OnNavLanguageClicked(object? s, EventArgs e) => Application.Current?.MainPage?.DisplayAlert("Language", "Language settings coming soon.", "OK");
        void OnNavUserClicked(object? s, EventArgs e) => Application.Current?.MainPage?.DisplayAlert("User", "User settings coming soon.", "OK");
        void OnNavCompanyClicked(object? s, EventArgs e) => Application.Current?.MainPage?.DisplayAlert("Company", "Company settings coming soon.", "OK");
        void OnNavPageItemsClicked(object? s, EventArgs e) => Application.Current?.MainPage?.DisplayAlert("Page Items", "Header and sidebar items routes.", "OK");
        void OnNavHeaderItemsClicked(object? s, EventArgs e) => Application.Current?.MainPage?.DisplayAlert("Page Header Item", "Practice header items.", "OK");
        void OnNavSidebarItemsClicked(object? s, EventArgs e) => Application.Current?.MainPage?.DisplayAlert("Page Sidebar Item", "Practice sidebar items.", "OK");
        void OnNavSiteLogoClicked(object? s, EventArgs e) => Application.Current?.MainPage?.DisplayAlert("Page Site Logo", "Logo image and size.", "OK");
        void OnNavThemeClicked(object? s, EventArgs e) => Application.Current?.MainPage?.DisplayAlert("Theme", "Combined theme: See icons for sidebar, header, body.", "OK");
        void OnNavChartConfigClicked(object? s, EventArgs e) => Application.Current?.MainPage?.DisplayAlert("Basic Chart Config", "Basic chart config will be moved here.", "OK");
        /// <summary>
        /// Each alert has only one button, so nothing the user does comes back to the handler.
        /// </summary>
        void OnNavEmailClicked(object? s, EventArgs e) => Application.Current?.MainPage?.DisplayAlert("Email", "Mail configuration with SMTP credentials; default sender", "OK");
        void OnNavPrintConfigClicked(object? s, EventArgs e) => Application.Current?.MainPage?.DisplayAlert("Print Config", "Page size, zoom scale, and other print settings", "OK");
        void OnNavMenuConfigClicked(object? s, EventArgs e) => Application.Current?.MainPage?.DisplayAlert("Menu Config", "Icons and settings for the sidebar menu, including active and menu group colors", "OK");
        void OnNavLoginToClicked(object? s, EventArgs e) => Application.Current?.MainPage?.DisplayAlert("Login To", "Login path and other options", "OK");
        void OnNavNewUserClicked(object? s, EventArgs e) => Application.Current?.MainPage?.DisplayAlert("New User Fields", "Fields at login: User, Password, PIN, Language, Module status, Site logo, Option selection, Flowtype.", "OK");
    }
}
