using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.Drawing;
using static BeldeNia.Geometry.ncGeom;

namespace BeldeNia
{
    /// <summary>
    /// Keep lexer entry properties
    /// </summary> 
    public class ncLexerEntry
    {
        //Lexer items
        public string CmdName;
        public bool KeepIfFound;
        public List<ncLexerLink> Links;

        string _pattern;
        [XmlIgnore]
        internal Regex regpattern;
        public string Pattern
        {
            get
            {
                return _pattern;
            }
            set
            {
                _pattern = value;
                regpattern = new Regex(_pattern, RegexOptions.Compiled);
            }
        }
        [XmlElement(Type = typeof(XmlColor))]// Only serialized
        public Color Color;

        public ncLexerEntry()
        {
            CmdName = null;
            KeepIfFound = false;
            Color = System.Drawing.Color.Black;
            Links = new List<ncLexerLink>();
        }
        public ncLexerEntry(Color col, string cmdname, string pattern, bool keepiffound = false)
        {
            CmdName = cmdname;
            Color = col;
            Pattern = pattern;
            Links = new List<ncLexerLink>();
            KeepIfFound = keepiffound;
        }
        public ncLexerEntry(Color col, string cmdname, string pattern, string extract, ncLexerLink.CmdType link, bool matchextract = true, int matchnb = 0)
        {
            CmdName = cmdname;
            Color = col;
            Pattern = pattern;
            Links = new List<ncLexerLink>();
            Links.Add(new ncLexerLink(extract, link, matchextract, matchnb));
        }

        //Update links by searching all patterns
        internal void CheckLinks(Match m, ref List<string> txt, ref List<ncLexerLink.CmdType> links)
        {
            foreach (ncLexerLink l in Links)
            {
                if (l.Extract == true)
                {
                    MatchCollection tocheck = l.patternextracter.Matches(m.Value);
                    if (tocheck.Count > 0)
                    {
                        if (l.ExtractId < tocheck.Count)
                        {
                            txt.Add(tocheck[l.ExtractId].Value);
                            links.Add(l.Cmd);
                        }
                    }
                }
                else
                {
                    txt.Add(l.Pattern);
                    links.Add(l.Cmd);
                }
            }
        }

        public ncLexerEntry Clone()
        {
            ncLexerEntry nl = (ncLexerEntry)this.MemberwiseClone();
            nl.Links = new List<ncLexerLink>();
            foreach (ncLexerLink ll in Links) nl.Links.Add(ll.Clone());
            return nl;
        }
    }

    /// <summary>
    /// Class for storing NC Macro variable
    /// </summary> 
    public class ncVar
    {
        public enum VarLink : int
        {
            None = 0,
            X = 1,
            Y = 2,
            Z = 3,
            Xwork = 4,
            Ywork = 5,
            Zwork = 6,
        }
        public string Name;
        public string Expression;
        public dynamic Value;
        public VarLink Link;
        public bool Hide;

        public ncVar()
        {
            Name = string.Empty;
            Value = Math.Sqrt(-1);
            Expression = string.Empty;
            Hide = false;
            Link = VarLink.None;
        }

        internal ncVar(string nm, dynamic val, bool hide = false, VarLink link = VarLink.None)
        {
            Name = nm;
            Value = val;
            Expression = string.Empty;
            Hide = hide;
            if (Value.GetType() == typeof(double)) Link = link;
        }

