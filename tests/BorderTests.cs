/*
 * Checks that SetBorder paints a band round the edge and leaves the inside alone, for every border
 * style. Styles feeds each PhotoBorderStyle value into the theory. A second test measures the band
 * against Length, and a third expects a hatched style with a single colour to be refused.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Xunit;

namespace alteLor.PhotoController.Tests
{
    /// <summary>
    /// SetBorder with every style.
    /// </summary>
    public class BorderTests
    {
        public static IEnumerable<object[]> Styles()
        {
            // Wraps each enum value in a one-element array, the row shape MemberData passes as the
            // theory's single argument.
            return Enum.GetValues(typeof(PhotoBorderStyle)).Cast<PhotoBorderStyle>().Select(s => new object[] { s });
        }

        [Theory]
        [MemberData(nameof(Styles))]
        public void DrawsEachStyleAroundTheEdgeOnly(PhotoBorderStyle style)
        {
            Bitmap picture = Pictures.Quarters(80, 60);
            Borders borders = new Borders(style);
            // Only Customize gets a brush; the other styles draw with whatever they carry by
            // default.
            if (style == PhotoBorderStyle.Customize)
                borders.Brush = Brushes.Purple;
            Image result = new Controller(picture).SetBorder(borders);
            Assert.Equal(picture.Size, result.Size);
            // The block from 20 to 59 across and 20 to 39 down must come back unchanged, so every
            // style's default band has to be narrower than 20 pixels.
            for (int y = 20; y < 40; y++)
                for (int x = 20; x < 60; x++)
                    Assert.Equal(picture.GetPixel(x, y), Pictures.At(result, x, y));
            // i runs to 59, covering the full height of the left and right columns but only the
            // first 60 of 80 pixels along the top and bottom rows.
            for (int i = 0; i < 60; i++)
            {
                Assert.NotEqual(picture.GetPixel(i, 0), Pictures.At(result, i, 0));
                Assert.NotEqual(picture.GetPixel(i, 59), Pictures.At(result, i, 59));
                Assert.NotEqual(picture.GetPixel(0, i), Pictures.At(result, 0, i));
                Assert.NotEqual(picture.GetPixel(79, i), Pictures.At(result, 79, i));
            }
        }

        [Fact]
        public void TheBandIsLengthPixelsOnEverySide()
        {
            Bitmap picture = Pictures.Quarters(80, 60);
            Borders borders = new Borders(PhotoBorderStyle.Customize) { Brush = Brushes.Purple, Length = 6 };
            Image custom = new Controller(picture).SetBorder(borders);
            Borders hatch = new Borders(PhotoBorderStyle.Cross) { Length = 6 };
            Image cross = new Controller(picture).SetBorder(hatch);
            // With Length 6 the band is pixels 0 to 5 from each edge: rows 5 and 54 of 60, columns
            // 5 and 74 of 80; one step further in, at 6, 53 and 73, the original must show.
            foreach (Point p in new[] { new Point(40, 5), new Point(40, 54), new Point(5, 30), new Point(74, 30) })
            {
                Assert.Equal(Color.Purple.ToArgb(), Pictures.At(custom, p.X, p.Y).ToArgb());
                // A Cross border with no Colors set is expected to draw only black and white.
                Assert.Contains(Pictures.At(cross, p.X, p.Y).ToArgb(), new[] { Color.Black.ToArgb(), Color.White.ToArgb() });
            }
            foreach (Point p in new[] { new Point(40, 6), new Point(40, 53), new Point(6, 30), new Point(73, 30) })
            {
                Assert.Equal(picture.GetPixel(p.X, p.Y), Pictures.At(custom, p.X, p.Y));
                Assert.Equal(picture.GetPixel(p.X, p.Y), Pictures.At(cross, p.X, p.Y));
            }
        }

        [Fact]
        public void AHatchNeedsTwoColours()
        {
            Borders borders = new Borders(PhotoBorderStyle.Weave) { Colors = new[] { Color.Red } };
            Assert.Throws<PhotoControllerException>(() => new Controller(Pictures.Quarters()).SetBorder(borders));
        }
    }
}
