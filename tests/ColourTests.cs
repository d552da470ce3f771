/*
 * Checks Controller's colour edits on single-colour pictures: scaling channels by a colour or a
 * ColorMatrix, the AdjustType presets, transparency, contrast, brightness and per-channel gamma.
 * After builds a fresh picture and Controller for each edit, so no edit inherits another's result.
 * Out-of-range amounts are expected to leave the picture as it was, while out-of-range gamma is
 * refused.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Xunit;

namespace alteLor.PhotoController.Tests
{
    /// <summary>
    /// Colour adjustments, transparency, contrast, brightness and gamma.
    /// </summary>
    public class ColourTests
    {
        /// <summary>
        /// Reads pixel (5,5) of a 20 by 20 one-colour picture; any pixel would serve.
        /// </summary>
        private static Color After(Color colour, System.Func<Controller, Image> edit)
        {
            return Pictures.At(edit(new Controller(Pictures.Plain(colour))), 5, 5);
        }

        [Fact]
        public void ScalesTheChannelsByAColourOrAMatrix()
        {
            Color colour = Color.FromArgb(200, 100, 50);
            // Each channel scales by the given colour over 255: 200 stays 200, 100 times 128/255
            // is about 50, and 50 times 0 is 0; Near allows for rounding.
            Assert.True(Pictures.Near(Color.FromArgb(200, 50, 0), After(colour, c => c.ColorAdjust(Color.FromArgb(255, 128, 0)))));
            // GDI+ reads row i as what input channel i adds to each output, so the first and third
            // rows swap red and blue.
            ColorMatrix swap = new ColorMatrix(new[]
            {
                new float[] { 0, 0, 1, 0, 0 }, new float[] { 0, 1, 0, 0, 0 }, new float[] { 1, 0, 0, 0, 0 },
                new float[] { 0, 0, 0, 1, 0 }, new float[] { 0, 0, 0, 0, 1 }
            });
            Assert.True(Pictures.Near(Color.FromArgb(50, 100, 200), After(colour, c => c.ColorAdjust(swap))));
        }

        [Fact]
        public void AppliesEachAdjustType()
        {
            Color colour = Color.FromArgb(200, 100, 50);
            // Invert takes each channel from 255: 255-200, 255-100 and 255-50.
            Assert.Equal(Color.FromArgb(55, 155, 205), After(colour, c => c.ColorAdjust(AdjustType.Invert)));
            Assert.Equal(colour, After(colour, c => c.ColorAdjust(AdjustType.Customize)));
            // GrayScale weighs green most; Grey takes the plain mean.
            Assert.Equal(Color.FromArgb(149, 149, 149), After(Color.Lime, c => c.ColorAdjust(AdjustType.GrayScale)));
            Assert.Equal(Color.FromArgb(85, 85, 85), After(Color.Lime, c => c.ColorAdjust(AdjustType.Grey)));
            Color sepia = After(Color.FromArgb(128, 128, 128), c => c.ColorAdjust(AdjustType.Sepia));
            Assert.True(sepia.R > sepia.G && sepia.G > sepia.B + 20, sepia.ToString());
        }

        [Fact]
        public void BlackWhiteSplitsAtBrightness128()
        {
            // The left ten columns are 127 and the rest 129, one step either side of 128, so x=9
            // and x=10 show which side each lands on.
            Bitmap picture = Pictures.Plain(Color.FromArgb(129, 129, 129));
            using (Graphics g = Graphics.FromImage(picture))
                g.FillRectangle(new SolidBrush(Color.FromArgb(127, 127, 127)), 0, 0, 10, 20);
            Image result = new Controller(picture).ColorAdjust(AdjustType.BlackWhite);
            Assert.Equal(PixelFormat.Format1bppIndexed, result.PixelFormat);
            Assert.Equal(Color.Black.ToArgb(), Pictures.At(result, 9, 5).ToArgb());
            Assert.Equal(Color.White.ToArgb(), Pictures.At(result, 10, 5).ToArgb());
        }

        [Fact]
        public void MakesItSeeThrough()
        {
            // 40 gives alpha 102, which is 40 percent of 255; 101 is out of range and leaves alpha
            // at 255.
            Assert.Equal(102, After(Color.Red, c => c.Transparent(40)).A);
            // Quarters is 24-bit with no alpha, yet the result must still carry alpha 102.
            Assert.Equal(Color.FromArgb(102, Pictures.TopLeft), Pictures.At(new Controller(Pictures.Quarters()).Transparent(40), 0, 0));
            Assert.Equal(255, After(Color.Red, c => c.Transparent(101)).A);
        }

        [Fact]
        public void ChangesContrast()
        {
            // 0 changes nothing; 50 pushes channels away from the middle, so red 100 falls and
            // green 160 rises.
            Assert.Equal(Color.FromArgb(100, 160, 128), After(Color.FromArgb(100, 160, 128), c => c.SetContrast(0)));
            Color more = After(Color.FromArgb(100, 160, 128), c => c.SetContrast(50));
            Assert.True(more.R < 100 && more.G > 160, more.ToString());
            // -100 flattens every channel to 128, and 101, out of range, leaves the colour
            // unchanged.
            Assert.Equal(Color.FromArgb(128, 128, 128), After(Color.FromArgb(30, 220, 128), c => c.SetContrast(-100)));
            Assert.Equal(Color.FromArgb(30, 220, 128), After(Color.FromArgb(30, 220, 128), c => c.SetContrast(101)));
        }

        [Fact]
        public void ChangesBrightness()
        {
            // 20 adds 51, which is 20 percent of 255: 100 becomes 151, 0 becomes 51 and 250 clips
            // at 255; 101 and -1 change nothing.
            Assert.Equal(Color.FromArgb(151, 51, 255), After(Color.FromArgb(100, 0, 250), c => c.SetBrightness(20)));
            Assert.Equal(Color.FromArgb(100, 0, 250), After(Color.FromArgb(100, 0, 250), c => c.SetBrightness(101)));
            Assert.Equal(Color.FromArgb(100, 0, 250), After(Color.FromArgb(100, 0, 250), c => c.SetBrightness(-1)));
        }

        [Fact]
        public void ChangesGammaPerChannel()
        {
            // The numbers fit 255 times (v/255) to the power 1/gamma: gamma 2 takes 128 to about
            // 181, 1 keeps 128, 0.5 gives about 64.
            Color result = After(Color.FromArgb(128, 128, 128), c => c.SetGamma(2, 1, 0.5));
            Assert.Equal(Color.FromArgb(181, 128, 64), result);
            Controller controller = new Controller(Pictures.Plain(Color.Gray));
            // Values just outside 0.2 to 5 are refused, while 0.2 and 5 themselves are accepted
            // and blue, at gamma 1, keeps Gray's value.
            Assert.Throws<PhotoControllerException>(() => controller.SetGamma(0.1, 1, 1));
            Assert.Throws<PhotoControllerException>(() => controller.SetGamma(1, 5.1, 1));
            Assert.Throws<PhotoControllerException>(() => controller.SetGamma(1, 1, 0.19));
            Assert.Equal(Color.Gray.B, Pictures.At(controller.SetGamma(0.2, 5, 1), 0, 0).B);
        }
    }
}
