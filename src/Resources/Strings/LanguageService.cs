/*
 * Keeps the current UI language in Preferences under app_lang and cycles it en → fr → ar → en.
 * Each change applies the new culture and rebuilds the shell.
 */
using Microsoft.Maui.Storage;

namespace Melvador.Resources.Strings
{
    public static class LanguageService
    {
        static readonly string[] Langs = { "en", "fr", "ar" };
        const string PrefKey = "app_lang";

        public static string Current =>
            Preferences.Get(PrefKey, "en");

        public static void Next()
        {
            var cur = Current;
            int i = Array.IndexOf(Langs, cur);
            // An unknown stored value is treated as 'en', so the next language is 'fr'.
            if (i < 0) i = 0;
            var next = Langs[(i + 1) % Langs.Length];

            // persist
            Preferences.Set(PrefKey, next);
            AppResources.SetCulture(next);

            // The shell is recreated on the main thread so that its pages are built again with the
            // new culture's strings.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                App.Current.MainPage = new AppShell();
                App.ApplyFlow(null);
            });
           
        }
    }
}
