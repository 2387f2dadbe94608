using System.Drawing;

namespace JalriVex.Properties
{
    /// <summary>
    /// The program's images. The art is not part of the sources: each one is a blank placeholder
    /// of the size the program shows it at.
    /// </summary>
    internal static class Resources
    {
        private static Icon icon;

        private static Bitmap Blank(int width, int height)
        {
            var bitmap = new Bitmap(width, height);
            using (var g = Graphics.FromImage(bitmap))
                g.Clear(Color.Transparent);
            return bitmap;
        }

        internal static Icon altavan_logo_icon => icon ?? (icon = Icon.FromHandle(Blank(32, 32).GetHicon()));

        internal static Bitmap ALTAVAN_logo => Blank(200, 60);

        internal static Bitmap arrow_gray_right => Blank(16, 16);

        internal static Bitmap double_arrow_black_right => Blank(16, 16);
    }
}
