/*
 * Gives the first character of a bound string, trimmed and upper-cased, and an empty string for
 * null, non-string or blank values; conversion runs one way only.
 */
using System.Globalization;

namespace Melvador.Converters
{
    /// <summary>
    /// A name's first letter, upper-cased, for list avatars.
    /// </summary>
    public class FirstLetterConverter : IValueConverter
    {
        /// <summary>
        /// For "  zeta" the trimmed text is "zeta", so the result is "Z".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is string text && text.Trim().Length > 0 ? text.Trim().Substring(0, 1).ToUpper() : "";

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
