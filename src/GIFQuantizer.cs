using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace alteLor.PhotoController
{
    /// <summary>
    /// What the GIF quantizers share: turning a picture into an 8 bit per pixel indexed bitmap
    /// with a palette, pixels that are fully transparent or of the transparency colour going to
    /// the palette's transparent entry where it has one.
    /// </summary>
    internal abstract class GIFQuantizer
    {
        protected Color[] palette;
        /// <summary>
        /// The index of the palette entry whose alpha is 0, or -1 where there is none.
        /// </summary>
        protected int transparentIndex=-1;
        protected Color transparencyColor=Color.Transparent;

        /// <summary>
        /// Returns a new indexed bitmap of the picture's size; the picture is left untouched. Every
        /// pixel is read as 32bpp ARGB, so the format the picture had at load time needs no
        /// handling of its own here.
        /// </summary>
        public Bitmap Quantize(Image image,PixelFormat pixelFormat)
        {
            int width=image.Width;
            int height=image.Height;
            int[] pixels=ReadPixels(image);
            Build(pixels);

            Bitmap result=new Bitmap(width,height,PixelFormat.Format8bppIndexed);
            result.SetResolution(image.HorizontalResolution,image.VerticalResolution);
            ColorPalette colorPalette=result.Palette;
            // Entries past the palette repeat its first colour, so they add none.
            for(int i=0;i<colorPalette.Entries.Length;i++)
                colorPalette.Entries[i]=palette[i<palette.Length?i:0];
            result.Palette=colorPalette;

            Dictionary<int,byte> indexes=new Dictionary<int,byte>();
            BitmapData target=result.LockBits(new Rectangle(0,0,width,height),ImageLockMode.WriteOnly,PixelFormat.Format8bppIndexed);
            byte[] row=new byte[target.Stride];
            for(int y=0;y<height;y++)
            {
                for(int x=0;x<width;x++)
                {
                    int argb=pixels[y*width+x];
                    byte index;
                    if(!indexes.TryGetValue(argb,out index))
                    {
                        index=(byte)(IsTransparent(argb)?transparentIndex:IndexOf(Color.FromArgb(argb)));
                        indexes[argb]=index;
                    }
                    row[x]=index;
                }
                Marshal.Copy(row,0,new IntPtr(target.Scan0.ToInt64()+(long)y*target.Stride),row.Length);
            }
            result.UnlockBits(target);
            return result;
        }

        /// <summary>
        /// The picture's pixels as 32bpp ARGB values, row after row.
        /// </summary>
        protected static int[] ReadPixels(Image image)
        {
            using(Bitmap copy=new Bitmap(image))
                return Array.ConvertAll(BitmapFilter.ReadPixels(copy),p=>p.alpha<<24|p.red<<16|p.green<<8|p.blue);
        }

        protected bool IsTransparent(int argb)
        {
            return transparentIndex>=0 && ((argb>>24)==0 || argb==transparencyColor.ToArgb());
        }

        /// <summary>
        /// Called with the picture's pixels before any is looked up.
        /// </summary>
        protected virtual void Build(int[] pixels)
        {
        }

        /// <summary>
        /// The nearest opaque palette entry to the colour.
        /// </summary>
        protected virtual int IndexOf(Color color)
        {
            int best=0;
            int bestDistance=int.MaxValue;
            for(int i=0;i<palette.Length;i++)
            {
                if(i==transparentIndex)
                    continue;
                int r=palette[i].R-color.R;
                int g=palette[i].G-color.G;
                int b=palette[i].B-color.B;
                int distance=r*r+g*g+b*b;
                if(distance<bestDistance)
                {
                    best=i;
                    bestDistance=distance;
                }
            }
            return best;
        }
    }
}
