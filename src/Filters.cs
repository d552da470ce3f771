/*
 * Pairs a filter style with an integer level. The one-argument constructor looks up a default
 * level for the style, while the two-argument constructor stores whatever level it is given
 * without any range check. A default Filters value has style None and level 0, which matches what
 * the lookup gives for None.
 */
namespace alteLor.PhotoController {
    public struct Filters {
        private FilterStyle _FilterStyle;
        private int _Level;

        public FilterStyle FilterStyle {
            get {return _FilterStyle;}
            set {_FilterStyle=value;}
        }
        
        public int Level {
            get {return _Level;}
            set {_Level=value;}
        }

        public Filters (FilterStyle filterStyle) {
            _FilterStyle=filterStyle;
            // Defaults are 10 for the blurs, noise, mosaic, water, diffuse, glass border,
            // contrast, lightness and darkness; 3 for mean removal, sharpen and both dithers; and
            // 0 for None, sepia, emboss, engrave and the edge filters. Example: new
            // Filters(FilterStyle.Sharpen) has Level 3.
            switch(filterStyle) {
                case FilterStyle.None: _Level=0; break;
                case FilterStyle.Smooth: _Level=10; break;
                case FilterStyle.Sepia: _Level=0; break;
                case FilterStyle.GaussianBlur: _Level=10; break;
                case FilterStyle.MeanRemoval: _Level=3; break;
                case FilterStyle.Sharpen: _Level=3; break;
                case FilterStyle.Emboss: _Level=0; break;
                case FilterStyle.Engrave: _Level=0; break;
                case FilterStyle.EdgeDetectSobel: _Level=0; break;
                case FilterStyle.EdgeDetectPrewitt: _Level=0; break;
                case FilterStyle.EdgeDetectKirsh: _Level=0; break;
                case FilterStyle.EdgeDetectHorizontal: _Level=0; break;
                case FilterStyle.EdgeDetectVertical: _Level=0; break;
                case FilterStyle.EdgeDetectHomogenity: _Level=0; break;
                case FilterStyle.EdgeDetectDifference: _Level=0; break;
                case FilterStyle.EdgeEnhance: _Level=0; break;
                case FilterStyle.Diffuse: _Level=10; break;
                case FilterStyle.GlassBorder: _Level=10; break;
                case FilterStyle.DitherHorizontal: _Level=3; break;
                case FilterStyle.DitherVertical: _Level=3; break;
                case FilterStyle.Mosaic: _Level=10; break;
                case FilterStyle.MosaicGrid: _Level=10; break;
                case FilterStyle.Water: _Level=10; break;
                case FilterStyle.Contrast: _Level=10; break;
                case FilterStyle.Lightness: _Level=10; break;
                case FilterStyle.Darkness: _Level=10; break;
                case FilterStyle.Noise: _Level=10; break;
                case FilterStyle.ColorNoise: _Level=10; break;
                case FilterStyle.DeepBlur: _Level=10; break;
                // Any value outside the enum, such as (FilterStyle)99, gets level 0.
                default:_Level=0; break;
            }
        }

        /// <summary>
        /// Level is stored as given, negative values included.
        /// </summary>
        public Filters (FilterStyle filterStyle, int level) {
            _FilterStyle=filterStyle;
            _Level=level;
        }
    }
}
