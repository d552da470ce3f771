using System;
using System.Drawing;

namespace alteLor.PhotoController
{
    public sealed partial class FeatherBuilder
    {
        /// <summary>
        /// Push every point the given number of pixels outward, away from the centre of the
        /// points' bounding box, so that a ring of the mask grows around the shape.
        /// </summary>
        /// <param name="pt">The points of the shape.</param>
        /// <param name="distance">How far to push, in pixels.</param>
        /// <returns>A new array with as many points as pt.</returns>
        private Point[] FixPoints(Point[] pt,int distance)
        {
            PointF[] ptf=new PointF[pt.Length];
            for(int i=0;i<pt.Length;i++)
                ptf[i]=pt[i];
            ptf=FixPoints(ptf,distance);
            Point[] points=new Point[pt.Length];
            for(int i=0;i<pt.Length;i++)
                points[i]=Point.Round(ptf[i]);
            return points;
        }

        /// <summary>
        /// Push every point the given number of pixels outward, away from the centre of the
        /// points' bounding box. A point on the centre itself stays where it is.
        /// </summary>
        /// <param name="pt">The points of the shape.</param>
        /// <param name="distance">How far to push, in pixels.</param>
        /// <returns>A new array with as many points as pt.</returns>
        private PointF[] FixPoints(PointF[] pt,int distance)
        {
            float left=float.MaxValue,top=float.MaxValue,right=float.MinValue,bottom=float.MinValue;
            foreach(PointF p in pt)
            {
                left=Math.Min(left,p.X);
                top=Math.Min(top,p.Y);
                right=Math.Max(right,p.X);
                bottom=Math.Max(bottom,p.Y);
            }
            PointF centre=new PointF((left+right)/2,(top+bottom)/2);

            PointF[] points=new PointF[pt.Length];
            for(int i=0;i<pt.Length;i++)
            {
                float dx=pt[i].X-centre.X;
                float dy=pt[i].Y-centre.Y;
                float length=(float)Math.Sqrt(dx*dx+dy*dy);
                points[i]=pt[i];
                if(length>0)
                {
                    points[i].X+=dx/length*distance;
                    points[i].Y+=dy/length*distance;
                }
            }
            return points;
        }
    }
}
