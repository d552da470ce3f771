/*
 * Checks Feather, which keeps the picture inside a mask drawn on a FeatherBuilder and fades it
 * into a background across a band. Build draws the same square region through each mask method and
 * overload, and the theory feathers one red picture per shape. Further tests tile a bitmap
 * background, loaded from a file and then from a Bitmap, and check inputs that Feather or the
 * builder refuse.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace alteLor.PhotoController.Tests
{
    /// <summary>
    /// Feathering a red picture into a background through each kind of mask.
    /// </summary>
    public class FeatherTests
    {
        /// <summary>
        /// Takes the mask as a name so InlineData can pass it; each name picks one Build...Mask
        /// overload.
        /// </summary>
        private static void Build(FeatherBuilder builder, string mask)
        {
            // Each shape covers 20 to 40 across and down.
            Point[] square = { new Point(20, 20), new Point(40, 20), new Point(40, 40), new Point(20, 40) };
            PointF[] squareF = Array.ConvertAll(square, p => (PointF)p);
            switch (mask)
            {
                case "Rectangle": builder.BuildRectangleMask(new Rectangle(20, 20, 20, 20)); break;
                case "RectangleF": builder.BuildRectangleMask(new RectangleF(20, 20, 20, 20)); break;
                case "Ellipse": builder.BuildEllipseMask(new Rectangle(20, 20, 20, 20)); break;
                case "EllipseF": builder.BuildEllipseMask(new RectangleF(20, 20, 20, 20)); break;
                case "Polygon": builder.BuildPolygonMask(square); break;
                case "PolygonF": builder.BuildPolygonMask(squareF); break;
                case "ClosedCurve": builder.BuildClosedCurveMask(square); break;
                case "ClosedCurveF": builder.BuildClosedCurveMask(squareF); break;
                case "Path":
                    GraphicsPath path = new GraphicsPath();
                    path.AddPolygon(square);
                    builder.BuildPathMask(path);
                    break;
            }
        }

        [Theory]
        [InlineData("Rectangle")]
        [InlineData("RectangleF")]
        [InlineData("Ellipse")]
        [InlineData("EllipseF")]
        [InlineData("Polygon")]
        [InlineData("PolygonF")]
        [InlineData("ClosedCurve")]
        [InlineData("ClosedCurveF")]
        [InlineData("Path")]
        public void KeepsThePictureInsideAndBlendsIntoTheBackgroundAcrossTheBand(string mask)
        {
            // The builder may be larger than the picture.
            FeatherBuilder builder = new FeatherBuilder(90, 70) { Band = 8, BackgroundColor = Color.White };
            Build(builder, mask);
            // The result must keep the 60 by 60 size of the picture, not the builder's.
            Image result = new Controller(Pictures.Plain(Color.Red, 60, 60)).Feather(builder);
            Assert.Equal(new Size(60, 60), result.Size);
            Assert.Equal(Color.Red.ToArgb(), Pictures.At(result, 30, 30).ToArgb());
            // Points near the corners lie far outside every shape and past the band, so they are
            // plain background.
            Assert.Equal(Color.White.ToArgb(), Pictures.At(result, 2, 2).ToArgb());
            Assert.Equal(Color.White.ToArgb(), Pictures.At(result, 57, 57).ToArgb());
            // Up from the centre and out to the left: red, then a blend, then white.
            foreach (Func<int, Color> line in new Func<int, Color>[] { i => Pictures.At(result, 30, 30 - i), i => Pictures.At(result, 30 - i, 30) })
            {
                // Red is 255,0,0 and white 255,255,255, so green alone traces the fade from 0 to
                // 255. Green must never drop outward, and the count of pixels strictly between 20
                // and 235 measures the blend, expected between 4 and 12 for a band of 8.
                int blended = 0, last = 0;
                // i from 0 to 30 runs from the centre at 30 to the picture's edge at 0, crossing
                // the shape's edge at 20.
                for (int i = 0; i <= 30; i++)
                {
                    Assert.True(line(i).G >= last, mask + " does not lighten outward at " + i);
                    last = line(i).G;
                    if (last > 20 && last < 235)
                        blended++;
                }
                Assert.InRange(blended, 4, 12);
            }
        }

        [Fact]
        public void TilesABitmapBackground()
        {
            // Only pixel (0,0) of the 4 by 4 tile is lime, so lime marks where each tile copy
            // starts.
            Bitmap tile = Pictures.Plain(Color.Blue, 4, 4);
            tile.SetPixel(0, 0, Color.Lime);
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            tile.Save(file, ImageFormat.Png);
            try
            {
                FeatherBuilder builder = new FeatherBuilder(40, 40) { BackgroundStyle = FeatherBackgroundStyle.UseBitmap };
                builder.LoadTileBitmap(file);
                // The ellipse covers 15 to 25, so (20,20) keeps the picture's red.
                builder.BuildEllipseMask(15, 15, 10, 10);
                Image result = new Controller(Pictures.Plain(Color.Red, 40, 40)).Feather(builder);
                Assert.Equal(Color.Red.ToArgb(), Pictures.At(result, 20, 20).ToArgb());
                // Lime at (4,0) and (36,36), multiples of 4 on both axes, and blue at (5,0) show
                // the tile repeats every 4 pixels from the top-left corner.
                Assert.Equal(Color.Lime.ToArgb(), Pictures.At(result, 4, 0).ToArgb());
                Assert.Equal(Color.Lime.ToArgb(), Pictures.At(result, 36, 36).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), Pictures.At(result, 5, 0).ToArgb());
                // Loading a Bitmap replaces the file's tile on the same builder, so the next
                // Feather uses yellow.
                builder.LoadTileBitmap(Pictures.Plain(Color.Yellow, 4, 4));
                result = new Controller(Pictures.Plain(Color.Red, 40, 40)).Feather(builder);
                Assert.Equal(Color.Yellow.ToArgb(), Pictures.At(result, 4, 0).ToArgb());
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void RefusesWhatCannotBeFeathered()
        {
            // The builder is 30 wide, narrower than the 40 by 40 picture, though taller than it.
            FeatherBuilder small = new FeatherBuilder(30, 60);
            small.BuildRectangleMask(5, 5, 10, 10);
            Assert.Throws<PhotoControllerException>(() => new Controller(Pictures.Plain(Color.Red, 40, 40)).Feather(small));
            Assert.Throws<PhotoControllerException>(() => small.Band = -1);
            FeatherBuilder noTile = new FeatherBuilder(40, 40) { BackgroundStyle = FeatherBackgroundStyle.UseBitmap };
            // With UseBitmap chosen, setting BackgroundColor is refused.
            Assert.Throws<PhotoControllerException>(() => noTile.BackgroundColor = Color.Red);
        }
    }
}
