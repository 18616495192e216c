using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ZalbeNor
{
    #region TypeConverters

    /// <summary>
    /// Double shown and typed with a dot, whatever the culture
    /// </summary>
    public class DoubleTypeConverter : DoubleConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return base.ConvertFrom(context, CultureInfo.InvariantCulture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return base.ConvertTo(context, CultureInfo.InvariantCulture, value, destinationType);
        }
    }

    /// <summary>
    /// Double that cannot be negative (a negative entry gives 0)
    /// </summary>
    public class PositiveDoubleTypeConverter : DoubleTypeConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return Math.Max(0.0, (double)base.ConvertFrom(context, culture, value));
        }
    }

    /// <summary>
    /// Integer typed whatever the culture
    /// </summary>
    public class IntegerTypeConverter : Int32Converter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return base.ConvertFrom(context, CultureInfo.InvariantCulture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return base.ConvertTo(context, CultureInfo.InvariantCulture, value, destinationType);
        }
    }

    /// <summary>
    /// Integer that cannot be negative (a negative entry gives 0)
    /// </summary>
    public class PositiveIntegerTypeConverter : IntegerTypeConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return Math.Max(0, (int)base.ConvertFrom(context, culture, value));
        }
    }

    /// <summary>
    /// Color as a name or "R, G, B" (the framework's converter)
    /// </summary>
    public class ColorTypeConverter : ColorConverter
    {
    }

    /// <summary>
    /// File path shown by its file name
    /// </summary>
    public class FileTypeConverter : StringConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is string path)
            {
                return Path.GetFileName(path);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// String chosen in a list set by the caller (valuesList)
    /// </summary>
    public class DropDownListTypeConverter : StringConverter
    {
        public List<string> valuesList = new List<string>();

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(valuesList);
        }
    }

    #endregion


    #region Editors

    /// <summary>
    /// Boolean drawn as a check box
    /// </summary>
    public class CheckEditor : UITypeEditor
    {
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            ControlPaint.DrawCheckBox(e.Graphics, e.Bounds, e.Value is bool check && check ? ButtonState.Checked : ButtonState.Normal);
        }
    }

    /// <summary>
    /// Color picked in the framework's color drop-down, with its swatch
    /// </summary>
    public class ColorEditor : System.Drawing.Design.ColorEditor
    {
    }

    /// <summary>
    /// STL file picked in an open file dialog
    /// </summary>
    public class FileEditor : FileNameEditor
    {
        protected override void InitializeDialog(OpenFileDialog openFileDialog)
        {
            base.InitializeDialog(openFileDialog);
            openFileDialog.Filter = "STL (*.stl)|*.stl|All files (*.*)|*.*";
        }
    }

    #endregion
}
