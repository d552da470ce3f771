/*
 * Image filters with explicit codes 0 to 28. None is 0, so a default FilterStyle means no filter,
 * and Filters pairs one of these with a level.
 */
using System;

namespace alteLor.PhotoController {
	[Serializable]
	public enum FilterStyle {
		None=0,
		Smooth=1,
		GaussianBlur=2,
		MeanRemoval=3,
		Sharpen=4,
		Emboss=5,
		Engrave=6,
		EdgeDetectSobel=7,
		EdgeDetectPrewitt=8,
		EdgeDetectKirsh=9,
		EdgeDetectHorizontal=10,
		EdgeDetectVertical=11,
		EdgeDetectHomogenity=12,
		EdgeDetectDifference=13,
		EdgeEnhance=14,
		Diffuse=15,
		GlassBorder=16,
		DitherHorizontal=17,
		DitherVertical=18,
		Mosaic=19,
		MosaicGrid=20,
		Water=21,
		Sepia=22,
		Contrast=23,
		Lightness=24,
		Darkness=25,
		Noise=26,
		ColorNoise=27,
		DeepBlur=28
	}
}
