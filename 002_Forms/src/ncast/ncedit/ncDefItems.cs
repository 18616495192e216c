/*
 * Holds machine and part settings as plain public fields, with nested objects created in the
 * constructors. Every class but XmlColor has a Clone that starts from MemberwiseClone and then
 * replaces each field referring to a mutable object with that object's own Clone.
 * ncMachineDef.Clone therefore reaches down through stock, offsets and placement to ncCoord. Each
 * class has a parameterless constructor, as XmlSerializer needs. XmlColor stands in for
 * System.Drawing.Color through two implicit conversions, writing the color as an html string plus
 * an alpha byte.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Drawing;

namespace BeldeNia
{
    /// <summary>
    /// 3D coordinates (NaN = not set)
    /// </summary> 
    public class ncCoord
    {
        public double X;
        public double Y;
        public double Z;

        /// <summary>
        /// Unset coordinates are NaN, which is unequal to every number including itself, so a test
        /// for unset must use double.IsNaN; the other classes pass (0, 0, 0), so their coordinates
        /// start set.
        /// </summary>
        public ncCoord()
        {
            X = double.NaN;
            Y = double.NaN;
            Z = double.NaN;
        }
        public ncCoord(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>Make a deep copy of the object 
        /// </summary> 
        public ncCoord Clone()
        {
            // MemberwiseClone alone is a full copy here because the only fields are doubles.
            return (ncCoord)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Work offset table (XYZ and rotations)
    /// </summary> 
    public class ncOffset
    {
        public string Name;
        public bool Active;
        public ncCoord XYZ;
        public ncCoord ABC;

        public ncOffset() : this(string.Empty) { }
        public ncOffset(string name)
        {
            Name = name;
            Active = false;
            XYZ = new ncCoord(0, 0, 0);
            ABC = new ncCoord(0, 0, 0);
        }

        /// <summary>Make a deep copy of the object 
        /// </summary> 
        public ncOffset Clone()
        {
            // The copy first shares XYZ and ABC with this object; replacing them keeps an edit of
            // the copy's offsets from reaching the original. Name stays shared, since strings
            // cannot be changed in place.
            ncOffset c = (ncOffset)this.MemberwiseClone();
            c.XYZ = XYZ.Clone();
            c.ABC = ABC.Clone();
            return c;
        }
    }

    /// <summary>
    /// Machine definition: modes, defaults, conversions, home, stock and offsets
    /// </summary> 
    public class ncMachineDef
    {
        public ncMove.KinMode Mode = ncMove.KinMode.Standard;
        public ncMove.KinDefinition CoordDef = ncMove.KinDefinition.Standard;
        public ncMove.ArcType IJKType = ncMove.ArcType.Relative;
        public bool IJKModeAutoDetect = true;
        public bool CircularMoveCorrection = true;
        public bool XYZRelative = false;
        public bool ABCRelative = false;
        public ncMove.WorkingPlane DefaultWorkPlane = ncMove.WorkingPlane.XY;
        public double DefaultRapidSpeed = 10000;
        public double DefaultFeedRate = 1000;
        public double DepthCut = 0;             //Material thickness
        public double ConversionFactorX = 1;
        public double ConversionFactorY = 1;
        public double ConversionFactorZ = 1;
        public double ConversionFactorI = 1;
        public double ConversionFactorJ = 1;
        public double ConversionFactorK = 1;
        public double ConversionFactorA = 1;
        public double ConversionFactorB = 1;
        public double ConversionFactorF = 1;
        public double ConversionFactorS = 1;
        public double ConversionFactorR = 1;
        public double ConversionFactorAngle = 1;
        public ncCoord HomePosXYZ = new ncCoord(0, 0, 0);
        public ncCoord HomePosABC = new ncCoord(0, 0, 0);
        public ncStock DefaultStock = new ncStock();
        public List<ncOffset> OffsetTables = new List<ncOffset>();
        public ncOffset ReferenceShift = new ncOffset();
        public ncPartPos PartPositioning = new ncPartPos();

        /// <summary>Make a deep copy of the object 
        /// </summary> 
        public ncMachineDef Clone()
        {
            // Enums, flags and numbers come over with MemberwiseClone; each object field is then
            // replaced, and OffsetTables gets a new list of cloned offsets, so adding, removing or
            // editing an offset on the copy leaves the original's list as it was.
            ncMachineDef c = (ncMachineDef)this.MemberwiseClone();
            c.HomePosXYZ = HomePosXYZ.Clone();
            c.HomePosABC = HomePosABC.Clone();
            c.DefaultStock = DefaultStock.Clone();
            c.OffsetTables = new List<ncOffset>();
            foreach (ncOffset o in OffsetTables) c.OffsetTables.Add(o.Clone());
            c.ReferenceShift = ReferenceShift.Clone();
            c.PartPositioning = PartPositioning.Clone();
            return c;
        }
    }

    /// <summary>
    /// Stock (raw material); a cylinder's radius is Max.Z (along X or Y) or Max.X (along Z)
    /// </summary> 
    public class ncStock
    {
        public enum StockType : int
        {
            None = 0,
            Block = 1,
            CylinderX = 2,
            CylinderY = 3,
            CylinderZ = 4
        }
        public StockType Type;
        public ncCoord Min;
        public ncCoord Max;
        public ncCoord GridSpacing;

        public ncStock() : this(StockType.None, 0, 0, 0, 0, 0, 0) { }
        public ncStock(StockType type, double xmin, double ymin, double zmin, double xmax, double ymax, double zmax)
        {
            Type = type;
            Min = new ncCoord(xmin, ymin, zmin);
            Max = new ncCoord(xmax, ymax, zmax);
            // GridSpacing starts at 10, 10, 0 whatever limits are passed in.
            GridSpacing = new ncCoord(10, 10, 0);
        }

        /// <summary>Make a deep copy of the object 
        /// </summary> 
        public ncStock Clone()
        {
            ncStock c = (ncStock)this.MemberwiseClone();
            c.Min = Min.Clone();
            c.Max = Max.Clone();
            c.GridSpacing = GridSpacing.Clone();
            return c;
        }
    }

    /// <summary>
    /// Placement of a mesh: translation, rotation (degrees), scale and centering
    /// </summary> 
    public class ncPartPos
    {
        public enum CenteringType : int
        {
            None = 0,
            Min = 1,
            Center = 2,
            Max = 3
        }
        public ncCoord Translation = new ncCoord(0, 0, 0);
        public ncCoord Rotation = new ncCoord(0, 0, 0);
        public ncCoord Scale = new ncCoord(1, 1, 1);
        public CenteringType CenteringTypeX = CenteringType.None;
        public CenteringType CenteringTypeY = CenteringType.None;
        public CenteringType CenteringTypeZ = CenteringType.None;

        /// <summary>Make a deep copy of the object 
        /// </summary> 
        public ncPartPos Clone()
        {
            ncPartPos c = (ncPartPos)this.MemberwiseClone();
            c.Translation = Translation.Clone();
            c.Rotation = Rotation.Clone();
            c.Scale = Scale.Clone();
            return c;
        }
    }

    /// <summary>
    /// Mesh (STL file) with its display style and placement
    /// </summary> 
    public class ncPart
    {
        public enum RenderStyle : int
        {
            SOLID = 0,
            TRANSPARENT = 1
        }
        public string StlFileName;
        [XmlElement(Type = typeof(XmlColor))]// Only serialized
        public Color Color;
        public RenderStyle Style;
        public ncPartPos Position;

        /// <summary>
        /// A new part has no file, is gray and is drawn solid.
        /// </summary>
        public ncPart() : this(string.Empty, System.Drawing.Color.Gray, RenderStyle.SOLID) { }
        public ncPart(string stlfilename, Color col, RenderStyle style)
        {
            StlFileName = stlfilename;
            Color = col;
            Style = style;
            Position = new ncPartPos();
        }

        /// <summary>Make a deep copy of the object 
        /// </summary> 
        public ncPart Clone()
        {
            ncPart c = (ncPart)this.MemberwiseClone();
            c.Position = Position.Clone();
            return c;
        }
    }

    /// <summary>
    /// Machine element moved by the axes named in its type
    /// </summary> 
    public class ncKinElement
    {
        public enum ElementType : int
        {
            O = 0,
            X = 1,
            Y = 2,
            Z = 3,
            XY = 4,
            XZ = 5,
            YZ = 6,
            XYZ = 7,
            ROT_1 = 8,
            ROT_2 = 9
        }
        public ElementType Type;
        public ncPart Part;
        public bool IsTool;
        public bool IsCartesian;

        public ncKinElement()
        {
            Type = ElementType.O;
            Part = new ncPart();
        }
        public ncKinElement(string stlfilename, Color col, ElementType type, ncPart.RenderStyle style, bool istool, bool iscartesian, ncPartPos pos)
        {
            Type = type;
            Part = new ncPart(stlfilename, col, style);
            // A null pos keeps the placement made by the ncPart constructor; a given pos is stored
            // without cloning, so the caller's object and the element share it.
            if (pos != null) Part.Position = pos;
            IsTool = istool;
            IsCartesian = iscartesian;
        }

        /// <summary>Make a deep copy of the object 
        /// </summary> 
        public ncKinElement Clone()
        {
            ncKinElement c = (ncKinElement)this.MemberwiseClone();
            c.Part = Part.Clone();
            return c;
        }
    }

    /// <summary>
    /// Rotation matrix kept by special kinematics
    /// </summary> 
    public class ncMatRot
    {
        public double[,] M = new double[,] { { 1.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0 }, { 0.0, 0.0, 1.0 } };

        /// <summary>Make a deep copy of the object 
        /// </summary> 
        public ncMatRot Clone()
        {
            ncMatRot c = (ncMatRot)this.MemberwiseClone();
            // Array Clone gives a new 3x3 array, and since its elements are doubles the copy's
            // matrix does not share values with this one.
            c.M = (double[,])M.Clone();
            return c;
        }
    }

    /// <summary>
    /// Color as serialized by XmlSerializer (html name or #RRGGBB, alpha apart)
    /// </summary> 
    public class XmlColor
    {
        /// <summary>
        /// Stays opaque black until the constructor or a setter changes it, so an XmlColor read
        /// with no Alpha attribute keeps alpha 255.
        /// </summary>
        private Color color = System.Drawing.Color.Black;

        public XmlColor() { }
        public XmlColor(Color c)
        {
            color = c;
        }

        public static implicit operator Color(XmlColor x)
        {
            return x.color;
        }
        public static implicit operator XmlColor(Color c)
        {
            return new XmlColor(c);
        }

        [XmlAttribute]
        public string Web
        {
            // ColorTranslator.ToHtml gives a known color's name, such as Gray, or #RRGGBB
            // otherwise, and drops alpha.
            get { return ColorTranslator.ToHtml(color); }
            // Takes only red, green and blue from the html value and keeps the current alpha, so
            // Web and Alpha can be set in either order: Alpha 128 then Web #FF0000 gives a
            // half-transparent red.
            set { color = System.Drawing.Color.FromArgb(color.A, ColorTranslator.FromHtml(value)); }
        }

        [XmlAttribute]
        public byte Alpha
        {
            get { return color.A; }
            // Keeps red, green and blue and replaces only alpha.
            set { color = System.Drawing.Color.FromArgb(value, color); }
        }

        /// <summary>
        /// XmlSerializer finds this method by its name, so Alpha is written only for colors that
        /// are not fully opaque, and an opaque color is stored by Web alone.
        /// </summary>
        public bool ShouldSerializeAlpha()
        {
            return color.A < 255;
        }
    }
}
