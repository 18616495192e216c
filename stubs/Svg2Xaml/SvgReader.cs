// Stand-in for the Svg2Xaml library (no package registry serves it): SvgReader.Load, the one member the
// program calls, renders the SVG with the served Svg package and hands it back as a WPF image.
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
            SvgDocument document = SvgDocument.Open<SvgDocument>(stream);
            using (System.Drawing.Bitmap bitmap = document.Draw())
            using (MemoryStream png = new MemoryStream())
            {
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                png.Position = 0;
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = png;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }
    }
}
