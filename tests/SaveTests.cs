/*
 * Tests that a Controller saves its picture in JPEG, TIFF and four GIF modes, both to files and to
 * returned Image objects, and that editing still works afterwards. Each test gets a fresh
 * temporary folder from the constructor, and Dispose deletes it. Saved output is checked for its
 * raw format, and its pixels are compared with the source bitmap. Near compares two sample points
 * within a tolerance, and Error sums the channel differences over every pixel.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Xunit;

namespace alteLor.PhotoController.Tests
{
    /// <summary>
    /// Saving to a file and to an Image in JPEG, TIFF and the four GIF modes.
    /// </summary>
    public class SaveTests : IDisposable
    {
        /// <summary>
        /// The Guid gives each test instance its own folder. xUnit builds a new instance for every
        /// test, so tests never share saved files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public SaveTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The recursive flag removes the saved files together with the folder. Each loaded
            // Image is disposed in a using block first, because Image.FromFile keeps its file open
            // until disposed.
            Directory.Delete(folder, true);
        }

        private static bool Near(Image image, Bitmap picture, int tolerance)
        {
            // Only two points are compared: (5,5) near the top-left corner and (35,25) near the
            // bottom-right of the 40 by 30 picture.
            return Pictures.Near(picture.GetPixel(5, 5), Pictures.At(image, 5, 5), tolerance)
                && Pictures.Near(picture.GetPixel(35, 25), Pictures.At(image, 35, 25), tolerance);
        }

        /// <summary>
        /// How far a picture strays from another, over all pixels.
        /// </summary>
        private static long Error(Image image, Bitmap picture)
        {
            long error = 0;
            for (int y = 0; y < picture.Height; y++)
                for (int x = 0; x < picture.Width; x++)
                {
                    Color a = Pictures.At(image, x, y), b = picture.GetPixel(x, y);
                    // Alpha is ignored. A pixel that differs by (3,0,1) adds 4. The loops run over
                    // the bitmap's size, so the image must be at least as large.
                    error += Math.Abs(a.R - b.R) + Math.Abs(a.G - b.G) + Math.Abs(a.B - b.B);
                }
            return error;
        }

        [Fact]
        public void SavesJpegAndTiffFiles()
        {
            Bitmap picture = Pictures.Quarters();
            Controller c = new Controller(picture);
            string jpeg = Path.Combine(folder, "a.jpg"), quality = Path.Combine(folder, "b.JPEG"), tiff = Path.Combine(folder, "c.tif");
            // The existing text file must be overwritten by a real JPEG, or FromFile below would
            // fail.
            File.WriteAllText(jpeg, "an older file");
            c.Save(jpeg);
            c.Save(quality, 90);
            // The uppercase ".JPEG" extension is still read as JPEG. LZW TIFF is lossless, so it
            // is checked below with tolerance 0, while the JPEGs are allowed 12.
            c.Save(tiff, CompressionType.CompressionLZW);
            foreach (string file in new[] { jpeg, quality })
                using (Image saved = Image.FromFile(file))
                {
                    Assert.Equal(ImageFormat.Jpeg, saved.RawFormat);
                    Assert.True(Near(saved, picture, 12));
                }
            using (Image saved = Image.FromFile(tiff))
            {
                Assert.Equal(ImageFormat.Tiff, saved.RawFormat);
                Assert.True(Near(saved, picture, 0));
            }
            // With a quality the extension chooses the format.
            c.Save(tiff, 90);
            c.Save(Path.Combine(folder, "e.gif"), 90);
            using (Image saved = Image.FromFile(tiff))
                Assert.Equal(ImageFormat.Tiff, saved.RawFormat);
            using (Image saved = Image.FromFile(Path.Combine(folder, "e.gif")))
                Assert.Equal(ImageFormat.Gif, saved.RawFormat);
            // An extension with no quality-capable format throws, and no file is left behind.
            Assert.Throws<PhotoControllerException>(() => c.Save(Path.Combine(folder, "d.png"), 75));
            Assert.False(File.Exists(Path.Combine(folder, "d.png")));
        }

        [Fact]
        public void ASavedJpegLoadedAgainCanBeEdited()
        {
            string file = Path.Combine(folder, "again.jpg");
            new Controller(Pictures.Quarters()).Save(file);
            using (Controller c = new Controller(file))
            {
                // The reloaded 40 by 30 JPEG fits the 80 box at twice its size.
                Assert.Equal(new Size(80, 60), c.Scale(80, 80).Size);
                Assert.Equal(new Size(40, 30), c.Crop(0, 0, 40, 30).Size);
                c.Filter(new Filters(FilterStyle.Sharpen));
                // An alpha of 102 is 40 percent of 255.
                Assert.Equal(102, Pictures.At(c.Transparent(40), 5, 5).A);
            }
        }

        [Fact]
        public void EditsGoOnAfterFeatherAndAfterSavingToAnImage()
        {
            Bitmap picture = Pictures.Quarters();
            // A resolution is set so that the checks below show that Feather and Save(80) carry it
            // over to their results.
            picture.SetResolution(72, 72);
            Controller feathered = new Controller(picture), saved = new Controller(picture);
            FeatherBuilder builder = new FeatherBuilder(40, 30) { Band = 4, BackgroundColor = Color.White };
            builder.BuildRectangleMask(new Rectangle(0, 0, 40, 30));
            Assert.Equal(72, feathered.Feather(builder).HorizontalResolution);
            Assert.Equal(72, saved.Save(80).HorizontalResolution);
            // Both controllers must accept scaling, filtering and transparency after the call that
            // returned an Image.
            foreach (Controller c in new[] { feathered, saved })
            {
                Assert.Equal(new Size(80, 60), c.Scale(80, 80).Size);
                c.Filter(new Filters(FilterStyle.Sharpen));
                Assert.Equal(102, Pictures.At(c.Transparent(40), 5, 5).A);
            }
        }

        [Theory]
        [InlineData(CompressionType.GifOctreeQuantizer, 16, 0)]
        [InlineData(CompressionType.GifWebSafe, 216, 26)]
        [InlineData(CompressionType.GifStandard256, 256, 43)]
        [InlineData(CompressionType.GifAdaptive, 256, 0)]
        public void SavesGifFilesWithinEachPalette(CompressionType mode, int colours, int tolerance)
        {
            Bitmap picture = Pictures.Quarters();
            // The gradient ellipse adds many in-between colours, so each palette mode has to
            // reduce them.
            using (Graphics g = Graphics.FromImage(picture))
                g.FillEllipse(new System.Drawing.Drawing2D.LinearGradientBrush(new Point(0, 0), new Point(40, 0), Color.Black, Color.White), 10, 10, 20, 10);
            string file = Path.Combine(folder, mode + ".gif");
            new Controller(picture).Save(file, mode, 16, PhotoFormat.Gif);
            using (Image saved = Image.FromFile(file))
            {
                Assert.Equal(ImageFormat.Gif, saved.RawFormat);
                // At least two colours must remain, and no more than the mode's palette holds: 216
                // for web-safe, 256 for the full palettes, 16 for octree here.
                Assert.InRange(Pictures.Colours(saved).Count, 2, colours);
                Assert.True(Near(saved, picture, tolerance));
            }
            // This second overload takes a transparency flag and a colour. With transparency off,
            // the same tolerance must still hold.
            new Controller(picture).Save(file, mode, false, Color.Empty);
            using (Image saved = Image.FromFile(file))
                Assert.True(Near(saved, picture, tolerance));
        }

        [Fact]
        public void GifRefusesOtherCompressions()
        {
            Controller c = new Controller(Pictures.Quarters());
            // A non-GIF compression with PhotoFormat.Gif throws, both for a file and for an Image.
            Assert.Throws<PhotoControllerException>(() => c.Save(Path.Combine(folder, "x.gif"), CompressionType.CompressionLZW, 75, PhotoFormat.Gif));
            Assert.Throws<PhotoControllerException>(() => c.Save(CompressionType.CompressionNone, 75, PhotoFormat.Gif));
        }

        [Fact]
        public void SavesToAnImageWithTheQualityAndFormatAsked()
        {
            Bitmap picture = Pictures.Quarters();
            Controller c = new Controller(picture);
            Image standard = c.Save();
            Assert.Equal(ImageFormat.Jpeg, standard.RawFormat);
            Assert.True(Near(standard, picture, 12));
            c.Reset();
            long coarse = Error(c.Save(10), picture);
            c.Reset();
            long fine = Error(c.Save(95), picture);
            // Error over every pixel must fall sharply as quality rises: quality 10 must stray
            // more than twice as far as quality 95.
            Assert.True(coarse > 2 * fine, coarse + " against " + fine);
            c.Reset();
            Image tiff = c.Save(CompressionType.CompressionLZW);
            Assert.Equal(ImageFormat.Tiff, tiff.RawFormat);
            // LZW is lossless, so the summed error is exactly zero.
            Assert.Equal(0, Error(tiff, picture));
        }

        [Theory]
        [InlineData(CompressionType.GifOctreeQuantizer, true)]
        [InlineData(CompressionType.GifWebSafe, true)]
        [InlineData(CompressionType.GifStandard256, false)]
        [InlineData(CompressionType.GifAdaptive, true)]
        public void GifImagesMapTheTransparencyColourToAClearEntry(CompressionType mode, bool clears)
        {
            Bitmap picture = Pictures.Quarters();
            Image gif = new Controller(picture).Save(mode, true, Pictures.TopLeft);
            Assert.Equal(PixelFormat.Format8bppIndexed, gif.PixelFormat);
            // The transparency colour is the top-left quarter's colour, at (5,5). Standard256
            // keeps that pixel opaque and has no clear palette entry, while the other three modes
            // clear it.
            Assert.Equal(clears ? 0 : 255, Pictures.At(gif, 5, 5).A);
            Assert.Equal(255, Pictures.At(gif, 35, 25).A);
            Assert.Equal(clears, gif.Palette.Entries.Any(e => e.A == 0));
        }

        [Fact]
        public void GifImagesClearFullyTransparentPixels()
        {
            // The background is fully transparent, with a red stripe over x 10 to 19 and y 0 to
            // 19. So (5,5) lies outside the stripe and (15,5) inside it.
            Bitmap picture = Pictures.Plain(Color.Transparent);
            using (Graphics g = Graphics.FromImage(picture))
                g.FillRectangle(Brushes.Red, 10, 0, 10, 20);
            Image gif = new Controller(picture).Save(CompressionType.GifOctreeQuantizer, 8, PhotoFormat.Gif);
            Assert.Equal(0, Pictures.At(gif, 5, 5).A);
            Assert.Equal(Color.Red.ToArgb(), Pictures.At(gif, 15, 5).ToArgb());
        }
    }
}
