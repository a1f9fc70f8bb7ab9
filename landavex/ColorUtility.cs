/*
 * Hex strings of the app's theme colours: a primary and a secondary colour, each with its text
 * colour, and the page background.
 */
namespace landavex
{
    public static class ColorUtility
    {
        public static readonly string PrimaryColorHex = "#1F4E79";
        public static readonly string SecondaryColorHex = "#DCE6F0";
        public static readonly string PrimaryTextColorHex = "#FFFFFF";
        public static readonly string SecondaryTextColorHex = "#1F1F1F";
        public static readonly string BackgroundColorHexString = "#F2F2F2";
    }
}
