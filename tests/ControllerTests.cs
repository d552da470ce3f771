/*
 * Checks how a Controller gets its picture and how it behaves without one or after Dispose. A
 * file, a seekable stream, a one-pass decompressing stream and an Image must each give the same 40
 * by 30 picture, before and after Reset. Reset is expected to undo earlier edits. Every edit and
 * property read on a disposed Controller must raise ObjectDisposedException.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using Xunit;

namespace alteLor.PhotoController.Tests
{
    /// <summary>
    /// Loading, Reset, the version and Dispose.
    /// </summary>
    public class ControllerTests
    {
        [Fact]
        public void LoadsFromAFileAStreamAndAnImage()
        {
            // A fresh Guid name avoids clashing with other files in the temp folder; the finally
            // block deletes it once the using blocks have closed.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            Pictures.Quarters().Save(file, ImageFormat.Png);
            // A stream that cannot seek back, as a download, is read once.
            MemoryStream packed = new MemoryStream();
            // leaveOpen is true so packed outlives the GZipStream, whose disposal writes the end
            // of the compressed data; Position is then rewound for reading.
            using (GZipStream zip = new GZipStream(packed, CompressionMode.Compress, true))
                Pictures.Quarters().Save(zip, ImageFormat.Png);
            packed.Position = 0;
            try
            {
                using (Controller fromFile = new Controller(file))
                using (FileStream stream = File.OpenRead(file))
                using (Controller fromStream = new Controller(stream))
                using (Controller fromOnePass = new Controller(new GZipStream(packed, CompressionMode.Decompress)))
                using (Controller fromImage = new Controller(Pictures.Quarters()))
                {
                    // Pixel (39,0) is the top-right corner, which Quarters paints TopRight.
                    foreach (Controller c in new[] { fromFile, fromStream, fromOnePass, fromImage })
                    {
                        Assert.Equal(40, c.Width);
                        Assert.Equal(30, c.Height);
                        Assert.Equal(Pictures.TopRight, Pictures.At(c.Image, 39, 0));
                        // With no edits made, Reset must leave the picture as loaded.
                        c.Reset();
                        Assert.Equal(Pictures.TopRight, Pictures.At(c.Image, 39, 0));
                    }
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void LoadingRefusesWhatIsMissing()
        {
            Assert.Throws<PhotoControllerException>(() => new Controller("no-such-file.png"));
            // A null Image is expected to raise ArgumentNullException, unlike the other missing
            // inputs, which raise PhotoControllerException.
            Assert.Throws<ArgumentNullException>(() => new Controller((Image)null));
            Assert.Throws<PhotoControllerException>(() => new Controller((Stream)null));
            // A Controller made with no picture refuses to report a size or to Reset.
            Controller empty = new Controller();
            Assert.Throws<PhotoControllerException>(() => empty.LoadImage((Image)null));
            Assert.Throws<PhotoControllerException>(() => empty.Width);
            Assert.Throws<PhotoControllerException>(() => empty.Height);
            Assert.Throws<PhotoControllerException>(() => empty.Reset());
        }

        [Fact]
        public void ResetGoesBackToTheLoadedPicture()
        {
            Bitmap picture = Pictures.Quarters();
            Controller c = new Controller(picture);
            c.Resize(10, 10);
            c.Flip(FlipFlags.FlipHorizontal);
            c.Reset();
            // Same allows 2 per channel, so this checks the loaded picture came back, not a
            // byte-exact copy.
            Assert.True(Pictures.Same(picture, c.Image));
        }

        [Fact]
        public void TellsTheVersion()
        {
            Controller c = new Controller();
            Assert.Equal(typeof(Controller).Assembly.GetName().Version, c.GetVersion());
            Assert.Equal("PhotoController Component 1 Developer License", c.GetVersionName());
        }

        [Fact]
        public void EveryEditThrowsOnceDisposed()
        {
            Controller c = new Controller(Pictures.Quarters());
            c.Dispose();
            // The second Dispose sits outside Assert.Throws, so it must return without throwing.
            c.Dispose();
            // Property reads are wrapped in lambdas with a throwaway local so they can run as
            // Actions.
            Action[] edits =
            {
                () => c.Resize(5, 5), () => c.Rotate(90), () => c.Flip(FlipFlags.FlipBoth),
                () => c.Crop(0, 0, 5, 5), () => c.CanvasSize(5, 5, 0, 0, Color.White),
                () => c.CanvasSize(5, 5, AnchorType.TopLeft, Color.White), () => c.ColorAdjust(Color.Red),
                () => c.ColorAdjust(AdjustType.Invert), () => c.Transparent(50), () => c.SetContrast(10),
                () => c.SetBrightness(10), () => c.SetGamma(1, 1, 1), () => c.Filter(new Filters(FilterStyle.Smooth)),
                () => c.SetBorder(new Borders(PhotoBorderStyle.Cross)), () => c.Feather(new FeatherBuilder(40, 30)),
                () => c.Save(), () => c.Save("x.jpg", CompressionType.CompressionNone, 75, PhotoFormat.Jpeg),
                () => c.LoadImage(Pictures.Quarters()), () => { var w = c.Width; }, () => { var i = c.Image; }
            };
            foreach (Action edit in edits)
                Assert.Throws<ObjectDisposedException>(edit);
        }
    }
}
