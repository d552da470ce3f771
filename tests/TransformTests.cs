/*
 * Tests of the Controller's geometric edits: resizing, scaling to fit a box, turning, mirroring,
 * cropping and changing the canvas. The asserts show that each call works on the result of the
 * previous one, and Reset makes later edits measure from the 40 by 30 Quarters picture again.
 * Sizes, factors and crop corners that are zero or negative throw PhotoControllerException. Pixels
 * are read back at known points to show where each quarter of the picture ended up.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Xunit;

namespace alteLor.PhotoController.Tests
{
    /// <summary>
    /// Size, turning, mirroring, cropping and the canvas.
    /// </summary>
    public class TransformTests
    {
        [Fact]
        public void ChangesTheSize()
        {
            Controller c = new Controller(Pictures.Quarters());
            Assert.Equal(new Size(20, 10), c.Resize(new Size(20, 10)).Size);
            // Resize(0.5f) halves the current 60 by 45, not the original, to 30 by 22.5, and the
            // fraction is dropped.
            Assert.Equal(new Size(60, 45), c.Resize(60, 45).Size);
            Assert.Equal(new Size(30, 22), c.Resize(0.5f).Size);
            // The 30 by 22 picture fits a 20 box at a factor of 2/3, which gives 20 by 14.67, cut
            // to 14.
            Image scaled = c.Scale(20, 20);
            Assert.Equal(new Size(20, 14), scaled.Size);
            // (15,10) lies in the bottom-right quarter of the 20 by 14 result.
            Assert.Equal(Pictures.BottomRight, Pictures.At(scaled, 15, 10));
        }

        [Fact]
        public void ScaleKeepsThePhysicalAspectOfEachResolution()
        {
            Bitmap picture = Pictures.Quarters(80, 60);
            picture.SetResolution(96, 48);
            // 80/96 by 60/48 inches fits a 40 box at a ratio of 32: 26 by 40 pixels.
            Assert.Equal(new Size(26, 40), new Controller(picture).Scale(40, 40).Size);
        }

        [Fact]
        public void SizesMustBeAboveZero()
        {
            Controller c = new Controller(Pictures.Quarters());
            // Each size, the factor and the Scale box are checked separately for values above
            // zero.
            Assert.Throws<PhotoControllerException>(() => c.Resize(0, 10));
            Assert.Throws<PhotoControllerException>(() => c.Resize(new Size(10, -1)));
            Assert.Throws<PhotoControllerException>(() => c.Resize(0f));
            Assert.Throws<PhotoControllerException>(() => c.Scale(0, 10));
        }

        [Fact]
        public void DrawingModesApplyToLaterEdits()
        {
            Controller c = new Controller(Pictures.Plain(Color.Red));
            // Transparent(50) gives alpha 127, half of 255 with the fraction dropped.
            c.Transparent(50);
            // Drawn over the white canvas, the half-transparent red blends; copied, it stays as it is.
            Assert.Equal(255, Pictures.At(c.CanvasSize(20, 20, 0, 0, Color.White), 5, 5).A);
            c.Reset();
            c.Transparent(50);
            c.CompositingMode = CompositingMode.SourceCopy;
            Assert.Equal(127, Pictures.At(c.CanvasSize(20, 20, 0, 0, Color.White), 5, 5).A);
        }

        [Fact]
        public void TurnsByQuarters()
        {
            Controller c = new Controller(Pictures.Quarters());
            // A quarter turn swaps 40 by 30 to 30 by 40. The top-left quarter moves to the
            // top-right corner (29,0), so the turn is clockwise.
            Image turned = c.Rotate(90);
            Assert.Equal(new Size(30, 40), turned.Size);
            Assert.Equal(Pictures.TopLeft, Pictures.At(turned, 29, 0));
            // The turns add up: -90 undoes the earlier 90, 540 acts as a half turn, and 360 leaves
            // the half-turned picture as it is.
            Assert.Equal(Pictures.TopLeft, Pictures.At(c.Rotate(-90), 0, 0));
            Assert.Equal(Pictures.BottomRight, Pictures.At(c.Rotate(540), 0, 0));
            Assert.Equal(Pictures.BottomRight, Pictures.At(c.Rotate(360), 0, 0));
        }

        [Theory]
        [InlineData(30f)]
        [InlineData(120f)]
        [InlineData(210f)]
        [InlineData(300f)]
        public void TurnsAnyOtherAngleOnALargerCanvas(float angle)
        {
            Controller c = new Controller(Pictures.Plain(Color.Red, 100, 50));
            // The width is 100·|cos a| + 50·|sin a| and the height is 100·|sin a| + 50·|cos a|. At
            // 30 degrees these give 86.6+25 and 50+43.3. At 120 degrees the two swap, and angle %
            // 180 maps 210 to 30 and 300 to 120.
            Image turned = c.Rotate(angle, Color.White);
            // The bounding box of a 100x50 picture turned by 30 degrees (and 210) is 112x93.
            Assert.Equal(angle % 180 == 30 ? new Size(112, 93) : new Size(93, 112), turned.Size);
            // The corner (0,0) lies outside the turned rectangle, so it shows the background
            // colour.
            Assert.Equal(Color.White.ToArgb(), Pictures.At(turned, 0, 0).ToArgb());
            Assert.True(Pictures.Near(Color.Red, Pictures.At(turned, turned.Width / 2, turned.Height / 2)));
            // Each corner of the turned picture reaches a side of the box, within rounding.
            Rectangle extent = Rectangle.Empty;
            for (int y = 0; y < turned.Height; y++)
                for (int x = 0; x < turned.Width; x++)
                    if (Pictures.Near(Color.Red, Pictures.At(turned, x, y), 60))
                        extent = extent.IsEmpty ? new Rectangle(x, y, 1, 1) : Rectangle.Union(extent, new Rectangle(x, y, 1, 1));
            Assert.True(extent.Left <= 2 && extent.Top <= 2 && extent.Right >= turned.Width - 2 && extent.Bottom >= turned.Height - 2, extent.ToString());
        }

        [Fact]
        public void Mirrors()
        {
            Controller c = new Controller(Pictures.Quarters());
            // The flips add up: horizontal, then vertical, gives a half turn, and FlipBoth then
            // restores the original.
            Assert.Equal(Pictures.TopRight, Pictures.At(c.Flip(FlipFlags.FlipHorizontal), 0, 0));
            Assert.Equal(Pictures.BottomRight, Pictures.At(c.Flip(FlipFlags.FlipVertical), 0, 0));
            Assert.Equal(Pictures.TopLeft, Pictures.At(c.Flip(FlipFlags.FlipBoth), 0, 0));
        }

        [Fact]
        public void CutsOutAPart()
        {
            Controller c = new Controller(Pictures.Quarters(120, 90));
            // Crop takes two corners, not a size: (10,20) to (110,70) gives 100 by 50.
            Image part = c.Crop(10, 20, 110, 70);
            Assert.Equal(new Size(100, 50), part.Size);
            Assert.Equal(Pictures.TopLeft, Pictures.At(part, 0, 0));
            Assert.Equal(Pictures.BottomRight, Pictures.At(part, 99, 49));
            // This crop takes the right half of the 100 by 50 result above, so the result's
            // bottom-right pixel still lies in the bottom-right quarter.
            part = c.Crop(new Point(50, 0), new Point(100, 50));
            Assert.Equal(new Size(50, 50), part.Size);
            Assert.Equal(Pictures.BottomRight, Pictures.At(part, 49, 49));
            Assert.Throws<PhotoControllerException>(() => c.Crop(-1, 0, 5, 5));
            Assert.Throws<PhotoControllerException>(() => c.Crop(new Point(0, 0), new Point(5, -5)));
        }

        [Fact]
        public void ChangesTheCanvasAtAPoint()
        {
            Controller c = new Controller(Pictures.Quarters());
            // The picture's top-left pixel lands at (5,10), and (4,10) just left of it stays
            // white.
            Image canvas = c.CanvasSize(50, 40, 5, 10, Color.White);
            Assert.Equal(new Size(50, 40), canvas.Size);
            Assert.Equal(Color.White.ToArgb(), Pictures.At(canvas, 4, 10).ToArgb());
            Assert.Equal(Pictures.TopLeft, Pictures.At(canvas, 5, 10));
            c.Reset();
            // A negative offset shifts the picture up and left. Canvas (0,0) shows picture
            // (30,20), which lies in the bottom-right quarter.
            Assert.Equal(Pictures.BottomRight, Pictures.At(c.CanvasSize(10, 10, -30, -20, Color.White), 0, 0));
            Assert.Throws<PhotoControllerException>(() => c.CanvasSize(0, 10, 0, 0, Color.White));
            Assert.Throws<PhotoControllerException>(() => c.CanvasSize(10, 0, AnchorType.MiddleCenter, Color.White));
        }

        /// <summary>
        /// Each anchor with a canvas larger, smaller, and larger one way only: the picture sits at
        /// the anchored side, or the anchored part of it is kept, and the rest is background.
        /// </summary>
        [Theory]
        [InlineData(AnchorType.TopLeft)]
        [InlineData(AnchorType.TopCenter)]
        [InlineData(AnchorType.TopRight)]
        [InlineData(AnchorType.MiddleLeft)]
        [InlineData(AnchorType.MiddleCenter)]
        [InlineData(AnchorType.MiddleRight)]
        [InlineData(AnchorType.BottomLeft)]
        [InlineData(AnchorType.BottomCenter)]
        [InlineData(AnchorType.BottomRight)]
        public void ChangesTheCanvasAtEachAnchor(AnchorType anchor)
        {
            Bitmap picture = Pictures.Quarters();
            // The anchor's number is read row by row. For example, the value 5 gives column 2 and
            // row 1.
            int column = (int)anchor % 3, row = (int)anchor / 3;
            // The four sizes are larger both ways, smaller both ways, narrower but taller, and
            // wider but shorter.
            foreach (Size size in new[] { new Size(60, 50), new Size(20, 14), new Size(20, 50), new Size(60, 14) })
            {
                Controller c = new Controller(picture);
                Image canvas = c.CanvasSize(size.Width, size.Height, anchor, Color.White);
                Assert.Equal(size, canvas.Size);
                // A centred 20-wide canvas gives left = -10, so picture columns 10 to 29 show. A
                // right-anchored 60-wide canvas gives left = 20.
                int left = column == 0 ? 0 : column == 1 ? size.Width / 2 - 20 : size.Width - 40;
                int top = row == 0 ? 0 : row == 1 ? size.Height / 2 - 15 : size.Height - 30;
                for (int y = 0; y < size.Height; y++)
                    for (int x = 0; x < size.Width; x++)
                    {
                        // Each canvas pixel is mapped back into the picture. Pixels that fall
                        // outside its 40 by 30 area must be white.
                        bool inside = x - left >= 0 && x - left < 40 && y - top >= 0 && y - top < 30;
                        Color expected = inside ? picture.GetPixel(x - left, y - top) : Color.White;
                        Assert.True(expected.ToArgb() == Pictures.At(canvas, x, y).ToArgb(),
                            $"{anchor} {size} at {x},{y}: {Pictures.At(canvas, x, y)}, not {expected}");
                    }
            }
        }
    }
}
