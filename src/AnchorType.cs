/*
 * Nine anchor positions numbered row times three plus column, so BottomCenter is 2*3+1=7.
 */
using System;

namespace alteLor.PhotoController {
	[Serializable]
	public enum AnchorType {
		TopLeft=0,
		TopCenter=1,
		TopRight=2,
		MiddleLeft=3,
		MiddleCenter=4,
		MiddleRight=5,
		BottomLeft=6,
		BottomCenter=7,
		BottomRight=8
	}
}
