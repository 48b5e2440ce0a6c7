// Stand-in for Android's API: Android.Media.ExifInterface, reading the orientation with SkiaSharp.
using System.IO;
using SkiaSharp;

namespace Android.Media
{
    public enum Orientation
    {
        Undefined = 0,
        Normal = 1,
        FlipHorizontal = 2,
        Rotate180 = 3,
        FlipVertical = 4,
        Transpose = 5,
        Rotate90 = 6,
        Transverse = 7,
        Rotate270 = 8,
    }

    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";

        private readonly int _orientation;

        public ExifInterface(string filename)
        {
            using (var stream = File.OpenRead(filename))
            using (var codec = SKCodec.Create(stream))
            {
                // SkiaSharp's encoded origin numbers are the EXIF orientation values.
                _orientation = codec == null ? 0 : (int)codec.EncodedOrigin;
            }
        }

        public int GetAttributeInt(string tag, int defaultValue)
        {
            // Only the orientation tag is read. Any other tag gives the default.
            return tag == TagOrientation && _orientation != 0 ? _orientation : defaultValue;
        }
    }
}
