/*
 * Paints decorative borders along a bitmap's four edges. Pattern methods build a tiled gradient
 * brush from CenterColor and Colors and pass it to DrawBorder, which fills a strip along the top
 * edge and then turns the bitmap a quarter, four times, so the image ends in its starting
 * orientation. Each turn replaces bitmap and gx, and the first turn disposes the constructor's
 * bitmap, so results must be read from Bitmap. WriteBorder instead fills four edge rectangles with
 * a hatch brush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace alteLor.PhotoController
{
    class BitmapBorder:IDisposable
    {
        private Bitmap bitmap;
        private Color[] _colors;
        private Graphics gx;
        /// <summary>
        /// Size taken at construction and never updated by Turn; DrawBorder alternates width and
        /// height because each quarter turn swaps the edge lengths.
        /// </summary>
        private int width;
        private int height;
        private int _length;
        private GraphicsPath path;
        private Brush _brush;
        private Color _centercolor;

        public BitmapBorder(Bitmap bitmap)
        {
            this.bitmap=bitmap;
            gx=Graphics.FromImage(this.bitmap);
            width=this.bitmap.Width;
            height=this.bitmap.Height;
            path=new GraphicsPath();
            // Default band thickness and tile size in pixels.
            this.Length=10;
        }


        /// <summary>
        /// Disposes the current bitmap, so a Bitmap read from the property is unusable afterwards.
        /// </summary>
        public void Dispose()
        {
            bitmap.Dispose();
            gx.Dispose();
            path.Dispose();
        }

        public Brush Brush
        {
            get{ return _brush;}
            set{_brush=value;}
        }

        public int Length
        {
            get {return _length;}
            set {_length=value;}
        }


        public Color[] Colors
        {
            get{return _colors;}
            set{_colors=value;}
        }

        public Color CenterColor
        {
            get{return _centercolor;}
            set{_centercolor=value;}
        }

        public Bitmap Bitmap
        {
            get {return bitmap;}
        }
		
        private void DrawBorder(Brush b,int l)
        {
            DrawBorder(b, l, new Point(0,0));
        }

        private void DrawBorder(Brush b,int l,Point offset)
        {

            gx.FillRectangle(b,new Rectangle(offset.X,offset.Y,width,l));
            Turn();
            // After one turn a 400x300 image is 300 wide, so this strip along the new top edge is
            // height long.
            gx.FillRectangle(b,new Rectangle(offset.X,offset.Y,height,l));
            Turn();

            gx.FillRectangle(b,new Rectangle(offset.X,offset.Y,width,l));
            Turn();
            gx.FillRectangle(b,new Rectangle(offset.X,offset.Y,height,l));
            // After this last turn gx is a new Graphics on the bitmap, ready for another band.
            Turn();
        }

        /// <summary>
        /// Turns the bitmap a quarter. The Graphics drawn with no longer matches it, so it is
        /// disposed and a new one made. libgdiplus frees a 24bpp bitmap twice when it is turned in
        /// place after a Graphics drew on it, so a clone is turned instead.
        /// </summary>
        private void Turn()
        {
            gx.Dispose();
            Bitmap turned=(Bitmap)bitmap.Clone();
            bitmap.Dispose();
            turned.RotateFlip(RotateFlipType.Rotate90FlipNone);
            bitmap=turned;
            gx=Graphics.FromImage(bitmap);
        }

        /// <summary>
        /// Fills top, right, left and bottom bands of thickness l on the unturned image, so bitmap
        /// and gx stay the same objects.
        /// </summary>
        private void DrawBorderWithoutTurning(Brush b,int l)
        {
            Rectangle[] rectarray=new Rectangle[]
            {
                
                new Rectangle(0,0,width,l),
				new Rectangle(width-l,0,l,height),
				new Rectangle(0,0,l,height),
                new Rectangle(0,height-l,width,l)
            };
            gx.FillRectangles(b,rectarray);
        }

        public void Customize()
        {
            // Brush must be set beforehand; it is used as given and not disposed here.
            DrawBorder(this.Brush,this.Length);
        }

        public void Sawtooth()
        {
            // A triangle 2*Length wide and Length deep; with Length 10 the tile repeats every 20
            // pixels along each edge.
            Point[] points=new Point[]
            {
                new Point(0,0),
                new Point(Length,Length),
                new Point(Length*2,0)
            };
            PathGradientBrush pgb=new PathGradientBrush(points,WrapMode.Tile);
            pgb.CenterColor=CenterColor;
            // Colors must not be null, since its Length is read; an empty array keeps the brush's
            // default surround colors.
            if(Colors.Length>0)
                pgb.SurroundColors=Colors;
            DrawBorder(pgb,Length);
            pgb.Dispose();
        }

        public void BambooLeaf()
        {
            Point[] points=new Point[]
            {
                new Point(0,0),
                new Point(Length*2,Length),
                new Point(Length,0)
            };
            PathGradientBrush pgb=new PathGradientBrush(points,WrapMode.Tile);
            pgb.CenterColor=CenterColor;
            if(Colors.Length>0)
                pgb.SurroundColors=Colors;
            // The band is twice Length, so it spans two tile heights.
            DrawBorder(pgb,Length*2);
            pgb.Dispose();
        }

        public void Ball3d()
        {
            path.Reset();
            // path is shared by Ball3d and Arch, so it is reset before each shape.
            path.AddEllipse(new Rectangle(0,0,Length,Length));
            PathGradientBrush pgb=new PathGradientBrush(path);
            pgb.WrapMode=WrapMode.Tile;
            pgb.CenterColor=CenterColor;
            if(Colors.Length>0)
                pgb.SurroundColors=Colors;
            DrawBorder(pgb,Length);
            pgb.Dispose();
        }

        public void Arch()
        {
            path.Reset();
            path.AddArc(0,0,Length*2,Length*2,0,180);
            PathGradientBrush pgb=new PathGradientBrush(path);
            pgb.WrapMode=WrapMode.Tile;
            pgb.CenterColor=CenterColor;
            if(Colors.Length>0)
                pgb.SurroundColors=Colors;
            DrawBorder(pgb,Length);
            pgb.Dispose();
        }

        public void Comb()
        {
            // h is the height of a regular hexagon's upper half, Length*sin(60 degrees).
            float h=Length*(float)Math.Sin(Math.PI/3);
            // Hexagon outline with spokes sticking out sideways at both horizontal corners;
            // integer Length/2 drops the half, so Length 11 gives 5.
            PointF[] points=new PointF[]
            {
                
                new PointF(Length,0),
                new PointF((float)(Length*1.5),0),
                new PointF(Length,0),

                new PointF(Length/2,-h),
                new PointF(-Length/2,-h),
                new PointF(-Length,0),                
                new PointF((float)(-Length*1.5),0),
                new PointF(-Length,0),

                
                new PointF(-Length/2,h),
                new PointF(Length/2,h)
            };
            PathGradientBrush pgb=new PathGradientBrush(points,WrapMode.Tile);
            pgb.CenterColor=CenterColor;
            if(Colors.Length>0)
                pgb.SurroundColors=Colors;
            // The first brush has already been built from the unshifted points; this shift by
            // 1.5*Length and h places the second brush's hexagons half a step offset.
            for(int i=0;i<points.Length;i++)
            {
                points[i].X+=(float)(Length*1.5);
                points[i].Y+=h;
            }
            DrawBorder(pgb,Length);

            // Drawn last over a band twice as wide, so its shifted hexagons cover the first band's
            // strip.
            PathGradientBrush pgb2=new PathGradientBrush(points,WrapMode.Tile);
            pgb2.CenterColor=CenterColor;
            if(Colors.Length>0)
                pgb2.SurroundColors=Colors;
            DrawBorder(pgb2,Length*2);
            pgb2.Dispose();
            pgb.Dispose();
        }

        public void WriteBorder(HatchStyle hs)
        {
            // Colors[0] becomes the hatch lines and Colors[1] the background.
            if(this.Colors.Length<2)
                throw new PhotoControllerException("This border style needs at least two color in Colors property!");
            HatchBrush b=new HatchBrush(hs,Colors[0],Colors[1]);
            DrawBorderWithoutTurning(b,Length);
            b.Dispose();
        }
        
    }
}
