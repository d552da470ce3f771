/*
 * Maps the four bytes of one 32-bit pixel in blue, green, red, alpha order, as little-endian ARGB
 * stores them.
 */
using System.Runtime.InteropServices;

namespace alteLor.PhotoController {
    [StructLayout(LayoutKind.Explicit)]
        internal struct PixelData {
        [FieldOffset(0)]
        public byte blue;
        [FieldOffset(1)]
        public byte green;
        [FieldOffset(2)]
        public byte red;
        [FieldOffset(3)]
        public byte alpha;
    }
}
