// Stand-in for the Svg2Xaml library, which is not served here: SvgReader.Load, as Help.cs, MathHelp.cs and
// TeachMode call it, renders the picture with the served Svg package into a WPF image.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Svg;

namespace Svg2Xaml
{
    public static class SvgReader
    {
        public static ImageSource Load(Stream stream)
        {
            using (Bitmap bitmap = SvgDocument.Open<SvgDocument>(stream).Draw())
            using (MemoryStream png = new MemoryStream())
            {
                bitmap.Save(png, ImageFormat.Png);
                png.Position = 0;
                return BitmapFrame.Create(png, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }
    }
}
