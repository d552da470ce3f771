/*
 * Named color adjustments, numbered from zero, so Customize is the default value.
 */
using System;

namespace alteLor.PhotoController {
	[Serializable]
	public enum AdjustType {
		Customize=0,
		Invert=1,
		BlackWhite=2,
		GrayScale=3,
		Grey=4,
		Sepia=5
	}
}
