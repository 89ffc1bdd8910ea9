/*
 * Swaps the app's colour resources at run time. It keeps a reference to the dictionary it merged
 * last, removes that dictionary, then merges the file chosen by theme name. Names other than
 * "BlueNight" and "Samsung", including null, load the default Colors.xaml.
 */
namespace Melvador.Services;

public static class ThemeService
{
    /// <summary>
    /// Only the dictionary held here is removed on the next call; colour dictionaries merged
    /// elsewhere stay in place.
    /// </summary>
    private static ResourceDictionary _currentColors;

    public static void Apply(string theme)
    {
        // Any exception inside is caught and discarded, so Apply never throws to its caller.
        try
        {
            if (Application.Current == null)
                return;

            var mergedDictionaries =
                Application.Current.Resources.MergedDictionaries;

            // حذف الألوان السابقة
            if (_currentColors != null)
            {
                // Removing before adding keeps at most one dictionary from this class merged
                // across repeated calls.
                mergedDictionaries.Remove(_currentColors);
                _currentColors = null;
            }

            _currentColors = theme switch
            {
                "BlueNight" => new ResourceDictionary
                {
                    Source = new Uri(
                        "Resources/Styles/ColorsBlueNight.xaml",
                        UriKind.Relative)
                },

                "Samsung" => new ResourceDictionary
                {
                    Source = new Uri(
                        "Resources/Styles/ColorsSamsung.xaml",
                        UriKind.Relative)
                },

                _ => new ResourceDictionary
                {
                    Source = new Uri(
                        "Resources/Styles/Colors.xaml",
                        UriKind.Relative)
                }
            };

            mergedDictionaries.Add(_currentColors);
        }
        catch (Exception)
        {
        }
    }
}
