/*
 * A XAML markup extension that returns the localized string for Key from AppResources.
 * ContentProperty lets Key be given as the extension's positional value. The result is a plain
 * string taken when the XAML is built, so it does not change afterward.
 */
using System;
using System.Resources;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Melvador.Resources.Strings
{
    [ContentProperty(nameof(Key))]
    public class TrExtension : IMarkupExtension<string>
    {
        public string Key { get; set; } = "";       

        public string ProvideValue(IServiceProvider serviceProvider)
            => AppResources.Get(Key);               

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
            => ProvideValue(serviceProvider);
    }
}
