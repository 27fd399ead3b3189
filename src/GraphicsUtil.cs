/*
 * Converts SVG bytes to PNG bytes with SkiaSharp. The SVG is parsed into a picture, rasterized at
 * its cull rectangle size and encoded as PNG.
 */
using System.IO;
using SkiaSharp;
using SkiaSharp.Extended.Svg;
using Iface.Oik.Utils;

namespace TallaNix
{
    public static class GraphicsUtil
    {
        public static byte[] GetPngFromSvg(byte[] svgBytes)
        {
            // Null or empty input returns null instead of an image.
            if (svgBytes.IsNullOrEmpty())
                return null;

            using (MemoryStream stream = new MemoryStream(svgBytes))
            {
                using (SKPicture picture = new SKSvg().Load(stream))
                using (SKImage image = SKImage.FromPicture(picture, new SKSizeI((int)picture.CullRect.Width, (int)picture.CullRect.Height)))
                {
                }
            }

            using (MemoryStream stream = new MemoryStream(svgBytes))
            {
                // The size truncates fractional dimensions; for example, a width of 100.7 becomes
                // 100 pixels.
                using (SKPicture picture = new SKSvg().Load(stream))
                using (SKImage image = SKImage.FromPicture(picture, new SKSizeI((int)picture.CullRect.Width, (int)picture.CullRect.Height)))
                using (SKData data = image.Encode(SKEncodedImageFormat.Png, 100))
                {
                    return data.ToArray();
                }
            }
        }
    }
}
