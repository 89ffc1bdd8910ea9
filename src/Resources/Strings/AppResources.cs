using System.Globalization;
using System.Resources;

namespace Melvador.Resources.Strings
{
    /// <summary>
    /// The app's strings, from AppResources.resx (English) and its French and Arabic translations,
    /// in the culture last set. A key with no string comes back as itself.
    /// </summary>
    public static class AppResources
    {
        static readonly ResourceManager Manager =
            new("Melvador.Resources.Strings.AppResources", typeof(AppResources).Assembly);

        static CultureInfo _culture = CultureInfo.GetCultureInfo("en");

        public static void SetCulture(string lang)
        {
            _culture = CultureInfo.GetCultureInfo(lang);
            CultureInfo.DefaultThreadCurrentUICulture = _culture;
        }

        public static string Get(string key) => Manager.GetString(key, _culture) ?? key;
    }
}