        /// <summary>Make a deep copy of the object 
        /// </summary> 
        public ncVar Clone()
        {
            return (ncVar)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Class for storing NC Move properties
    /// </summary> 
    public class ncMove
    {
        public enum MoveType : int
        {
            Undefined = 0,
            Rapid = 1,
            Linear = 2,
            CircularCW = 3,
            CircularCCW = 4,
            CircularAPT = 5,
        }
        public enum WorkingPlane : int
        {
            XY = 0,
            XZ = 1,
            YZ = 2,
            CUSTOM = 3
        }
        public enum MaterialSide : int
        {
            None = 0,
            Left = 1,
            Right = 2
        }
        public enum KinMode : int
        {
            Standard = 0,
            FourAxisTable = 1,
            FourAxisHead = 2,
            FiveAxisTableTable = 3,
            FiveAxisTableHead = 4,
            FiveAxisHeadHead = 5,
            Bevel = 6,
            [System.ComponentModel.Browsable(false)]//Internal only, not offered in the definition dialog
            ThreeAxis = 7
        }
        public enum KinDefinition : int
        {
            Standard = 0,
            DirVector = 1,
            TableTCP = 2,
            HeadRCP = 3
        }
        public enum ArcType : int
        {
            Absolute = 0,
            Relative = 1,
            RelativetoEnd = 2,
            ThreePoints = 3,
            CenterAngle = 4,
            TargetAngle = 5,
            IJKPersistent = 6
        }
        public int Line;//Line number
        public int Block;//Block number
        public KinMode Mode;
        public KinDefinition KinDef;
        public ncCoord P = new ncCoord(0, 0, 0);//XYZ after kin
        public ncCoord A = new ncCoord(0, 0, 0);//ABC after kin
        public ncCoord C = new ncCoord(0, 0, 0);//IJK
        public ncCoord P0 = new ncCoord(0, 0, 0);//XYZ before kin
        public ncCoord A0 = new ncCoord(0, 0, 0);//ABC before kin
        public MoveType Type = MoveType.Rapid;  //Move type
        public int ToolNb = 0;                  //Current tool number
        public WorkingPlane WorkPlane = WorkingPlane.XY;    //Current working plane
        public double F = 0;                    //Feedrate
        public double S = 0;                    //Spindle speed
        public double R = 0;                    //Arc radius
        public double Length = 0;               //Move length
        public double Dcut0 = 0;                //Dcut
        public double Dcut = 0;                 //Dcut
        public MaterialSide MatSide = MaterialSide.None;//Material side
        public System.Drawing.Color Color;      //Move color
        public ncCoord KinCompensation = new ncCoord(0, 0, 0);//Kinematic compensation
        public string MoveGuid = string.Empty;  //Unique guid for move
        public double MoveTime = 0;             //Time to execute this individual move in seconds
        public double ProgressTime = 0;         //Execution progress time
        public double Progress = 0;             //Execution progress percent
        public double ProgressLength = 0;       //Execution progress length
        public List<ncVar> Vars = new List<ncVar>();//List of updated variables before ths move
        public bool FilteredOut = false;            //True if the move is not visible (filtered)
        public ncCoord a = new ncCoord(0, 0, 1);    //Arc axis (normal of the arc plane)
        public ncCoord Normal { get { return a; } set { a = value; } }//Normal of a CUSTOM plane arc
        public AxisAngles AxisFormat, KinOffset;    //Bevel head angles at end and start (null if no bevel)
        public double RO = 0;                   //Radius offset at end
        public double RO0 = 0;                  //Radius offset at start
        public double TS = 0;                   //Progress at start
        public double TE = 1;                   //Progress at end
        internal ncCoord centerArc;
        internal double iphia = 0;
        internal double iphie = 0;
        internal double RA = 0;
        internal double ABCsign = 1;
        internal ncMatRot Mh, Mt;//Rotation matrixes for special kinematics;

        public ncMove() { }

        public ncMove(ncMachineDef def)
        {
            ToolNb = -1;
            Mode = def.Mode;
            P = def.HomePosXYZ.Clone();
            A = def.HomePosABC.Clone();
            P0 = P.Clone();
            A0 = A.Clone();
            if (Mode == KinMode.Bevel)
            {
                Mt = new ncMatRot();
                Mh = new ncMatRot();
            }
        }

        /// <summary>Make a deep copy of the object 
        /// </summary> 
        public ncMove Clone()
        {
            ncMove c = (ncMove)this.MemberwiseClone();
            c.P = this.P.Clone();
            c.A = this.A.Clone();
            c.C = this.C.Clone();
            c.a = this.a.Clone();
            c.AxisFormat = this.AxisFormat?.Clone();
            c.KinOffset = this.KinOffset?.Clone();
            c.P0 = this.P0.Clone();
            c.A0 = this.A0.Clone();
            if (centerArc != null) c.centerArc = this.centerArc.Clone(); else c.centerArc = null;
            if (Mt != null)
            {
                c.Mh = Mh.Clone();
                c.Mt = Mt.Clone();
            }
            else
            {
                c.Mh = null;
                c.Mt = null;
            }
            c.Vars = new List<ncVar>();
            foreach (ncVar v in Vars) c.Vars.Add(v.Clone());
            return c;
        }
    }
}
