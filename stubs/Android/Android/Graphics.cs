// Stand-in for Android's API: Android.Graphics (Bitmap, BitmapFactory and Matrix hand on to SkiaSharp), Android.Graphics.Drawables.
using System;
using System.IO;
using Android.Runtime;
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public Color(int argb)
        {
            A = (byte)((argb >> 24) & 0xFF);
            R = (byte)((argb >> 16) & 0xFF);
            G = (byte)((argb >> 8) & 0xFF);
            B = (byte)(argb & 0xFF);
        }

        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public static Color Transparent => new Color(0);

        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;

        /// <summary>#RRGGBB or #AARRGGBB.</summary>
        public static Color ParseColor(string colorString)
        {
            var hex = colorString.TrimStart('#');
            // Only hex is read. Android also accepts colour names such as "red".
            var value = Convert.ToUInt32(hex, 16);
            if (hex.Length == 6)
            {
                value |= 0xFF000000;
            }
            else if (hex.Length != 8)
            {
                throw new ArgumentException("Unknown color");
            }
            return new Color(unchecked((int)value));
        }

        public static implicit operator int(Color color) => color.ToArgb();

        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public class PorterDuff : Java.Lang.Object
    {
        public sealed class Mode : Java.Lang.Object
        {
            private readonly string _name;

            private Mode(string name)
            {
                _name = name;
            }

            public static Mode SrcIn { get; } = new Mode("SRC_IN");

            public override string ToString() => _name;
        }
    }

    public class Paint : Java.Lang.Object
    {
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas()
        {
        }

        protected Canvas(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }

    /// <summary>A transform, kept as SkiaSharp's matrix.</summary>
    public class Matrix : Java.Lang.Object
    {
        public Matrix()
        {
            Value = SKMatrix.Identity;
        }

        internal SKMatrix Value { get; private set; }

        public bool PostRotate(float degrees)
        {
            Value = Value.PostConcat(SKMatrix.CreateRotationDegrees(degrees));
            return true;
        }
    }

    public struct AndroidBitmapInfo
    {
        public uint Width { get; set; }
        public uint Height { get; set; }
        public uint Stride { get; set; }
    }

    public static class BitmapExtensions
    {
        public static AndroidBitmapInfo GetBitmapInfo(this Bitmap bitmap)
        {
            return new AndroidBitmapInfo { Width = (uint)bitmap.Width, Height = (uint)bitmap.Height, Stride = (uint)bitmap.Pixels.RowBytes };
        }
    }

    /// <summary>A decoded image, held as a SkiaSharp bitmap.</summary>
    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(SKBitmap pixels)
        {
            Pixels = pixels;
        }

        internal SKBitmap Pixels { get; private set; }

        public int Width => Pixels.Width;
        public int Height => Pixels.Height;
        public int ByteCount => Pixels.ByteCount;
        public bool IsRecycled => Pixels == null;

        public sealed class CompressFormat : Java.Lang.Object
        {
            private CompressFormat(SKEncodedImageFormat format)
            {
                Format = format;
            }

            internal SKEncodedImageFormat Format { get; }

            public static CompressFormat Jpeg { get; } = new CompressFormat(SKEncodedImageFormat.Jpeg);
            public static CompressFormat Png { get; } = new CompressFormat(SKEncodedImageFormat.Png);
            public static CompressFormat Webp { get; } = new CompressFormat(SKEncodedImageFormat.Webp);
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using (var image = SKImage.FromBitmap(Pixels))
            using (var data = image.Encode(format.Format, quality))
            {
                if (data == null)
                {
                    return false;
                }
                data.SaveTo(stream);
                return true;
            }
        }

        public void Recycle()
        {
            Pixels?.Dispose();
            Pixels = null;
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            var info = new SKImageInfo(dstWidth, dstHeight, src.Pixels.ColorType, src.Pixels.AlphaType);
            return new Bitmap(src.Pixels.Resize(info, filter ? new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear) : new SKSamplingOptions(SKFilterMode.Nearest)));
        }

        /// <summary>The (x, y, width, height) part of the source, transformed by the matrix.</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var matrix = m?.Value ?? SKMatrix.Identity;
            // The rectangle isn't checked against the source size, so parts outside it come out
            // transparent. Android throws IllegalArgumentException instead.
            var bounds = matrix.MapRect(new SKRect(0, 0, width, height));
            var result = new SKBitmap(new SKImageInfo((int)Math.Round(bounds.Width), (int)Math.Round(bounds.Height), source.Pixels.ColorType, source.Pixels.AlphaType));
            using (var canvas = new SKCanvas(result))
            using (var image = SKImage.FromBitmap(source.Pixels))
            {
                canvas.Clear(SKColors.Transparent);
                canvas.Translate(-bounds.Left, -bounds.Top);
                canvas.Concat(ref matrix);
                canvas.DrawImage(image, new SKRect(x, y, x + width, y + height), new SKRect(0, 0, width, height),
                    filter ? new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear) : new SKSamplingOptions(SKFilterMode.Nearest), null);
            }
            return new Bitmap(result);
        }
    }

    /// <summary>Decodes images with SkiaSharp; bounds-only decoding and sampling as on Android.</summary>
    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            [Obsolete]
            public bool InPurgeable { get; set; }
            public int InSampleSize { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
            public string OutMimeType { get; set; }
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            return DecodeByteArray(data, offset, length, null);
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            using (var stream = new MemoryStream(data, offset, length))
            {
                return Decode(stream, opts);
            }
        }

        public static Bitmap DecodeFile(string pathName)
        {
            return DecodeFile(pathName, null);
        }

        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            using (var stream = File.OpenRead(pathName))
            {
                return Decode(stream, opts);
            }
        }

        private static Bitmap Decode(Stream stream, Options opts)
        {
            using (var codec = SKCodec.Create(stream))
            {
                if (codec == null)
                {
                    if (opts != null)
                    {
                        opts.OutWidth = -1;
                        opts.OutHeight = -1;
                    }
                    return null;
                }
                // Any sample size of 1 or more divides the size as it is. Android rounds it down
                // to a power of two, so with 3 Android uses 2, while here a 300-pixel width
                // becomes 100.
                var sample = opts == null || opts.InSampleSize < 1 ? 1 : opts.InSampleSize;
                var width = codec.Info.Width / sample;
                var height = codec.Info.Height / sample;
                if (opts != null)
                {
                    opts.OutWidth = width;
                    opts.OutHeight = height;
                    opts.OutMimeType = "image/" + codec.EncodedFormat.ToString().ToLowerInvariant();
                    if (opts.InJustDecodeBounds)
                    {
                        return null;
                    }
                }
                var full = SKBitmap.Decode(codec);
                if (full == null || sample == 1)
                {
                    return full == null ? null : new Bitmap(full);
                }
                using (full)
                {
                    return new Bitmap(full.Resize(new SKImageInfo(Math.Max(1, width), Math.Max(1, height), full.ColorType, full.AlphaType),
                        new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None)));
                }
            }
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public Color? ColorFilterColor { get; private set; }
        public PorterDuff.Mode ColorFilterMode { get; private set; }

        public void SetColorFilter(Color color, PorterDuff.Mode mode)
        {
            ColorFilterColor = color;
            ColorFilterMode = mode;
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }
}
