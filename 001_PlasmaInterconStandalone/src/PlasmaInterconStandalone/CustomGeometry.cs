using System.Windows;
using System.Windows.Media;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// An element that draws one geometry with a pen (the marks Help puts on its pictures)
    /// </summary>
    public class CustomGeometry : FrameworkElement
    {
        private readonly System.Windows.Media.Geometry geometry;

        public Pen Pen { get; set; }

        public CustomGeometry(System.Windows.Media.Geometry geometry)
        {
            this.geometry = geometry;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawGeometry(null, Pen, geometry);
        }
    }
}
