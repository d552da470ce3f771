/*
 * Chooses whether a feather background comes from a color or a bitmap.
 */
using System;

namespace alteLor.PhotoController {
	[Serializable]
	public enum FeatherBackgroundStyle {
		UseColor=0,
		UseBitmap=1
	}
}
