using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Globalization;



namespace PlasmaInterconStandalone
{
    /// <summary>
/// Provides a class that allows for the creation of text glyphs from a given
/// font and turns them into our data format for CAM/Cutting
/// </summary>
public class Text
{
    public static PathGeometry CreatePathGeometry(string text, Typeface typeface, double fontSize)
    {

        // Create the formatted text based on the properties set.
        CultureInfo culture = CultureInfo.GetCultureInfo("en-us");
        FormattedText formattedText = new FormattedText(
            text, culture, FlowDirection.LeftToRight,
            typeface, fontSize, Brushes.Black, 96);

        // Build the geometry object that represents the text.
        System.Windows.Media.Geometry _geom = formattedText.BuildGeometry(new Point());
        return _geom.GetFlattenedPathGeometry();
    }

    public static List<Data> CreateDataObjectFromString(string text, Typeface typeface, double fontSize)
    {
        var _geom = CreatePathGeometry(text, typeface, fontSize);

        return SVG.FlipImage(SVG.ParsePath(_geom.ToString()));
    }
}

}
