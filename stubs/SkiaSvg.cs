// Stand-in for SkiaSharp.Extended.Svg (not served here): hands SVG loading on to the served Svg.Skia.
using System.IO;

namespace SkiaSharp.Extended.Svg
{
    public class SKSvg
    {
        public SKPicture Load(Stream stream)
        {
            return new global::Svg.Skia.SKSvg().Load(stream);
        }
    }
}
