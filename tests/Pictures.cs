/*
 * Makes the small test pictures and reads them back pixel by pixel. Quarters and Plain draw at 96
 * DPI with Graphics, while At, Near, Colours and Same compare results; At requires each image to
 * be a Bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace alteLor.PhotoController.Tests
{
    /// <summary>
    /// Small pictures the tests make, and ways to read them.
    /// </summary>
    internal static class Pictures
    {
        /// <summary>
        /// The four colours differ in every channel, so any quarter can be told from the others.
        /// </summary>
        public static readonly Color TopLeft = Color.FromArgb(200, 60, 40);
        public static readonly Color TopRight = Color.FromArgb(40, 90, 200);
        public static readonly Color BottomLeft = Color.FromArgb(60, 160, 80);
        public static readonly Color BottomRight = Color.FromArgb(230, 210, 70);

        /// <summary>
        /// A picture in four coloured quarters, at 96 DPI.
        /// </summary>
        public static Bitmap Quarters(int width = 40, int height = 30)
        {
            // 24 bits, so Quarters has no alpha channel, unlike Plain's 32-bit ARGB.
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            bitmap.SetResolution(96, 96);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(TopLeft);
                // The rectangles reach past the right and bottom edges and are clipped; width/2
                // rounds down, so 40 by 30 splits at x=20 and y=15.
                g.FillRectangle(new SolidBrush(TopRight), width / 2, 0, width, height / 2);
                g.FillRectangle(new SolidBrush(BottomLeft), 0, height / 2, width / 2, height);
                g.FillRectangle(new SolidBrush(BottomRight), width / 2, height / 2, width, height);
            }
            return bitmap;
        }

        /// <summary>
        /// One colour all over, at 96 DPI.
        /// </summary>
        public static Bitmap Plain(Color color, int width = 20, int height = 20)
        {
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            bitmap.SetResolution(96, 96);
            using (Graphics g = Graphics.FromImage(bitmap))
                g.Clear(color);
            return bitmap;
        }

        public static Color At(Image image, int x, int y)
        {
            // The cast fails for any Image that is not a Bitmap.
            return ((Bitmap)image).GetPixel(x, y);
        }

        /// <summary>
        /// Every channel, alpha included, may differ by up to tolerance.
        /// </summary>
        public static bool Near(Color a, Color b, int tolerance = 2)
        {
            return Math.Abs(a.R - b.R) <= tolerance && Math.Abs(a.G - b.G) <= tolerance
                && Math.Abs(a.B - b.B) <= tolerance && Math.Abs(a.A - b.A) <= tolerance;
        }

        public static HashSet<int> Colours(Image image)
        {
            HashSet<int> colours = new HashSet<int>();
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                    colours.Add(At(image, x, y).ToArgb());
            return colours;
        }

        /// <summary>
        /// True where the two pictures have the same size and every pixel alike.
        /// </summary>
        public static bool Same(Image a, Image b, int tolerance = 2)
        {
            // Different sizes fail before any pixel is read; tolerance 0 makes the match exact.
            if (a.Width != b.Width || a.Height != b.Height)
                return false;
            for (int y = 0; y < a.Height; y++)
                for (int x = 0; x < a.Width; x++)
                    if (!Near(At(a, x, y), At(b, x, y), tolerance))
                        return false;
            return true;
        }
    }
}
