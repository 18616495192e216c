/*
 * Maps part of a lexer entry's match to a G-code command. Pattern holds the regular expression,
 * and setting it rebuilds the compiled Regex that GetMatch runs on the matched text to find the
 * ExtractId-th occurrence. The Regex is left out of the XML, so it is rebuilt from the Pattern
 * text when the serializer sets that property.
 */
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace BeldeNia
{
    /// <summary>
    /// Link from a lexer entry's match to a command: the value is the part of the match found by Pattern
    /// (the ExtractId-th match) or, without Extract, the Pattern text itself
    /// </summary> 
    public class ncLexerLink
    {
        /// <summary>
        /// The values are numbered explicitly, so a command stored or compared as an int keeps its
        /// meaning only while no value is renumbered.
        /// </summary>
        public enum CmdType : int
        {
            None = 0,
            BlockNumber = 1,
            Rapid = 2,
            Linear = 3,
            RapidOrLinear = 4,
            CircularCW = 5,
            CircularCCW = 6,
            CircularAPT = 7,
            Dwell = 8,
            AxisX = 9,
            AxisY = 10,
            AxisZ = 11,
            Rot1 = 12,
            Rot2 = 13,
            Rot3 = 14,
            ArcCenterX = 15,
            ArcCenterY = 16,
            ArcCenterZ = 17,
            ArcVecX = 18,
            ArcVecY = 19,
            ArcVecZ = 20,
            ArcRadius = 21,
            SetFeedRate = 22,
            SetSpindleSpeed = 23,
            ToolCallByNumber = 24,
            SetWorkingPlaneXY = 25,
            SetWorkingPlaneXZ = 26,
            SetWorkingPlaneYZ = 27,
            SetXYZAbsolute = 28,
            SetXYZRelative = 29,
            SetRotAbsolute = 30,
            SetRotRelative = 31,
            SetIJKAbsolute = 32,
            SetIJKRelative = 33,
            SetReference = 34,
            ResetReference = 35,
            SetHome = 36,
            Home = 37,
            HomeByPoint = 38,
            MachPos = 39,
            WorkOffset = 40,
            WorkOffsetFromTable = 41,
            Scale = 42,
            ResetScale = 43,
            ScaleX = 44,
            ScaleY = 45,
            ScaleZ = 46,
            ScaleUniform = 47,
            NextIsScaled = 48,
            Rotate = 49,
            ResetRotate = 50,
            RotateAngle = 51,
            SubCall = 52,
            SubStart = 53,
            SubName = 54,
            SubRepetitions = 55,
            SubEnd = 56,
            Goto = 57,
            ControlIf = 58,
            ControlWhile = 59,
            ControlEndWhile = 60,
            ControlCondition = 61,
            ControlEndAtLineEnd = 62,
            SetVar = 63,
            SetVarName = 64,
            SetVarExpression = 65,
            NextIsExpression = 66,
            MacroMove = 67,
            MacroMoveType = 68,
            MatSideNone = 69,
            MatSideLeft = 70,
            MatSideRight = 71,
            SetBevel = 72,
            SetBevelAngleA = 73,
            SetBevelAngleB = 74,
            StartTangentTracking = 75,
            EndTangentTracking = 76,
            DrillCycle = 77,
            DrillCycleRepetitions = 78,
            DrillCycleReset = 79,
            DrillCycleRetractionIni = 80,
            DrillCycleRetractionR = 81,
            DrillCycleRetractionValue = 82
        }
        public CmdType Cmd;
        public bool Extract;
        public int ExtractId;

        string _pattern;
        [XmlIgnore]
        internal Regex patternextracter;
        public string Pattern
        {
            get
            {
                return _pattern;
            }
            set
            {
                _pattern = value;
                // Each assignment builds a new Regex with RegexOptions.Compiled, which compiles
                // the pattern at that moment. An invalid pattern throws here and leaves _pattern
                // already holding the new text.
                patternextracter = new Regex(_pattern, RegexOptions.Compiled);
            }
        }

        public ncLexerLink()
        {
            Cmd = CmdType.None;
            Extract = true;
            ExtractId = 0;
            // The empty pattern matches at every position with length zero, so with ExtractId 0
            // GetMatch gives {0, 0} for any text. For X10 the matches sit at 0, 1, 2 and 3, and
            // the first is at 0 with length 0.
            Pattern = string.Empty;
        }
        public ncLexerLink(string pattern, CmdType cmd, bool extract, int extractid)
        {
            Pattern = pattern;
            Cmd = cmd;
            Extract = extract;
            ExtractId = extractid;
        }

        /// <summary>Start and length of the extracted value in a matched text ({0, 0} if none)
        /// </summary> 
        public int[] GetMatch(string text)
        {
            // Without Extract, or when the pattern occurs no more than ExtractId times, the result
            // is {0, 0}, the same as a zero-length match at the start. For example, Pattern \d+
            // with ExtractId 1 on G1X25 finds 1 at index 1 and 25 at index 3, which gives {3, 2}.
            if (Extract)
            {
                MatchCollection found = patternextracter.Matches(text);
                if (ExtractId < found.Count) return new int[] { found[ExtractId].Index, found[ExtractId].Length };
            }
            return new int[] { 0, 0 };
        }

        /// <summary>Make a deep copy of the object 
        /// </summary> 
        public ncLexerLink Clone()
        {
            // Copies the fields one by one, so the copy shares the compiled Regex object with the
            // original until Pattern is set on either of them.
            return (ncLexerLink)this.MemberwiseClone();
        }
    }
}
