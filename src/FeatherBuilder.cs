using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace alteLor.PhotoController
{
     /// <summary>
    /// This class is used for building mask and background bitmap.
    /// </summary>
    public sealed partial class FeatherBuilder :IDisposable
    {
        internal Bitmap bitmapBackground;
        internal Bitmap bitmapMask;
        internal Bitmap bitmapTile;
        
        /// <summary>
        /// Release all resources used by this FeatherBuilder object.
        /// </summary>
        public void Dispose()
        {
            if(bitmapBackground!=null)
            {
                bitmapBackground.Dispose();
                bitmapBackground=null;
            }
            if(bitmapMask!=null)
            {
                bitmapMask.Dispose();
                bitmapMask=null;
            }
            if(bitmapTile!=null)
            {
                bitmapTile.Dispose();
                bitmapTile=null;
            }
        }

        private int _Band;
        private Color _BackgroundColor;
        private FeatherBackgroundStyle _BackgroundStyle;
        private int _Width;
        private int _Height;

        /// <summary>
        /// Get or set the feathering band of the mask.
        /// </summary>
        public int Band
        {
            get{ return _Band;}
            set{
                // Zero is accepted, so with Band 0 no ring is drawn and the mask stays all black.
                if(value>=0)
                    _Band=value;
                else
                    throw new PhotoControllerException("The feather band must be larger than zero.");
                }
        }


        /// <summary>
        /// Get or set the background color of the background image.
        /// </summary>
        public Color BackgroundColor
        {
            get{ return _BackgroundColor ;}
            set{
                   _BackgroundColor = value;
                   // The background is rebuilt on every colour change. With the UseBitmap style
                   // and no tile loaded, this throws.
                   createBackground();
               }
        }

        /// <summary>
        /// Get or set the background image style.
        /// </summary>
        public FeatherBackgroundStyle BackgroundStyle
        {
            get{ return _BackgroundStyle;}
            set{_BackgroundStyle=value;}
        }

        /// <summary>
        /// The background image width in pixels.
        /// </summary>
        public int Width
        {
            get { return _Width;}            
        }
        /// <summary>
        /// The background image height in pixels.
        /// </summary>
        public int Height
        {
            get { return _Height;}            
        }

        /// <summary>
        /// FeatherBuilder contructor.
        /// </summary>
        /// <param name="width">the width of background image in pixels.</param>
        /// <param name="height">the height of background image in pixels.</param>
        public FeatherBuilder(int width, int height)
        {
            bitmapBackground=null;
            bitmapMask=null;
            bitmapTile=null;

            _Width=width;
            _Height=height;            
            // Setting the property instead of the field builds the initial background here. The
            // style field is still its default at this point, so the UseColor branch runs.
            this.BackgroundColor=Color.Black;
            this._Band=16;
            this._BackgroundStyle=FeatherBackgroundStyle.UseColor;
        }

        private void createMask()
        {
            if(bitmapMask!=null)
            {
                bitmapMask.Dispose();
                bitmapMask=null;
            }
            bitmapMask=new Bitmap(Width,Height,PixelFormat.Format32bppArgb);
        }
        private void createBackground()
        {
            if(bitmapBackground!=null)
            {
                bitmapBackground.Dispose();
                bitmapBackground=null;
            }
            bitmapBackground=new Bitmap(Width,Height,PixelFormat.Format32bppArgb);
            switch(BackgroundStyle)
            {
                case FeatherBackgroundStyle.UseColor:
                    Graphics gx=Graphics.FromImage(bitmapBackground);
                    using(SolidBrush brush=new SolidBrush(BackgroundColor))
                        gx.FillRectangle(brush,0,0,bitmapBackground.Width,bitmapBackground.Height);
                    gx.Dispose();
                    break;
                case FeatherBackgroundStyle.UseBitmap:
                    if(bitmapTile==null)
                        throw new PhotoControllerException("BitmapTile is not initialized");
                    gx=Graphics.FromImage(bitmapBackground);
                    int i=0;
                    int j=0;
                    // Tiles are drawn at full size from the top left. The last row and column are
                    // clipped at the edge of the bitmap.
                    for(i=0;i<bitmapBackground.Height;i+=bitmapTile.Height)
                        for(j=0;j<bitmapBackground.Width;j+=bitmapTile.Width)
                            gx.DrawImage(bitmapTile,j,i);
                    gx.Dispose();
                    break;
                default:
                    throw new PhotoControllerException("Unknown FeatherBackgroundStyle");
            }
        }

        /// <summary>
        /// Load a bitmap which can be tile as a background. This method is
        /// valid only when the BackgroundStyle is set to "UseBitmap"
        /// </summary>
        /// <param name="filename">The bitmap file</param>
        public void LoadTileBitmap(string filename)
        {
            if(bitmapTile!=null)
            {
                bitmapTile.Dispose();
                bitmapTile=null;
            }
            
            // If the path is not found as given, it is tried again relative to the current
            // directory. The error message keeps the name as the caller passed it.
            if(!File.Exists(filename))
            {
                string strErr="Cannot find the specified file "+filename;
                //if filename is a relative path
                filename=Directory.GetCurrentDirectory()+"\\"+filename;
                
                if(!File.Exists(filename))
                    throw new PhotoControllerException(strErr);
            }
            bitmapTile=new Bitmap(filename);
            createBackground();
        }

        /// <summary>
        /// Load a bitmap which can be tile as a background.
        /// </summary>
        /// <param name="bitmap">The bitmap</param>
        public void LoadTileBitmap(Bitmap bitmap)
        {
            if(bitmapTile!=null)
            {
                bitmapTile.Dispose();
                bitmapTile=null;
            }
            bitmapTile=new Bitmap(bitmap);
            createBackground();
        }

        /// <summary>
        /// Build a closed curve mask with default Tension value 0.5.
        /// </summary>
        /// <param name="pt">The points group array.</param>
        public void BuildClosedCurveMask(Point[] pt)
        {
            BuildClosedCurveMask(pt,FillMode.Alternate);
        }
        /// <summary>
        /// Build a closed curve mask with default Tension value 0.5.
        /// </summary>
        /// <param name="pt">The points group array.</param>
        public void BuildClosedCurveMask(PointF[] pt)  
        {            
            BuildClosedCurveMask(pt,FillMode.Alternate);
        }
        /// <summary>
        /// Build a closed curve mask with default Tension value 0.5.
        /// </summary>
        /// <param name="pt">The points group array.</param>
        /// <param name="fillmode">The fill method.</param>
        public void BuildClosedCurveMask(Point[] pt,FillMode fillmode)  
        {
            BuildClosedCurveMask(pt,fillmode,0.5f);
        }
        /// <summary>
        /// Build a closed curve mask with default Tension value 0.5.
        /// </summary>
        /// <param name="pt">The points group array</param>
        /// <param name="fillmode">The fill method.</param>
        public void BuildClosedCurveMask(PointF[] pt,FillMode fillmode)  
        {
            BuildClosedCurveMask(pt,fillmode,0.5f);
        }
        /// <summary>
        /// Build a closed curve mask.
        /// </summary>
        /// <param name="pt">The points group array</param>
        /// <param name="fillmode">The fill method.</param>
        /// <param name="tension">The tension value.</param>
        public void BuildClosedCurveMask(Point[] pt, FillMode fillmode, float tension)
        {
            createMask();

            // The mask is black (value 0, background) everywhere outside the shape. Rings are
            // painted from the widest and darkest inward, so each brighter ring covers the inner
            // part of the one before.
            Graphics gx=Graphics.FromImage(bitmapMask);            
            gx.FillRectangle(Brushes.Black,new Rectangle(0,0,bitmapMask.Width,bitmapMask.Height));
            Brush b=Brushes.White;
            int x=0;

            Point[] points=new Point[pt.Length];
            // Ring i is grown outward by Band-i and has grey 255*i/Band. For example Band 16 gives
            // grey 15 at 15 pixels out and 255 on the shape itself.
            for(int i=1;i<=this._Band;i++)
            {
                int col=255*i/Band;
                // Each ring gets a new SolidBrush, disposed once the ring is filled.
                b=new SolidBrush(Color.FromArgb(col,col,col));
                x=Band-i;
                if(x==0)
                    gx.FillClosedCurve(b,pt,fillmode,tension);
                else
                {
                    points=this.FixPoints(pt,x);
                    gx.FillClosedCurve(b,points,fillmode,tension);
                }
                b.Dispose();
            }
            gx.Dispose();

        }
       

        /// <summary>
        /// build a closed curve mask.
        /// </summary>
        /// <param name="pt">The path points group array.</param>
        /// <param name="fillmode">The fill method of the curve.</param>
        /// <param name="tension">The tension value of the curve.</param>
        public void BuildClosedCurveMask(PointF[] pt, FillMode fillmode, float tension)
        {
            createMask();

            Graphics gx=Graphics.FromImage(bitmapMask);            
            gx.FillRectangle(Brushes.Black,new Rectangle(0,0,bitmapMask.Width,bitmapMask.Height));

            Brush b=Brushes.White;
            int x=0;

            PointF[] points=new PointF[pt.Length];

            for(int i=1;i<=this._Band;i++)
            {
                int col=255*i/Band;
                b=new SolidBrush(Color.FromArgb(col,col,col));
                x=Band-i;
                if(x==0)
                    gx.FillClosedCurve(b,pt,fillmode,tension);
                else
                {
                    points=this.FixPoints(pt,x);
                    gx.FillClosedCurve(b,points,fillmode,tension);
                }
                b.Dispose();
            }
            gx.Dispose();

        }
        /// <summary>
        /// build a mask bitmap as ellipse.
        /// </summary>
        /// <param name="rect">The circumscribed rectangle of the ellipse in the bitmap.</param>
        public void BuildEllipseMask(Rectangle rect)  
        {
            BuildEllipseMask(rect.X,rect.Y,rect.Width,rect.Height);
        }
        
        /// <summary>
        /// build a mask bitmap as ellipse.
        /// </summary>
        /// <param name="rectf">The circumscribed rectangle of the ellipse in the bitmap.</param>
        public void BuildEllipseMask(RectangleF rectf)
        {
            BuildEllipseMask(rectf.X,rectf.Y,rectf.Width,rectf.Height);
        }

        /// <summary>
        /// build a mask bitmap as ellipse.
        /// </summary>
        /// <param name="x">The x position of the rectangle in the bitmap.</param>
        /// <param name="y">The y position of the rectangle in the bitmap.</param>
        /// <param name="width">The width of the rectangle in the bitmap.</param>
        /// <param name="height">The height of the rectangle in the bitmap.</param>
        public void BuildEllipseMask(int x,int y,int width, int height)
        {
            createMask();

            Graphics gx=Graphics.FromImage(bitmapMask);            
            gx.FillRectangle(Brushes.Black,new Rectangle(0,0,bitmapMask.Width,bitmapMask.Height));
            Brush b=Brushes.White;
            int t=0;

            for(int i=1;i<=this._Band;i++)
            {
                int col=255*i/Band;
                b=new SolidBrush(Color.FromArgb(col,col,col));
                t=Band-i;
                if(t==0)
                    gx.FillEllipse(b,x,y,width,height);
                else                   
                {
                    // The ellipse box grows by t on every side, so the ring sits t pixels outside
                    // the shape.
                    Rectangle rect=new Rectangle(x-t,y-t,width+t*2,height+t*2);
                    gx.FillEllipse(b,rect);
                }
                b.Dispose();
            }
            gx.Dispose();
        }

        /// <summary>
        /// build a mask bitmap as ellipse.
        /// </summary>
        /// <param name="x">The x position of the rectangle in the bitmap.</param>
        /// <param name="y">The y position of the rectangle in the bitmap.</param>
        /// <param name="width">The width of the rectangle in the bitmap.</param>
        /// <param name="height">The height of the rectangle in the bitmap.</param>
        public void BuildEllipseMask(float x, float y, float width, float height)
        {
            createMask();

            Graphics gx=Graphics.FromImage(bitmapMask);            
            gx.FillRectangle(Brushes.Black,new Rectangle(0,0,bitmapMask.Width,bitmapMask.Height));
            Brush b=Brushes.White;
            int t=0;

            for(int i=1;i<=this._Band;i++)
            {
                int col=255*i/Band;
                b=new SolidBrush(Color.FromArgb(col,col,col));
                t=Band-i;
                if(t==0)
                    gx.FillEllipse(b,x,y,width,height);
                else                   
                {
                    RectangleF rect=new RectangleF(x-t,y-t,width+t*2,height+t*2);
                    gx.FillEllipse(b,rect);
                }
                b.Dispose();
            }
            gx.Dispose();
        }

        /// <summary>
        /// build  a mask bitmap as path.
        /// </summary>
        /// <param name="path">A GraphicsPath object which indicate the path information.</param>
        public void BuildPathMask(GraphicsPath path)
        {
            createMask();

            Graphics gx=Graphics.FromImage(bitmapMask);            
            gx.FillRectangle(Brushes.Black,new Rectangle(0,0,bitmapMask.Width,bitmapMask.Height));
            Brush b=Brushes.White;
            int t=0;

            PointF[] points=new PointF[path.PathPoints.Length];
            // Winding fill is forced so that outlines that cross themselves are still filled
            // solid. The caller's path object is changed by this.
            path.FillMode=FillMode.Winding;
            path.CloseAllFigures();

            for(int i=1;i<=this._Band;i++)
            {
                int col=255*i/Band;
                b=new SolidBrush(Color.FromArgb(col,col,col));
                t=Band-i;
                if(t==0)
                    gx.FillPath(b,path);
                else      
                {
                    points=FixPoints(path.PathPoints,t);
                    // The offset points reuse the original point types, so the point count from
                    // FixPoints must match.
                    GraphicsPath p=new GraphicsPath(points,path.PathTypes,FillMode.Winding);
                    p.CloseAllFigures();
                    gx.FillPath(b,p);
                    p.Dispose();
                }
                b.Dispose();
            }
            gx.Dispose();
        }

        /// <summary>
        /// build a polygon mask with default fill method "Alternate".
        /// </summary>
        /// <param name="points">The points group array.</param>
        public void BuildPolygonMask(Point[] points)
        {
            BuildPolygonMask(points,FillMode.Alternate);
        }

        /// <summary>
        /// build a polygon mask with default fill method "Alternate".
        /// </summary>
        /// <param name="points">The points group array.</param>
        public void BuildPolygonMask(PointF[] points)
        {
            BuildPolygonMask(points,FillMode.Alternate);
        }
        
        /// <summary>
        /// build a polygon mask.
        /// </summary>
        /// <param name="points">The points group array.</param>
        ///  /// <param name="fillmode">The fill method.</param>
        public void BuildPolygonMask(Point[] points,FillMode fillmode)
        {
            createMask();

            Graphics gx=Graphics.FromImage(bitmapMask);            
            gx.FillRectangle(Brushes.Black,new Rectangle(0,0,bitmapMask.Width,bitmapMask.Height));
            Brush b=Brushes.White;
            int x=0;

            Point[] pt=new Point[points.Length];
            for(int i=1;i<=this._Band;i++)
            {
                int col=255*i/Band;
                b=new SolidBrush(Color.FromArgb(col,col,col));
                x=Band-i;
                if(x==0)
                    gx.FillPolygon(b,points,fillmode);
                else
                {
                    pt=this.FixPoints(points,x);
                    // The outer rings are drawn as closed curves through the offset corners and
                    // are rounded, while the innermost shape is a sharp polygon.
                    gx.FillClosedCurve(b,pt,fillmode);
                }
                b.Dispose();
            }
            gx.Dispose();
        }

        /// <summary>
        /// build a polygon mask.
        /// </summary>
        /// <param name="points">The points group array.</param>
        ///  /// <param name="fillmode">The fill method.</param>
        public void BuildPolygonMask(PointF[] points,FillMode fillmode)
        {
            createMask();

            Graphics gx=Graphics.FromImage(bitmapMask);
            gx.FillRectangle(Brushes.Black,new Rectangle(0,0,bitmapMask.Width,bitmapMask.Height));
            Brush b=Brushes.White;
            int x=0;

            PointF[] pt=new PointF[points.Length];
            for(int i=1;i<=this._Band;i++)
            {
                int col=255*i/Band;
                b=new SolidBrush(Color.FromArgb(col,col,col));
                x=Band-i;
                if(x==0)
                    gx.FillPolygon(b, points,fillmode);
                else
                {
                    pt=FixPoints(points,x);
                    gx.FillClosedCurve(b,pt,fillmode);
                }
                b.Dispose();
            }
            gx.Dispose();
        }


        /// <summary>
        /// build a rectangle mask bitmap.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        public void BuildRectangleMask(Rectangle rect)
        {
            BuildRectangleMask(rect.X,rect.Y,rect.Width,rect.Height);
        }

        /// <summary>
        /// build a rectangle mask bitmap.
        /// </summary>
        /// <param name="rectf">The floating point rectangle.</param>
        public void BuildRectangleMask(RectangleF rectf)
        {
            BuildRectangleMask(rectf.X,rectf.Y,rectf.Width,rectf.Height);
        }

        /// <summary>
        /// build a rectangle mask bitmap.
        /// </summary>
        /// <param name="x">The x coordinate of the rectangle position.</param>
        /// <param name="y">The y coordinate of the rectangle position.</param>
        /// <param name="width">The width of the rectangle.</param>
        /// <param name="height">The height of the rectangle.</param>
        public void BuildRectangleMask(int x, int y, int width, int height)
        {
            createMask();
            
            Graphics gx=Graphics.FromImage(bitmapMask);            
            gx.FillRectangle(Brushes.Black,new Rectangle(0,0,bitmapMask.Width,bitmapMask.Height));
            Brush b=Brushes.White;
            int t=0;

            for(int i=1;i<=this._Band;i++)
            {
                int col=255*i/Band;
                b=new SolidBrush(Color.FromArgb(col,col,col));
                t=Band-i;
                if(t==0)
                    gx.FillRectangle(b,x,y,width,height);
                else                    
                {
                    // The rectangle grows by t on each side, so Band 16 puts the outermost ring 15
                    // pixels outside the rectangle.
                    Rectangle rect=new Rectangle(x-t,y-t,width+t*2,height+t*2);
                    gx.FillRectangle(b,rect);
                }
                b.Dispose();
            }
            gx.Dispose();
        }

        /// <summary>
        /// build a rectangle mask bitmap.
        /// </summary>
        /// <param name="x">The x coordinate of the rectangle position.</param>
        /// <param name="y">The y coordinate of the rectangle position.</param>
        /// <param name="width">The width of the rectangle.</param>
        /// <param name="height">The height of the rectangle.</param>
        public void BuildRectangleMask(float x, float y, float width, float height)
        {
            createMask();

            Graphics gx=Graphics.FromImage(bitmapMask);            
            gx.FillRectangle(Brushes.Black,new Rectangle(0,0,bitmapMask.Width,bitmapMask.Height));
            Brush b=Brushes.White;
            int t=0;

            for(int i=1;i<=this._Band;i++)
            {
                int col=255*i/Band;
                b=new SolidBrush(Color.FromArgb(col,col,col));
                t=Band-i;
                if(t==0)
                    gx.FillRectangle(b,x,y,width,height);
                else
                {
                    RectangleF rect=new RectangleF(x-t,y-t,width+t*2,height+t*2);
                    gx.FillRectangle(b,rect);
                }
                b.Dispose();
            }
            gx.Dispose();
        }
    }
}
