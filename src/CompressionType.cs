/*
 * Compression choices; only the first value is numbered, so the rest follow as 1 through 8, with
 * GifAdaptive as 8.
 */
using System;

namespace alteLor.PhotoController {
	[Serializable]
	public enum CompressionType {
		CompressionNone=0,
		CompressionCCITT3,
		CompressionCCITT4,
		CompressionLZW,
		CompressionRle,
		GifOctreeQuantizer,
		GifWebSafe,
		GifStandard256,
		GifAdaptive
	}
}
