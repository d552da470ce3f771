using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace alteLor.PhotoController
{
    /// <summary>
    /// Colour adjustments and filters worked in place on the wrapped bitmap. It takes ownership of
    /// the bitmap: Dispose disposes it. Every method keeps each pixel's alpha.
    /// </summary>
    internal sealed class BitmapFilter:IDisposable
    {
        private Bitmap bitmap;
        private Random random=new Random();

        public BitmapFilter(Bitmap bitmap)
        {
            this.bitmap=bitmap;
        }

        public Bitmap Bitmap
        {
            get {return bitmap;}
        }

        public void Dispose()
        {
            bitmap.Dispose();
        }

        #region Colour

        public void Invert()
        {
            MapChannels(v=>255-v);
        }

        /// <summary>
        /// Weights the channels by how bright each looks to the eye.
        /// </summary>
        public void GrayScale()
        {
            EachPixel(p=>{int v=Luminance(p); return Rgb(p,v,v,v);});
        }

        /// <summary>
        /// Takes the plain mean of the three channels.
        /// </summary>
        public void Grey()
        {
            EachPixel(p=>{int v=(p.red+p.green+p.blue)/3; return Rgb(p,v,v,v);});
        }

        /// <summary>
        /// The usual sepia tone; each step of level warms it further (more red, less blue).
        /// </summary>
        public void Sepia(int level)
        {
            EachPixel(p=>Rgb(p,
                (393*p.red+769*p.green+189*p.blue)/1000+level,
                (349*p.red+686*p.green+168*p.blue)/1000,
                (272*p.red+534*p.green+131*p.blue)/1000-level));
        }

        /// <summary>
        /// -100 to 100: 0 leaves the picture as it is, -100 makes it flat grey.
        /// </summary>
        public void Contrast(int level)
        {
            double factor=(100.0+level)/100.0;
            factor*=factor;
            MapChannels(v=>(int)Math.Round(((v/255.0-0.5)*factor+0.5)*255));
        }

        /// <summary>
        /// Adds level percent of full brightness to every channel.
        /// </summary>
        public void Brightness(int level)
        {
            MapChannels(v=>v+level*255/100);
        }

        /// <summary>
        /// Takes level percent of full brightness from every channel.
        /// </summary>
        public void Darkness(int level)
        {
            Brightness(-level);
        }

        /// <summary>
        /// A gamma above 1 lightens that channel, below 1 darkens it.
        /// </summary>
        public void Gamma(double red, double green, double blue)
        {
            byte[] r=Table(v=>(int)Math.Round(255*Math.Pow(v/255.0,1/red)));
            byte[] g=Table(v=>(int)Math.Round(255*Math.Pow(v/255.0,1/green)));
            byte[] b=Table(v=>(int)Math.Round(255*Math.Pow(v/255.0,1/blue)));
            EachPixel(p=>Rgb(p,r[p.red],g[p.green],b[p.blue]));
        }

        public void Noise(int level)
        {
            EachPixel(p=>{int n=Jitter(level*255/100); return Rgb(p,p.red+n,p.green+n,p.blue+n);});
        }

        public void ColorNoise(int level)
        {
            int a=level*255/100;
            EachPixel(p=>Rgb(p,p.red+Jitter(a),p.green+Jitter(a),p.blue+Jitter(a)));
        }

        /// <summary>
        /// Returns a new 1 bit per pixel picture: white where a pixel's brightness reaches the
        /// threshold, black elsewhere.
        /// </summary>
        public static Bitmap ConvertTo1bppIndexed(Bitmap source,int threshold)
        {
            int width=source.Width;
            PixelData[] pixels=ReadPixels(source);
            Bitmap result=new Bitmap(width,source.Height,PixelFormat.Format1bppIndexed);
            ColorPalette palette=result.Palette;
            palette.Entries[0]=Color.Black;
            palette.Entries[1]=Color.White;
            result.Palette=palette;
            BitmapData data=result.LockBits(new Rectangle(0,0,width,source.Height),ImageLockMode.WriteOnly,PixelFormat.Format1bppIndexed);
            byte[] row=new byte[data.Stride];
            for(int y=0;y<source.Height;y++)
            {
                Array.Clear(row,0,row.Length);
                for(int x=0;x<width;x++)
                {
                    if(Luminance(pixels[y*width+x])>=threshold)
                        row[x>>3]|=(byte)(0x80>>(x&7));
                }
                Marshal.Copy(row,0,new IntPtr(data.Scan0.ToInt64()+(long)y*data.Stride),row.Length);
            }
            result.UnlockBits(data);
            return result;
        }

        #endregion

        #region Convolution

        public void Smooth(int level)
        {
            ConvMatrix m=new ConvMatrix();
            m.SetAll(1);
            m.Pixel=level;
            m.Factor=level+8;
            Convolve(m);
        }

        public void GaussianBlur(int level)
        {
            ConvMatrix m=new ConvMatrix();
            m.SetAll(1);
            m.TopMid=m.MidLeft=m.MidRight=m.BottomMid=2;
            m.Pixel=level;
            m.Factor=level+12;
            Convolve(m);
        }

        /// <summary>
        /// The centre weighs level+8 against its four neighbours at -2, so a higher level sharpens
        /// less; the default 3 sharpens clearly.
        /// </summary>
        public void Sharpen(int level)
        {
            ConvMatrix m=new ConvMatrix();
            m.SetAll(0);
            m.TopMid=m.MidLeft=m.MidRight=m.BottomMid=-2;
            m.Pixel=level+8;
            m.Factor=level;
            Convolve(m);
        }

        public void MeanRemoval(int level)
        {
            ConvMatrix m=new ConvMatrix();
            m.SetAll(-1);
            m.Pixel=level+8;
            m.Factor=level;
            Convolve(m);
        }

        /// <summary>
        /// Relief on mid grey; level deepens it.
        /// </summary>
        public void Emboss(int level)
        {
            ConvMatrix m=new ConvMatrix();
            m.SetAll(0);
            m.TopLeft=m.TopRight=m.BottomLeft=m.BottomRight=-(level+1);
            m.Pixel=4*(level+1);
            m.Offset=127;
            Convolve(m);
        }

        /// <summary>
        /// Relief on mid grey, lit from the bottom right so that shapes look cut in.
        /// </summary>
        public void Engrave()
        {
            ConvMatrix m=new ConvMatrix();
            m.SetAll(0);
            m.TopLeft=m.TopMid=m.MidLeft=-1;
            m.BottomRight=m.BottomMid=m.MidRight=1;
            m.Offset=127;
            Convolve(m);
        }

        /// <summary>
        /// Lines that run across show light or dark on mid grey.
        /// </summary>
        public void EdgeDetectHorizontal()
        {
            ComplexMatrix m=new ComplexMatrix();
            m.Param00=m.Param01=m.Param02=m.Param03=m.Param04=-1;
            m.Param10=m.Param11=m.Param12=m.Param13=m.Param14=-1;
            m.Param30=m.Param31=m.Param32=m.Param33=m.Param34=1;
            m.Param40=m.Param41=m.Param42=m.Param43=m.Param44=1;
            m.Scale=4;
            m.Offset=127;
            Convolve(m);
        }

        /// <summary>
        /// Lines that run up and down show light or dark on mid grey.
        /// </summary>
        public void EdgeDetectVertical()
        {
            ComplexMatrix m=new ComplexMatrix();
            m.Param00=m.Param10=m.Param20=m.Param30=m.Param40=-1;
            m.Param01=m.Param11=m.Param21=m.Param31=m.Param41=-1;
            m.Param03=m.Param13=m.Param23=m.Param33=m.Param43=1;
            m.Param04=m.Param14=m.Param24=m.Param34=m.Param44=1;
            m.Scale=4;
            m.Offset=127;
            Convolve(m);
        }

        /// <summary>
        /// A 5x5 blur; as with Smooth, a higher level weighs the centre more.
        /// </summary>
        public void DeepBlur(int level)
        {
            ComplexMatrix m=new ComplexMatrix();
            m.SetAll(1);
            m.Param22=level;
            m.Scale=level+24;
            Convolve(m);
        }

        /// <summary>
        /// Type 1, 2 and 3 are Kirsh, Prewitt and Sobel: the strength of the gradient, white on
        /// black, with what falls below level dropped to black.
        /// </summary>
        public void EdgeDetectConvolution(int type,int level)
        {
            int[] h;
            switch(type)
            {
                case 1: h=new int[]{5,5,5,-3,0,-3,-3,-3,-3}; break;
                case 2: h=new int[]{1,1,1,0,0,0,-1,-1,-1}; break;
                default: h=new int[]{1,2,1,0,0,0,-1,-2,-1}; break;
            }
            // The same kernel turned a quarter measures the gradient across.
            int[] v={h[0],h[3],h[6],h[1],h[4],h[7],h[2],h[5],h[8]};
            Neighbourhood(1,n=>
            {
                int gh=0,gv=0;
                for(int i=0;i<9;i++)
                {
                    gh+=h[i]*n[i];
                    gv+=v[i]*n[i];
                }
                return Threshold((int)Math.Sqrt(gh*gh+gv*gv),level);
            });
        }

        /// <summary>
        /// The largest difference between a pixel and its eight neighbours.
        /// </summary>
        public void EdgeDetectHomogenity(int level)
        {
            Neighbourhood(1,n=>
            {
                int max=0;
                for(int i=0;i<9;i++)
                    max=Math.Max(max,Math.Abs(n[4]-n[i]));
                return Threshold(max,level);
            });
        }

        /// <summary>
        /// The largest difference between neighbours facing each other across the pixel.
        /// </summary>
        public void EdgeDetectDifference(int level)
        {
            Neighbourhood(1,n=>Threshold(Difference(n),level));
        }

        /// <summary>
        /// Lightens each pixel by the difference across it where that exceeds level.
        /// </summary>
        public void EdgeEnhance(int level)
        {
            Neighbourhood(1,n=>n[4]+Threshold(Difference(n),level));
        }

        #endregion

        #region Displacement

        /// <summary>
        /// Each pixel takes one from up to level/2 pixels away at random.
        /// </summary>
        public void Diffuse(int level)
        {
            Displace((x,y)=>new Point(x+random.Next(level+1)-level/2,y+random.Next(level+1)-level/2));
        }

        /// <summary>
        /// The picture seen through glass blocks of level pixels, each block mirrored.
        /// </summary>
        public void GlassBorder(int level)
        {
            int size=Math.Max(level,1);
            Displace((x,y)=>new Point(x-x%size+size-1-x%size,y-y%size+size-1-y%size));
        }

        /// <summary>
        /// Ripples of level/2 pixels.
        /// </summary>
        public void Water(int level)
        {
            Displace((x,y)=>new Point(
                x+(int)Math.Round(level/2.0*Math.Sin(2*Math.PI*y/32)),
                y+(int)Math.Round(level/2.0*Math.Cos(2*Math.PI*x/32))));
        }

        #endregion

        #region Blocks and dithering

        /// <summary>
        /// Fills each block of level pixels with its mean colour; grid draws a black line along the
        /// top and left of each block.
        /// </summary>
        public void Mosaic(int level,bool grid)
        {
            int size=Math.Max(level,1);
            int width=bitmap.Width;
            int height=bitmap.Height;
            PixelData[] pixels=ReadPixels(bitmap);
            for(int by=0;by<height;by+=size)
            {
                for(int bx=0;bx<width;bx+=size)
                {
                    int r=0,g=0,b=0,count=0;
                    for(int y=by;y<Math.Min(by+size,height);y++)
                        for(int x=bx;x<Math.Min(bx+size,width);x++,count++)
                        {
                            PixelData p=pixels[y*width+x];
                            r+=p.red;
                            g+=p.green;
                            b+=p.blue;
                        }
                    for(int y=by;y<Math.Min(by+size,height);y++)
                        for(int x=bx;x<Math.Min(bx+size,width);x++)
                        {
                            bool line=grid && (x==bx || y==by);
                            PixelData p=pixels[y*width+x];
                            pixels[y*width+x]=line?Rgb(p,0,0,0):Rgb(p,r/count,g/count,b/count);
                        }
                }
            }
            WritePixels(bitmap,pixels);
        }

        public void DitherHorizontal(int level)
        {
            Dither(level,true);
        }

        public void DitherVertical(int level)
        {
            Dither(level,false);
        }

        /// <summary>
        /// Reduces each channel to level shades and carries the rounding error on to the next pixel
        /// of the row (across) or of the column (down).
        /// </summary>
        private unsafe void Dither(int level,bool across)
        {
            double step=255.0/(Math.Max(level,2)-1);
            int width=bitmap.Width;
            int height=bitmap.Height;
            PixelData[] pixels=ReadPixels(bitmap);
            fixed(PixelData* start=pixels)
            {
                byte* bytes=(byte*)start;
                for(int line=0;line<(across?height:width);line++)
                {
                    int[] error=new int[3];
                    for(int k=0;k<(across?width:height);k++)
                    {
                        int i=across?line*width+k:k*width+line;
                        for(int c=0;c<3;c++)
                        {
                            int v=bytes[i*4+c]+error[c];
                            int q=Clamp((int)(Math.Round(v/step)*step));
                            error[c]=v-q;
                            bytes[i*4+c]=(byte)q;
                        }
                    }
                }
            }
            WritePixels(bitmap,pixels);
        }

        #endregion

        #region Aid Functions

        private static int Luminance(PixelData p)
        {
            return (299*p.red+587*p.green+114*p.blue)/1000;
        }

        private static int Clamp(int v)
        {
            return v<0?0:(v>255?255:v);
        }

        private static int Threshold(int v,int level)
        {
            return v<level?0:v;
        }

        private static int Difference(int[] n)
        {
            return Math.Max(Math.Max(Math.Abs(n[0]-n[8]),Math.Abs(n[1]-n[7])),Math.Max(Math.Abs(n[2]-n[6]),Math.Abs(n[3]-n[5])));
        }

        private int Jitter(int amount)
        {
            return random.Next(-amount,amount+1);
        }

        /// <summary>
        /// The pixel with new colour channels, each clamped to 0-255, and its own alpha.
        /// </summary>
        private static PixelData Rgb(PixelData p,int red,int green,int blue)
        {
            p.red=(byte)Clamp(red);
            p.green=(byte)Clamp(green);
            p.blue=(byte)Clamp(blue);
            return p;
        }

        private static byte[] Table(Func<int,int> f)
        {
            byte[] table=new byte[256];
            for(int v=0;v<256;v++)
                table[v]=(byte)Clamp(f(v));
            return table;
        }

        private void MapChannels(Func<int,int> f)
        {
            byte[] t=Table(f);
            EachPixel(p=>Rgb(p,t[p.red],t[p.green],t[p.blue]));
        }

        private void EachPixel(Func<PixelData,PixelData> f)
        {
            PixelData[] pixels=ReadPixels(bitmap);
            for(int i=0;i<pixels.Length;i++)
                pixels[i]=f(pixels[i]);
            WritePixels(bitmap,pixels);
        }

        /// <summary>
        /// Each pixel takes the source pixel at f(x, y), held inside the picture.
        /// </summary>
        private void Displace(Func<int,int,Point> f)
        {
            int width=bitmap.Width;
            int height=bitmap.Height;
            PixelData[] source=ReadPixels(bitmap);
            PixelData[] target=new PixelData[source.Length];
            for(int y=0;y<height;y++)
                for(int x=0;x<width;x++)
                {
                    Point s=f(x,y);
                    target[y*width+x]=source[Math.Min(Math.Max(s.Y,0),height-1)*width+Math.Min(Math.Max(s.X,0),width-1)];
                }
            WritePixels(bitmap,target);
        }

        private void Convolve(ConvMatrix m)
        {
            Convolve(new int[]{m.TopLeft,m.TopMid,m.TopRight,m.MidLeft,m.Pixel,m.MidRight,m.BottomLeft,m.BottomMid,m.BottomRight},1,m.Factor,m.Offset);
        }

        /// <summary>
        /// Rows 0 to 4 of the matrix form a 5x5 kernel centred on Param22.
        /// </summary>
        private void Convolve(ComplexMatrix m)
        {
            Convolve(new int[]{
                m.Param00,m.Param01,m.Param02,m.Param03,m.Param04,
                m.Param10,m.Param11,m.Param12,m.Param13,m.Param14,
                m.Param20,m.Param21,m.Param22,m.Param23,m.Param24,
                m.Param30,m.Param31,m.Param32,m.Param33,m.Param34,
                m.Param40,m.Param41,m.Param42,m.Param43,m.Param44},2,m.Scale,m.Offset);
        }

        private void Convolve(int[] kernel,int radius,int factor,int offset)
        {
            if(factor==0)
                return;
            Neighbourhood(radius,n=>
            {
                int sum=0;
                for(int i=0;i<n.Length;i++)
                    sum+=kernel[i]*n[i];
                return sum/factor+offset;
            });
        }

        /// <summary>
        /// For each pixel and colour channel, f gets that channel of the square of neighbours
        /// within radius, row by row (edges repeat the border pixels), and returns its new value.
        /// </summary>
        private unsafe void Neighbourhood(int radius,Func<int[],int> f)
        {
            int width=bitmap.Width;
            int height=bitmap.Height;
            PixelData[] source=ReadPixels(bitmap);
            PixelData[] target=(PixelData[])source.Clone();
            int[] n=new int[(2*radius+1)*(2*radius+1)];
            fixed(PixelData* s=source, t=target)
            {
                byte* src=(byte*)s;
                byte* dst=(byte*)t;
                for(int y=0;y<height;y++)
                    for(int x=0;x<width;x++)
                        for(int c=0;c<3;c++)
                        {
                            int k=0;
                            for(int dy=-radius;dy<=radius;dy++)
                                for(int dx=-radius;dx<=radius;dx++)
                                {
                                    int sx=Math.Min(Math.Max(x+dx,0),width-1);
                                    int sy=Math.Min(Math.Max(y+dy,0),height-1);
                                    n[k++]=src[(sy*width+sx)*4+c];
                                }
                            dst[(y*width+x)*4+c]=(byte)Clamp(f(n));
                        }
            }
            WritePixels(bitmap,target);
        }

        /// <summary>
        /// Copies the picture out as 32bpp ARGB, row after row.
        /// </summary>
        internal static unsafe PixelData[] ReadPixels(Bitmap bmp)
        {
            PixelData[] pixels=new PixelData[bmp.Width*bmp.Height];
            BitmapData data=bmp.LockBits(new Rectangle(0,0,bmp.Width,bmp.Height),ImageLockMode.ReadOnly,PixelFormat.Format32bppArgb);
            for(int y=0;y<bmp.Height;y++)
            {
                PixelData* p=FeatherHelper.PixelAt(0,y,(byte*)data.Scan0.ToPointer(),data.Stride);
                for(int x=0;x<bmp.Width;x++)
                    pixels[y*bmp.Width+x]=p[x];
            }
            bmp.UnlockBits(data);
            return pixels;
        }

        private static unsafe void WritePixels(Bitmap bmp,PixelData[] pixels)
        {
            BitmapData data=bmp.LockBits(new Rectangle(0,0,bmp.Width,bmp.Height),ImageLockMode.WriteOnly,PixelFormat.Format32bppArgb);
            for(int y=0;y<bmp.Height;y++)
            {
                PixelData* p=FeatherHelper.PixelAt(0,y,(byte*)data.Scan0.ToPointer(),data.Stride);
                for(int x=0;x<bmp.Width;x++)
                    p[x]=pixels[y*bmp.Width+x];
            }
            bmp.UnlockBits(data);
        }

        #endregion
    }
}
