/*
 * Checks Filter with each FilterStyle except None, then the rules particular filters follow. Most
 * tests go through Filtered, which puts a picture in a new Controller and applies one style at one
 * level. Steps gives a weak and a strong edge, so the level can be seen acting as a threshold.
 * Further tests check smoothing, edge direction, dithering, mosaics, displacement and noise.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Xunit;

namespace alteLor.PhotoController.Tests
{
    /// <summary>
    /// Filter(Filters) with every style, then the rules the filters follow.
    /// </summary>
    public class FilterTests
    {
        public static IEnumerable<object[]> Styles()
        {
            // None is left out since the theory asserts each style changes the picture.
            return Enum.GetValues(typeof(FilterStyle)).Cast<FilterStyle>()
                .Where(s => s != FilterStyle.None).Select(s => new object[] { s });
        }

        private static Image Filtered(Bitmap picture, FilterStyle style, int level)
        {
            return new Controller(picture).Filter(new Filters(style, level));
        }

        /// <summary>
        /// Grey in columns: 0 to x=9, 10 to x=19, then 255: a weak edge and a strong one.
        /// </summary>
        private static Bitmap Steps()
        {
            Bitmap picture = Pictures.Plain(Color.Black, 30, 10);
            using (Graphics g = Graphics.FromImage(picture))
            {
                g.FillRectangle(new SolidBrush(Color.FromArgb(10, 10, 10)), 10, 0, 10, 10);
                g.FillRectangle(Brushes.White, 20, 0, 10, 10);
            }
            return picture;
        }

        [Theory]
        [MemberData(nameof(Styles))]
        public void AppliesEachStyleAtItsDefaultLevelAndKeepsAlpha(FilterStyle style)
        {
            Controller c = new Controller(Pictures.Quarters());
            // Transparent(60) sets alpha to 153, 60 percent of 255, and the filter run after it on
            // the same Controller must leave that alpha on every pixel.
            Image before = c.Transparent(60);
            Image after = c.Filter(new Filters(style));
            Assert.Equal(before.Size, after.Size);
            Assert.False(Pictures.Same(before, after, 0), style + " left the picture as it was");
            for (int y = 0; y < after.Height; y++)
                for (int x = 0; x < after.Width; x++)
                    Assert.Equal(153, Pictures.At(after, x, y).A);
        }

        [Theory]
        [InlineData(FilterStyle.Smooth, 10)]
        [InlineData(FilterStyle.GaussianBlur, 1)]
        [InlineData(FilterStyle.DeepBlur, 10)]
        [InlineData(FilterStyle.Sharpen, 3)]
        [InlineData(FilterStyle.MeanRemoval, 7)]
        public void SmoothingAndSharpeningLeaveAnEvenAreaAsItIs(FilterStyle style, int level)
        {
            Bitmap picture = Pictures.Plain(Color.FromArgb(90, 140, 200));
            // An even area must come through exactly, while the four-colour picture must change
            // somewhere.
            Assert.True(Pictures.Same(picture, Filtered(picture, style, level), 0));
            Assert.False(Pictures.Same(Pictures.Quarters(), Filtered(Pictures.Quarters(), style, level), 0));
        }

        [Fact]
        public void HorizontalAndVerticalEdgesAreToldApart()
        {
            // across is black below y=20, a boundary running sideways; upDown is black right of
            // x=20, a boundary running down.
            Bitmap across = Pictures.Plain(Color.White, 30, 40);
            Bitmap upDown = Pictures.Plain(Color.White, 40, 30);
            using (Graphics g = Graphics.FromImage(across))
                g.FillRectangle(Brushes.Black, 0, 20, 30, 20);
            using (Graphics g = Graphics.FromImage(upDown))
                g.FillRectangle(Brushes.Black, 20, 0, 20, 30);
            Color grey = Color.FromArgb(127, 127, 127);
            // The matching filter must mark the boundary, away from 127 grey, while the other
            // direction's filter must give one colour over the whole picture.
            Assert.NotEqual(grey, Pictures.At(Filtered(across, FilterStyle.EdgeDetectHorizontal, 0), 15, 20));
            Assert.Equal(1, Pictures.Colours(Filtered(across, FilterStyle.EdgeDetectVertical, 0)).Count);
            Assert.NotEqual(grey, Pictures.At(Filtered(upDown, FilterStyle.EdgeDetectVertical, 0), 20, 15));
            Assert.Equal(1, Pictures.Colours(Filtered(upDown, FilterStyle.EdgeDetectHorizontal, 0)).Count);
        }

        [Theory]
        [InlineData(FilterStyle.EdgeDetectKirsh)]
        [InlineData(FilterStyle.EdgeDetectPrewitt)]
        [InlineData(FilterStyle.EdgeDetectSobel)]
        [InlineData(FilterStyle.EdgeDetectHomogenity)]
        [InlineData(FilterStyle.EdgeDetectDifference)]
        public void EdgesShowOnBlackAndWhatFallsBelowTheLevelIsDropped(FilterStyle style)
        {
            // At level 0 the flat areas at x=5 and x=25 stay black, the step of 10 shows on one
            // side of x=10, and the step of 245 at x=20 shows bright.
            Image all = Filtered(Steps(), style, 0);
            Assert.Equal(0, Pictures.At(all, 5, 5).R);
            Assert.Equal(0, Pictures.At(all, 25, 5).R);
            Assert.True(Pictures.At(all, 10, 5).R > 0 || Pictures.At(all, 9, 5).R > 0);
            Assert.True(Pictures.At(all, 20, 5).R > 100);
            // At level 160 the step of 10 falls below the level and vanishes, while the step of
            // 245 stays.
            Image strong = Filtered(Steps(), style, 160);
            Assert.Equal(0, Math.Max(Pictures.At(strong, 9, 5).R, Pictures.At(strong, 10, 5).R));
            Assert.True(Pictures.At(strong, 20, 5).R > 100);
        }

        [Fact]
        public void EdgeEnhanceLightensOnlyTheEdges()
        {
            Image result = Filtered(Steps(), FilterStyle.EdgeEnhance, 0);
            Assert.Equal(0, Pictures.At(result, 5, 5).R);
            // Pixel 19 sits just left of the jump to white, so enhancing must lift it above its
            // 10; at level 20 the step of 10 is left alone.
            Assert.True(Pictures.At(result, 19, 5).R > 10);
            Assert.Equal(10, Pictures.At(Filtered(Steps(), FilterStyle.EdgeEnhance, 20), 10, 5).R);
        }

        [Fact]
        public void DitherKeepsLevelShadesAndCarriesTheErrorAlongTheLineOnly()
        {
            Bitmap picture = Pictures.Plain(Color.FromArgb(100, 100, 100), 40, 10);
            Image across = Filtered(picture, FilterStyle.DitherHorizontal, 3);
            Image down = Filtered(picture, FilterStyle.DitherVertical, 3);
            // xUnit's Subset checks the second set lies inside the first: level 3 allows only the
            // shades 0, 127 and 255.
            Assert.Subset(new HashSet<int> { Color.FromArgb(0, 0, 0).ToArgb(), Color.FromArgb(127, 127, 127).ToArgb(), Color.FromArgb(255, 255, 255).ToArgb() },
                new HashSet<int>(Pictures.Colours(across).Concat(Pictures.Colours(down))));
            // The row mean must stay near 100, so the spread error keeps the grey overall; every
            // row is alike and error moves only along a row, so row 0 must match row 9.
            double mean = 0;
            for (int x = 0; x < 40; x++)
            {
                mean += Pictures.At(across, x, 0).R / 40.0;
                Assert.Equal(Pictures.At(across, x, 0), Pictures.At(across, x, 9));
            }
            Assert.InRange(mean, 90, 110);
            // The same holds down the columns: the first and last columns match, and (0,0) against
            // (0,2) shows the error did travel down.
            for (int y = 0; y < 10; y++)
                Assert.Equal(Pictures.At(down, 0, y), Pictures.At(down, 39, y));
            Assert.NotEqual(Pictures.At(down, 0, 0), Pictures.At(down, 0, 2));
        }

        [Fact]
        public void MosaicFillsBlocksWithTheirMeanAndGridDrawsLines()
        {
            Image mosaic = Filtered(Pictures.Quarters(), FilterStyle.Mosaic, 10);
            // The block from y=10 to 19 is half top-left, half bottom-left.
            Color mean = Color.FromArgb(130, 110, 60);
            for (int y = 10; y < 20; y++)
                for (int x = 0; x < 10; x++)
                    Assert.Equal(mean, Pictures.At(mosaic, x, y));
            Image grid = Filtered(Pictures.Quarters(), FilterStyle.MosaicGrid, 10);
            // Grid lines fall on the block borders at x=10 and y=10, while (5,15) inside a block
            // keeps the mean.
            Assert.Equal(Color.Black.ToArgb(), Pictures.At(grid, 5, 10).ToArgb());
            Assert.Equal(Color.Black.ToArgb(), Pictures.At(grid, 10, 5).ToArgb());
            Assert.Equal(mean, Pictures.At(grid, 5, 15));
        }

        [Theory]
        [InlineData(FilterStyle.Diffuse)]
        [InlineData(FilterStyle.GlassBorder)]
        [InlineData(FilterStyle.Water)]
        public void DisplacingFiltersOnlyMovePixels(FilterStyle style)
        {
            Bitmap picture = Pictures.Quarters();
            // The filtered picture's colours must all be in the original's set, so pixels are
            // moved, not made.
            Assert.Subset(Pictures.Colours(picture), Pictures.Colours(Filtered(picture, style, 10)));
        }

        [Fact]
        public void NoiseStaysGreyWhereColourNoiseDoesNot()
        {
            Bitmap picture = Pictures.Plain(Color.Gray);
            Assert.All(Pictures.Colours(Filtered(picture, FilterStyle.Noise, 10)).Select(Color.FromArgb),
                c => Assert.True(c.R == c.G && c.G == c.B));
            // One pixel whose channels differ is enough to show colour noise varies them
            // separately.
            Assert.Contains(Pictures.Colours(Filtered(picture, FilterStyle.ColorNoise, 10)).Select(Color.FromArgb),
                c => c.R != c.G || c.G != c.B);
        }
    }
}
