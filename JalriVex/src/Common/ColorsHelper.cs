using System;
using System.Drawing;
using System.Globalization;

namespace JalriVex.Common
{
    /// <summary>
    /// Colours are stored as "RRGGBB" hex text without '#'.
    /// </summary>
    internal static class ColorsHelper
    {
        private static readonly Random random = new Random();

        internal static Color getRandomColor()
        {
            lock (random)
                return Color.FromArgb(random.Next(256), random.Next(256), random.Next(256));
        }

        /// <summary>
        /// Throws FormatException for text that is not six hex digits.
        /// </summary>
        internal static Color getColorFromHEXstring(string value)
        {
            string hex = value.Trim().TrimStart('#');
            if (hex.Length != 6)
                throw new FormatException($"Invalid colour '{value}'");
            return Color.FromArgb(int.Parse(hex, NumberStyles.HexNumber) | unchecked((int)0xFF000000));
        }

        internal static string getHexStringFromColor(Color value)
        {
            return $"{value.R:X2}{value.G:X2}{value.B:X2}";
        }
    }
}
