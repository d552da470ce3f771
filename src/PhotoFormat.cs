/*
 * Output photo formats, with Jpeg as zero and so the default.
 */
using System;

namespace alteLor.PhotoController {
	[Serializable]
	public enum PhotoFormat {		
		Jpeg=0,
		Tif=1,
		Gif=2
	}
}
