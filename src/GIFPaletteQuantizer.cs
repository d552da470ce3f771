using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace alteLor.PhotoController
{
    /// <summary>
    /// Maps each pixel to the nearest colour of a given palette.
    /// </summary>
    internal sealed class GIFPaletteQuantizer:GIFQuantizer
    {
        public GIFPaletteQuantizer(Color[] palette):this(palette,false,Color.Transparent)
        {
        }

        /// <summary>
        /// With transparent, a transparent entry is added after the palette, or takes the place of
        /// its last colour where it already has 256.
        /// </summary>
        public GIFPaletteQuantizer(Color[] palette,bool transparent,Color transparencyColor)
        {
            this.transparencyColor=transparencyColor;
            if(transparent)
            {
                Color[] colors=new Color[Math.Min(palette.Length+1,256)];
                Array.Copy(palette,colors,colors.Length-1);
                transparentIndex=colors.Length-1;
                colors[transparentIndex]=Color.FromArgb(0,0,0,0);
                palette=colors;
            }
            this.palette=palette;
        }

        /// <summary>
        /// 216: the web-safe palette, six steps of each channel. Any other count: the standard 256
        /// colours, eight steps of red and green and four of blue.
        /// </summary>
        public static Color[] GeneratePalette(int count)
        {
            List<Color> colors=new List<Color>();
            if(count==216)
            {
                for(int r=0;r<6;r++)
                    for(int g=0;g<6;g++)
                        for(int b=0;b<6;b++)
                            colors.Add(Color.FromArgb(r*51,g*51,b*51));
            }
            else
            {
                for(int i=0;i<256;i++)
                    colors.Add(Color.FromArgb((i>>5)*255/7,((i>>2)&7)*255/7,(i&3)*255/3));
            }
            return colors.ToArray();
        }

        /// <summary>
        /// Up to 256 colours taken from the picture: its colours are grouped by the top five bits
        /// of each channel, and the mean colours of the most used groups are kept.
        /// </summary>
        public static Color[] Adaptive(Image image)
        {
            Dictionary<int,int[]> groups=new Dictionary<int,int[]>();
            foreach(int argb in ReadPixels(image))
            {
                Color c=Color.FromArgb(argb);
                if(c.A==0)
                    continue;
                int key=(c.R>>3)<<10 | (c.G>>3)<<5 | (c.B>>3);
                int[] sums;
                if(!groups.TryGetValue(key,out sums))
                    groups[key]=sums=new int[4];
                sums[0]++;
                sums[1]+=c.R;
                sums[2]+=c.G;
                sums[3]+=c.B;
            }
            return groups.Values.OrderByDescending(s=>s[0]).Take(256)
                .Select(s=>Color.FromArgb(s[1]/s[0],s[2]/s[0],s[3]/s[0])).ToArray();
        }
    }
}
