/*
 * Flip directions with no explicit numbers, so FlipHorizontal is 0 and the default.
 */
using System;

namespace alteLor.PhotoController {
	[Serializable]
	public enum FlipFlags {
		FlipHorizontal,
		FlipVertical,
		FlipBoth
	}
}
