using System.Xml.Serialization;
using System.Drawing;

namespace BeldeNia
{
    /// <summary>
    /// Tool of the tool database: an STL mesh or a parametric shape
    /// </summary> 
    public class ncTool
    {
        public enum ToolType : int
        {
            NULL = 0,
            STL = 1,
            CYLINDRICAL = 2,
            BALL = 3,
            BULL = 4,
            TAPPER = 5,
            TAPPER_BALL = 6,
            DRILL = 7
        }
        public enum ToolAxis : int
        {
            Z = 0,
            X = 1,
            Y = 2
        }
        public int Nb;
        public string Name;
        public string StlFileName;
        [XmlElement(Type = typeof(XmlColor))]// Only serialized
        public Color Color;
        public ToolType Type;
        public ToolAxis Axis = ToolAxis.Z;
        public double HeightComp;
        public double RadiusComp;
        public double[] Parameters = new double[9];//H, L, D, RR, RZ, Alpha, Beta, D0, L0
        public ncHolder Holder;

        public ncTool() : this(string.Empty, 0, System.Drawing.Color.FromArgb(0, 0, 0, 0)) { }
        public ncTool(string name, int nb, Color col)
        {
            Name = name;
            Nb = nb;
            Color = col;
            Type = ToolType.NULL;
        }
        public ncTool(string name, int nb, Color col, double heightcomp, double radiuscomp, string stlfilename, ncHolder holder) : this(name, nb, col)
        {
            Type = ToolType.STL;
            HeightComp = heightcomp;
            RadiusComp = radiuscomp;
            StlFileName = stlfilename;
            Holder = holder;
        }
        //The type is read from the parameters: RR = D/2 - RZ, a drill has Alpha, a tapper has Beta
        public ncTool(string name, int nb, Color col, double heightcomp, double radiuscomp,
            double h, double l, double d, double rr, double rz, double alpha, double beta, double d0, double l0, ncHolder holder) : this(name, nb, col)
        {
            HeightComp = heightcomp;
            RadiusComp = radiuscomp;
            Parameters = new double[] { h, l, d, rr, rz, alpha, beta, d0, l0 };
            Holder = holder;
            if (alpha != 0) Type = ToolType.DRILL;
            else if (beta != 0) Type = (rr == 0 && rz > 0) ? ToolType.TAPPER_BALL : ToolType.TAPPER;
            else if (rz == 0) Type = ToolType.CYLINDRICAL;
            else if (rr == 0) Type = ToolType.BALL;
            else Type = ToolType.BULL;
        }
    }

    /// <summary>
    /// Tool holder: an STL mesh or a parametric shape
    /// </summary> 
    public class ncHolder
    {
        public enum HolderType : int
        {
            STL = 0,
            PARAMETRIC = 1
        }
        [XmlElement(Type = typeof(XmlColor))]// Only serialized
        public Color Color;
        public HolderType Type;
        public double HeightComp;
        public string StlFileName;
        public double[] Parameters = new double[7];//D1, D2, D3, D4, F1, F2, TAPPER

        public ncHolder() { }
        public ncHolder(Color col, double heightcomp, string stlfilename)
        {
            Color = col;
            Type = HolderType.STL;
            HeightComp = heightcomp;
            StlFileName = stlfilename;
        }
        public ncHolder(Color col, double d1, double d2, double d3, double d4, double f1, double f2, double tapper)
        {
            Color = col;
            Type = HolderType.PARAMETRIC;
            Parameters = new double[] { d1, d2, d3, d4, f1, f2, tapper };
        }
    }

    /// <summary>
    /// Texts shown by the library
    /// </summary> 
    public static class ncStrings
    {
        public static class ToolPrefix
        {
            public static string Get() { return "T"; }
        }
    }
}
