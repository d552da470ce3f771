using System;
using System.Drawing.Imaging;
using System.Drawing;

namespace alteLor.PhotoController
{
    /// <summary>
    /// This class is used to blend the background and the foreground image according to the mask settings.
    /// </summary>
    sealed class FeatherHelper:IDisposable
    {
        private Bitmap bitmapForeground;
        private Bitmap bitmapFeathering;
        private Bitmap bitmapBackground;
        private Bitmap bitmapMask;
        private FeatherBuilder builder;      

        /// <summary>
        /// Release all resources use by this FeatherHelper object.
        /// </summary>
        public void Dispose()
        {
            if(bitmapFeathering!=null) {bitmapFeathering.Dispose();}
        }

        /// <summary>
        /// FeatherHelper constructor.
        /// </summary>
        /// <param name="bitmap">The foreground image.</param>
        public FeatherHelper(FeatherBuilder fbuilder,Bitmap bitmap)
        {
            builder=fbuilder;
            bitmapForeground=bitmap;
            bitmapBackground=fbuilder.bitmapBackground;
            bitmapMask=fbuilder.bitmapMask;
            bitmapFeathering=null;
           
            // The background and mask are locked over the foreground's rectangle, so they must be
            // at least as large as the foreground.
            if(this.bitmapForeground.Width>builder.Width || this.bitmapForeground.Height>builder.Height)
            {
                throw new PhotoControllerException("The width and height in FeatherBuilder is smaller than those of feathering image!");
            }
        }

        /// <summary>
        /// Perform feathering.
        /// </summary>
        /// <returns>The result bitmap.</returns>
        public Bitmap DoFeather()
        {
            // Each call makes a new result bitmap; the caller gets a clone, so the previous result
            // can be freed here.
            if(bitmapFeathering!=null){ bitmapFeathering.Dispose(); bitmapFeathering=null;}
            bitmapFeathering=new Bitmap(bitmapForeground.Width,bitmapForeground.Height,bitmapForeground.PixelFormat);
            bitmapFeathering.SetResolution(bitmapForeground.HorizontalResolution,bitmapForeground.VerticalResolution);
            unsafe
            {
                // Step 1: lock the bits of all four bitmap
                Rectangle rect=new Rectangle(0,0,bitmapFeathering.Width,bitmapFeathering.Height);
                
                BitmapData bitmapDataFea=bitmapFeathering.LockBits(rect,
                    ImageLockMode.ReadWrite,PixelFormat.Format32bppArgb);
                BitmapData bitmapDataBkg=bitmapBackground.LockBits(rect,
                    ImageLockMode.ReadOnly,PixelFormat.Format32bppArgb);
                BitmapData bitmapDataFor=bitmapForeground.LockBits(rect,
                    ImageLockMode.ReadOnly,PixelFormat.Format32bppArgb);
                BitmapData bitmapDataMsk=bitmapMask.LockBits(rect,
                    ImageLockMode.ReadOnly,PixelFormat.Format32bppArgb);

                //Step 2: perform feathering operator pixel by pixel.
                Point bmpsize=PixelSize(bitmapFeathering);
                // Each locked buffer is walked with its own row stride: the background and the mask
                // may be wider than the foreground, and a locked part keeps its bitmap's stride.
                byte* p, pFor, pBkg, pMask;
                p=(byte*) bitmapDataFea.Scan0.ToPointer();
                pBkg=(byte*) bitmapDataBkg.Scan0.ToPointer();
                pFor=(byte*) bitmapDataFor.Scan0.ToPointer();
                pMask=(byte*) bitmapDataMsk.Scan0.ToPointer();

                
                PixelData* pixelFea, pixelBkg, pixelFor, pixelMsk;
                byte r,g,b;
                int x;
                
                for(int j=0;j<bmpsize.Y;j++)
                {
                    pixelFea=PixelAt(0,j,p,bitmapDataFea.Stride);
                    pixelFor=PixelAt(0,j,pFor,bitmapDataFor.Stride);
                    pixelBkg=PixelAt(0,j,pBkg,bitmapDataBkg.Stride);
                    pixelMsk=PixelAt(0,j,pMask,bitmapDataMsk.Stride);
                   
                    for(int i=0;i<bmpsize.X;i++)
                    {
                        // PixelAt never returns null for a non-null base, so this check only
                        // catches an unlocked buffer.
                        if(pixelFea==null||pixelBkg==null||pixelFor==null||pixelMsk==null)
                            break;
                        // Mask value 255 gives pure foreground and 0 gives pure background. For
                        // example x=128, foreground 200 and background 0 gives 128*200/255 = 100.
                        x=pixelMsk->red;//mask gray r=g=b,so we need only one.
                        r=(byte)((x*pixelFor->red+(255-x)*pixelBkg->red)/255);
                        g=(byte)((x*pixelFor->green+(255-x)*pixelBkg->green)/255);
                        b=(byte)((x*pixelFor->blue+(255-x)*pixelBkg->blue)/255);

                        pixelFea->red=r;
                        pixelFea->green=g;
                        pixelFea->blue=b;
                        // Alpha comes only from the foreground and is not blended.
                        pixelFea->alpha=pixelFor->alpha;

                        pixelFea++;
                        pixelBkg++;
                        pixelFor++;
                        pixelMsk++;
                    }  
                }

                //Step3: unlock all the bitmaps
                bitmapFeathering.UnlockBits(bitmapDataFea);
                bitmapForeground.UnlockBits(bitmapDataFor);
                bitmapBackground.UnlockBits(bitmapDataBkg);
                bitmapMask.UnlockBits(bitmapDataMsk);

              
            }
            /*create a new bitamp which is a copy of bitmapFeathering, and return it;
             * if you return bitmapFeathering directly,
             * the bitmapFeathering will be flushed in next DoFeather call, and it seems that
             * the bitmap is destoryed.
            */
            return (Bitmap)bitmapFeathering.Clone();
        }

        /// <summary>
        /// Calculate the pixel at certain position.
        /// </summary>
        /// <param name="x">The x-position of the pixel</param>
        /// <param name="y">The y-position of the pixel</param>
        /// <param name="pbase">The base memory address</param>
        /// <param name="stride">The length of a row in bytes.</param>
        /// <returns></returns>
        internal unsafe static PixelData *PixelAt(int x,int y, byte *pbase,int stride)
        {
            byte * p=pbase;
            // Address = base + y*stride + x*pixelSize. The stride passed in must be the row length
            // in bytes.
            p+=(y*stride+x*sizeof(PixelData));
            return (PixelData*) p;
        }

        /// <summary>
        /// Calculate the bitmap's width and height in pixel.
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns>The width and height</returns>
        internal static Point PixelSize(Bitmap bitmap)
        {
            GraphicsUnit unit=GraphicsUnit.Pixel;
            RectangleF rect=bitmap.GetBounds(ref unit);
            return new Point((int)(rect.Width),(int)(rect.Height));
        }

    }

}
