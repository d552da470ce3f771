/*
 * Holds the settings for a photo border: a brush, a length, a style, a center color and a color
 * palette. The constructor picks a default palette and center color from the style, sets Length to
 * 10 and leaves Brush null. Callers can then change any of these through the plain properties. A
 * Borders made without the constructor keeps Length 0, a null Colors array, Color.Empty as center
 * color and whichever style has the value zero.
 */
using System.Drawing;

namespace alteLor.PhotoController {
    public struct Borders {
        /// <summary>
        /// Stays null after the constructor; only the setter assigns a brush.
        /// </summary>
        private Brush _brush;
        private int _length;
        private PhotoBorderStyle _photoborderStyle;
        private Color _centercolor;
        /// <summary>
        /// Palette chosen per style in the constructor; it can be empty, as for Comb and unlisted
        /// styles, so code reading it must not assume index 0 exists.
        /// </summary>
        private Color[] _colors;
        
        public Brush Brush {
            get {return _brush;}
            set {_brush=value;}
        }

        public int Length {
            get {return _length;}
            set {_length=value;}
        }

        public PhotoBorderStyle PhotoBorderStyle {
            get {return _photoborderStyle;}
            set {_photoborderStyle=value;}
        }

        
        public Color CenterColor {
            get {return _centercolor;}
            set {_centercolor=value;}
        }

        /// <summary>
        /// Returns the array itself, so changing its elements changes the colors seen by this
        /// struct and by every copy of it that shares the array.
        /// </summary>
        public Color[] Colors {
            get {return _colors;}
            set {_colors=value;}
        }

        /// <summary>
        /// Example: Borders(PhotoBorderStyle.Arch) gives Colors {Gray}, CenterColor White, Length
        /// 10 and a null Brush.
        /// </summary>
        public Borders(PhotoBorderStyle photoborderStyle) {
            _photoborderStyle=photoborderStyle;
            // Every branch sets both _colors and _centercolor, because a struct constructor must
            // assign all fields before it returns.
            switch(_photoborderStyle) {
                case PhotoBorderStyle.BambooLeaf:
                   _colors=new Color[] {Color.Green,Color.LawnGreen,Color.GreenYellow};
                    _centercolor=Color.Black;
                    break;
                case PhotoBorderStyle.Comb:
                    _colors=new Color[] {};
                    _centercolor=Color.Yellow;
                    break;
                case PhotoBorderStyle.Ball3D:
                    _colors=new Color[] {Color.Red};
                    _centercolor=Color.White;
                    break;
                case PhotoBorderStyle.Arch:
                    _colors=new Color[] {Color.Gray};
                    _centercolor=Color.White;
                    break;
                // These four styles share a white and red palette with a transparent center.
                case PhotoBorderStyle.HorizontalBrick:
                case PhotoBorderStyle.DiagonalBrick:
                case PhotoBorderStyle.SmallConfetti:
                case PhotoBorderStyle.LargeConfetti:
                    _colors=new Color[] {Color.White,Color.Red};
                    _centercolor=Color.Transparent;
                    break;
                // This long run of pattern styles shares a black and white palette with a
                // transparent center.
                case PhotoBorderStyle.DashedVertical:
                case PhotoBorderStyle.DashedHorizontal:
                case PhotoBorderStyle.Horizontal:
                case PhotoBorderStyle.Vertical:
                case PhotoBorderStyle.ForwardDiagonal:
                case PhotoBorderStyle.BackwardDiagonal:
                case PhotoBorderStyle.Cross:
                case PhotoBorderStyle.DiagonalCross:
                case PhotoBorderStyle.SmallGrid:
                case PhotoBorderStyle.SmallCheckerBoard:
                case PhotoBorderStyle.LargeCheckerBoard:
                case PhotoBorderStyle.LightDownwardDiagonal:
                case PhotoBorderStyle.LightUpwardDiagonal:
                case PhotoBorderStyle.DarkDownwardDiagonal:
                case PhotoBorderStyle.DarkUpwardDiagonal:
                case PhotoBorderStyle.WideDownwardDiagonal:
                case PhotoBorderStyle.WideUpwardDiagonal:                           
                case PhotoBorderStyle.LightVertical:
                case PhotoBorderStyle.LightHorizontal:
                case PhotoBorderStyle.NarrowVertical:
                case PhotoBorderStyle.NarrowHorizontal:                        
                case PhotoBorderStyle.DarkVertical:
                case PhotoBorderStyle.DarkHorizontal:
                case PhotoBorderStyle.DashedDownwardDiagonal:
                case PhotoBorderStyle.DashedUpwardDiagonal:             
                case PhotoBorderStyle.SolidDiamond:
                case PhotoBorderStyle.Divot:
                case PhotoBorderStyle.DottedGrid:
                case PhotoBorderStyle.DottedDiamond:
                case PhotoBorderStyle.ZigZag:
                case PhotoBorderStyle.Weave:
                case PhotoBorderStyle.Plaid:
                case PhotoBorderStyle.Sphere:
                case PhotoBorderStyle.Trellis:
                case PhotoBorderStyle.Shingle:
                case PhotoBorderStyle.OutlinedDiamond:
                case PhotoBorderStyle.Percent05:
                case PhotoBorderStyle.Percent10:
                case PhotoBorderStyle.Percent20:
                case PhotoBorderStyle.Percent25:
                case PhotoBorderStyle.Percent30:
                case PhotoBorderStyle.Percent40:
                case PhotoBorderStyle.Percent50:
                case PhotoBorderStyle.Percent60:
                case PhotoBorderStyle.Percent70:
                case PhotoBorderStyle.Percent75:
                case PhotoBorderStyle.Percent80:
                case PhotoBorderStyle.Percent90:
                    _colors=new Color[] {Color.Black,Color.White};
                    _centercolor=Color.Transparent;
                    break;
                // Styles not listed above fall back to an empty palette and a black center, the
                // same as Comb except for Comb's yellow center.
                default:

                   _colors=new Color[] {};
                    _centercolor=Color.Black;
                    break;
            }
            // Length and brush are the same for every style, and assigning them here completes the
            // assignment of all five fields.
            _length=10;
            _brush=null;
        }
    }
}
