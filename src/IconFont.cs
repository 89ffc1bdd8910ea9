namespace Melvador
{
    /// <summary>
    /// Glyphs of the MaterialIcons font used by name in XAML.
    /// </summary>
    public static class IconFont
    {
        public const string Bars = "\ue5d2";
        public const string Power_Off = "\ue8ac";
    }
}
