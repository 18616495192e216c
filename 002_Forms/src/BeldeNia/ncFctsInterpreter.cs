/*
 * Turns the parsed program into moves. createMoveList builds an Interpreter from MoveList's
 * per-line command and text lists, runs it, and for bevel machines passes the result to
 * ApplyBevel. The constructor indexes subprograms, WHILE..END pairs and block numbers once. Run
 * then calls Execute one line at a time: Execute gathers the line's words, updates the modal
 * state, makes moves through Move, Drill, MoveTo and Emit, and returns the next line so that
 * calls, loops and jumps work. The tool position is held both in machine coordinates (pos) and in
 * program coordinates (prog), and Reframe and ToMachine keep the two in step as offsets, scale and
 * rotation change.
 */
using BeldeNia.Geometry;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using static BeldeNia.Geometry.ncGeom;
using Cmd = BeldeNia.ncLexerLink.CmdType;

namespace BeldeNia
{
    public partial class ncFcts
    {
        /// <summary>
        /// Parsed program handed from the parser to the interpreter: for each line of the text, the commands the
        /// lexer found in it and the text found for each (ncLexer.GetLineLinks)
        /// </summary> 
        public class MoveList
        {
            public delegate void ReportProgressEventHandler(object source, ReportProgressEventArgs e);
            /// <summary>
            /// Report builds a new args object for each call, so kill starts false every time; with
            /// no handler the run never stops early.
            /// </summary>
            public event ReportProgressEventHandler ReportProgress;

            public class ReportProgressEventArgs : System.EventArgs
            {
                public int progress;
                public bool kill;//Set by the handler to stop
                internal ReportProgressEventArgs(int progress)
                { this.progress = progress; }
            }

            /// <summary>
            /// Texts[i][k] is the text of command Links[i][k]. Execute and the constructor index
            /// the two lists together, so they must keep the same shape.
            /// </summary>
            internal List<List<string>> Texts = new List<List<string>>();
            internal List<List<Cmd>> Links = new List<List<Cmd>>();

            //Raises ReportProgress; true when the handler asks to stop
            internal bool Report(int progress)
            {
                ReportProgressEventArgs e = new ReportProgressEventArgs(progress);
                ReportProgress?.Invoke(this, e);
                return e.kill;
            }
        }

        /// <summary>Runs the parsed program with the machine definition: the moves in machine coordinates, and the stock
        /// </summary> 
        public static List<ncMove> createMoveList(MoveList raw, ncMachineDef definition, ref ncStock stock)
        {
            // The stock is reset to a copy of the machine's default; the interpreter itself never
            // receives it.
            stock = definition.DefaultStock.Clone();
            List<ncMove> moves = new Interpreter(raw, definition).Run();
            if (definition.Mode == ncMove.KinMode.Bevel) ApplyBevel(ref moves);
            return moves;
        }

        //Axis of an arc, turned so that the move goes counterclockwise about it (APT circles give it, G2 turns the plane's normal)
        internal static Vector ArcAxis(ncMove move)
        {
            // move.a is the axis Emit stored: the plane normal for G2/G3, or the given vector for
            // an APT circle. For G2 in XY, (0,0,1) becomes (0,0,-1), so clockwise seen from +Z is
            // counterclockwise about the result.
            Vector axis = Vector.Normalize(new Vector(move.a));
            return move.Type == ncMove.MoveType.CircularCW ? Vector.Scale(axis, -1.0) : axis;
        }

        internal static bool IsArc(ncMove move)
        {
            return move.Type == ncMove.MoveType.CircularCW || move.Type == ncMove.MoveType.CircularCCW || move.Type == ncMove.MoveType.CircularAPT;
        }

        //Direction of travel at the start or the end of a move
        internal static Vector Tangent(ncMove move, bool atEnd)
        {
            if (!IsArc(move)) return new Vector(move.P0, move.P);
            // Axis cross radius points along the turn: axis (0,0,1) with radius (1,0,0) gives
            // (0,1,0). Neither result is normalised; the line gives the chord and the arc a vector
            // of radius length, so callers use only the direction.
            return Vector.Cross(ArcAxis(move), new Vector(move.C, atEnd ? move.P : move.P0));
        }

        //Path length: a straight line, or the arc about its axis (a full turn when it ends where it starts) with its helix rise
        internal static double PathLength(ncMove move)
        {
            Vector chord = new Vector(move.P0, move.P);
            if (!IsArc(move)) return Vector.Length(chord);
            Vector axis = ArcAxis(move);
            Vector r0 = new Vector(move.C, move.P0);
            Vector r1 = new Vector(move.C, move.P);
            // Drops the components along the axis, so a helix's rise does not distort the swept
            // angle.
            r0 = Vector.Add(r0, Vector.Scale(axis, -Vector.Dot(r0, axis)));
            r1 = Vector.Add(r1, Vector.Scale(axis, -Vector.Dot(r1, axis)));
            // Atan2 gives the signed sweep in (-pi, pi]. Anything not above 1E-09 gets a full turn
            // added: r0 (1,0,0) to r1 (0,-1,0) about +Z gives -pi/2, then 3pi/2, and zero sweep
            // becomes 2pi.
            double sweep = Math.Atan2(Vector.Dot(axis, Vector.Cross(r0, r1)), Vector.Dot(r0, r1));
            if (sweep <= 1E-09) sweep += 2.0 * Math.PI;
            double rise = Vector.Dot(chord, axis);
            // The helix is unrolled into a right triangle: arc length R*sweep on one side and the
            // rise on the other.
            return Math.Sqrt(Math.Pow(Vector.Length(r0) * sweep, 2.0) + rise * rise);
        }

        /// <summary>
        /// G-code interpreter: runs the lines in program order (subprograms, loops, jumps) with the modal state of the
        /// control, and turns each motion into an ncMove in machine coordinates (work offsets, scale and rotation applied)
        /// </summary> 
        class Interpreter
        {
            /// <summary>
            /// Index a (0, 1, 2 for X, Y, Z) selects the same axis in all of these arrays and in
            /// the factor arrays.
            /// </summary>
            static readonly Cmd[] Axes = { Cmd.AxisX, Cmd.AxisY, Cmd.AxisZ };
            static readonly Cmd[] Rots = { Cmd.Rot1, Cmd.Rot2, Cmd.Rot3 };
            static readonly Cmd[] Centers = { Cmd.ArcCenterX, Cmd.ArcCenterY, Cmd.ArcCenterZ };
            static readonly Cmd[] Vecs = { Cmd.ArcVecX, Cmd.ArcVecY, Cmd.ArcVecZ };
            static readonly Cmd[] Scales = { Cmd.ScaleX, Cmd.ScaleY, Cmd.ScaleZ };
            //Commands whose text is a number (or an expression after NextIsExpression)
            static readonly HashSet<Cmd> Valued = new HashSet<Cmd>(Axes.Concat(Rots).Concat(Centers).Concat(Vecs).Concat(Scales))
            {
                Cmd.BlockNumber, Cmd.ArcRadius, Cmd.SetFeedRate, Cmd.SetSpindleSpeed, Cmd.ToolCallByNumber, Cmd.WorkOffsetFromTable,
                Cmd.ScaleUniform, Cmd.RotateAngle, Cmd.SubRepetitions, Cmd.Goto, Cmd.MacroMoveType, Cmd.SetBevelAngleA,
                Cmd.SetBevelAngleB, Cmd.DrillCycleRepetitions, Cmd.DrillCycleRetractionValue
            };
            /// <summary>
            /// When the cap is reached, the moves made so far are returned.
            /// </summary>
            const int MaxSteps = 2000000;//Lines run at most (endless loops)
            const double Deg = Math.PI / 180.0;

            //What a line says, read in line order
            class Words
            {
                /// <summary>
                /// Values are already multiplied by any NextIsScaled factor; a value that evaluates
                /// to NaN is left out, as if the word were missing.
                /// </summary>
                public Dictionary<Cmd, double> Values = new Dictionary<Cmd, double>();
                public HashSet<Cmd> Commands = new HashSet<Cmd>();
                /// <summary>
                /// One entry per assignment, in line order: the key is the variable text and the
                /// value the evaluated expression. Entries whose name or expression never came stay
                /// null and are skipped.
                /// </summary>
                public List<KeyValuePair<string, double?>> Assign = new List<KeyValuePair<string, double?>>();
                public string Name;//Program name or P value
                public ncMove.MoveType? Type;//Move type of an APT GOTO
                /// <summary>
                /// Stays true on lines without a condition, so a WHILE with none loops until a jump
                /// or MaxSteps.
                /// </summary>
                public bool Condition = true;
                public bool Has(Cmd c) => Values.ContainsKey(c) || Commands.Contains(c);
            }

            class Call
            {
                /// <summary>
                /// Return is the line after the call and Start the header line, with the body at
                /// Start + 1. Repeat counts the passes left, and Macro means a locals level was
                /// pushed that must be popped on return.
                /// </summary>
                public int Return, Start, Repeat;
                public bool Macro;
            }

            readonly MoveList raw;
            readonly ncMachineDef def;
            /// <summary>
            /// Conversion factors by axis index. rotFactor is all 1 for direction vectors; for
            /// angles its third entry is 1.
            /// </summary>
            readonly double[] axisFactor, centerFactor, rotFactor;
            readonly List<ncMove> moves = new List<ncMove>();

            //Modal state
            ncMove.MoveType motion = ncMove.MoveType.Rapid;
            ncMove.WorkingPlane plane;
            ncMove.ArcType ijkType;
            ncMove.MaterialSide side = ncMove.MaterialSide.None;
            /// <summary>
            /// cycle makes axis words drill instead of move; cycleToR retracts to the R level
            /// rather than the initial level.
            /// </summary>
            bool ijkAuto, relXYZ, relABC, cycle, cycleToR, tangential;
            /// <summary>
            /// dwell gathers time until the next Emit adds it to that move. tilt, azimuth and
            /// rotAngle are in radians. cycleInit is the program level on the cycle's axis when the
            /// cycle began.
            /// </summary>
            double feed, speed, dwell, tilt, azimuth, cycleInit, cycleR, cycleZ;
            /// <summary>
            /// line and block are stamped on every move Emit makes during this line.
            /// </summary>
            int tool, line, block;
            /// <summary>
            /// ijkLast feeds IJKPersistent mode. apt holds a pending APT circle (centre in program
            /// units, then axis) until the next non-rapid move takes it.
            /// </summary>
            double[] ijkLast = new double[3], apt;

            //Tool position in machine coordinates, the same in program coordinates, and the frame between them
            ncCoord pos, angles, home;
            /// <summary>
            /// rot holds the rotation words in program terms: degrees for angles, raw values for
            /// direction vectors.
            /// </summary>
            double[] prog = new double[3], rot = new double[3];
            ncOffset table;
            /// <summary>
            /// The frame from program to machine: scale about scaleCenter, then rotation by
            /// rotAngle about rotCenter in rotPlane, then table + local + shift + reference
            /// offsets.
            /// </summary>
            double[] local = new double[3], shift = new double[3], scale = { 1, 1, 1 }, scaleCenter = new double[3], rotCenter = new double[2];
            double rotAngle;
            ncMove.WorkingPlane rotPlane;
            /// <summary>
            /// Head angles at the end of the last move, which Bevel starts the next move from.
            /// </summary>
            AxisAngles head = new AxisAngles();

            //Macro variables, subprogram calls, and where programs, loops and blocks are
            readonly Dictionary<int, double> globals = new Dictionary<int, double>();
            /// <summary>
            /// The top of the stack is the current call's #1-#33. The constructor pushes a base
            /// level, so Peek always works.
            /// </summary>
            readonly Stack<Dictionary<int, double>> locals = new Stack<Dictionary<int, double>>();
            readonly Stack<Call> calls = new Stack<Call>();
            /// <summary>
            /// Variables set since the last Emit; each move takes the list and a new one starts.
            /// </summary>
            List<ncVar> vars = new List<ncVar>();
            /// <summary>
            /// Program name to header line; when a name appears twice, the first header wins.
            /// </summary>
            readonly Dictionary<string, int> subs = new Dictionary<string, int>();
            /// <summary>
            /// subEnds maps a header line to its M99 line, loopEnds a WHILE line to its END, and
            /// loopStarts an END line back to its WHILE.
            /// </summary>
            readonly Dictionary<int, int> subEnds = new Dictionary<int, int>(), loopEnds = new Dictionary<int, int>(), loopStarts = new Dictionary<int, int>();
            /// <summary>
            /// Block number to every line carrying it, in program order.
            /// </summary>
            readonly Dictionary<int, List<int>> blocks = new Dictionary<int, List<int>>();

            internal Interpreter(MoveList raw, ncMachineDef def)
            {
                this.raw = raw;
                this.def = def;
                axisFactor = new[] { def.ConversionFactorX, def.ConversionFactorY, def.ConversionFactorZ };
                centerFactor = new[] { def.ConversionFactorI, def.ConversionFactorJ, def.ConversionFactorK };
                // For direction vectors the rotation words are vector components and are not
                // converted.
                rotFactor = def.CoordDef == ncMove.KinDefinition.DirVector ? new[] { 1.0, 1.0, 1.0 } : new[] { def.ConversionFactorA, def.ConversionFactorB, 1.0 };
                plane = def.DefaultWorkPlane;
                ijkType = def.IJKType;
                ijkAuto = def.IJKModeAutoDetect;
                relXYZ = def.XYZRelative;
                relABC = def.ABCRelative;
                feed = def.DefaultFeedRate;
                // Uses the first active table, or an empty offset when none is active.
                table = def.OffsetTables.FirstOrDefault(o => o.Active) ?? new ncOffset();
                home = def.HomePosXYZ.Clone();
                pos = def.HomePosXYZ.Clone();
                angles = def.HomePosABC.Clone();
                locals.Push(new Dictionary<int, double>());
                // Computes prog and rot for the home position under the starting frame, so
                // #5001-#5003 read correctly before any move.
                Reframe();

                //Programs (O.. up to M99; an O at the top, after comments only, numbers the main one), WHILE..END pairs, block numbers
                Stack<int> loops = new Stack<int>();
                int open = -1;
                bool top = true;
                for (int i = 0; i < raw.Links.Count; i++)
                {
                    List<Cmd> links = raw.Links[i];
                    int k = links.IndexOf(Cmd.SubName);
                    if (links.Contains(Cmd.SubStart))
                    {
                        if (k >= 0 && !subs.ContainsKey(raw.Texts[i][k])) subs[raw.Texts[i][k]] = i;
                        // A header met while top is still true opens nothing, so the main program
                        // gets no subEnds entry and runs straight through; its name is still
                        // registered in subs.
                        open = top ? -1 : i;
                    }
                    top = top && links.All(l => l == Cmd.None);
                    // Only the latest header waits for an end: a header met before the previous
                    // one's SubEnd replaces it.
                    if (links.Contains(Cmd.SubEnd) && open >= 0)
                    {
                        subEnds[open] = i;
                        open = -1;
                    }
                    if (links.Contains(Cmd.ControlWhile)) loops.Push(i);
                    // END pairs with the most recent open WHILE, so inner loops close first; an
                    // END with no open WHILE is left unpaired.
                    if (links.Contains(Cmd.ControlEndWhile) && loops.Count > 0)
                    {
                        loopStarts[i] = loops.Peek();
                        loopEnds[loops.Pop()] = i;
                    }
                    k = links.IndexOf(Cmd.BlockNumber);
                    if (k >= 0 && int.TryParse(raw.Texts[i][k], out int n))
                    {
                        if (!blocks.ContainsKey(n)) blocks[n] = new List<int>();
                        blocks[n].Add(i);
                    }
                }
            }

            internal List<ncMove> Run()
            {
                int count = raw.Links.Count, next = 0, reported = -1;
                for (int steps = 0; next < count && steps < MaxSteps; steps++)
                {
                    // Percent of lines passed: next 50 of 200 gives 25. Reporting also every 10000
                    // steps lets a handler stop a loop that never moves next forward; on a stop
                    // the moves so far are returned.
                    int progress = 100 * next / count;
                    if (progress > reported || steps % 10000 == 0)
                    {
                        reported = Math.Max(progress, reported);
                        if (raw.Report(reported)) break;
                    }
                    next = Execute(next);
                }
                return moves;
            }

            //Runs a line; returns the line to run next
            int Execute(int i)
            {
                List<string> texts = raw.Texts[i];
                List<Cmd> links = raw.Links[i];
                Words w = new Words();
                bool expression = false;
                // expression and scaleNext apply only to the next valued word and are reset after
                // it: a scale of 0.001 turns X1000 into 1.
                double scaleNext = 1;
                line = i;
                block = 0;
                for (int k = 0; k < links.Count; k++)
                {
                    Cmd cmd = links[k];
                    string t = texts[k];
                    switch (cmd)
                    {
                        case Cmd.None: break;
                        case Cmd.NextIsExpression: expression = true; break;
                        case Cmd.NextIsScaled: scaleNext = Number(t); break;
                        // Choosing any motion ends a drill cycle.
                        case Cmd.Rapid: motion = ncMove.MoveType.Rapid; cycle = false; break;
                        case Cmd.Linear: motion = ncMove.MoveType.Linear; cycle = false; break;
                        case Cmd.CircularCW: motion = ncMove.MoveType.CircularCW; cycle = false; break;
                        case Cmd.CircularCCW: motion = ncMove.MoveType.CircularCCW; cycle = false; break;
                        // Marks the line as a move in the current motion, so Move runs even
                        // without axis words.
                        case Cmd.RapidOrLinear: w.Type = motion; break;
                        case Cmd.SetWorkingPlaneXY: plane = ncMove.WorkingPlane.XY; break;
                        case Cmd.SetWorkingPlaneXZ: plane = ncMove.WorkingPlane.XZ; break;
                        case Cmd.SetWorkingPlaneYZ: plane = ncMove.WorkingPlane.YZ; break;
                        case Cmd.SetXYZAbsolute: relXYZ = false; break;
                        case Cmd.SetXYZRelative: relXYZ = true; break;
                        case Cmd.SetRotAbsolute: relABC = false; break;
                        case Cmd.SetRotRelative: relABC = true; break;
                        case Cmd.SetIJKAbsolute: ijkType = ncMove.ArcType.Absolute; ijkAuto = false; break;
                        case Cmd.SetIJKRelative: ijkType = ncMove.ArcType.Relative; ijkAuto = false; break;
                        case Cmd.MatSideNone: side = ncMove.MaterialSide.None; break;
                        case Cmd.MatSideLeft: side = ncMove.MaterialSide.Left; break;
                        case Cmd.MatSideRight: side = ncMove.MaterialSide.Right; break;
                        case Cmd.StartTangentTracking: tangential = true; break;
                        case Cmd.EndTangentTracking: tangential = false; break;
                        case Cmd.DrillCycle:
                            // The initial level is taken only when a cycle starts; repeating the
                            // drill code while active keeps the first level. In XY it is the Z
                            // value.
                            if (!cycle) cycleInit = prog[PlaneAxes(plane)[2]];
                            cycle = true;
                            break;
                        case Cmd.DrillCycleReset: cycle = false; break;
                        case Cmd.DrillCycleRetractionIni: cycleToR = false; break;
                        case Cmd.DrillCycleRetractionR: cycleToR = true; break;
                        // A NaN result is unequal to 0, so a condition that cannot be evaluated
                        // counts as true.
                        case Cmd.ControlCondition: w.Condition = Evaluate(t) != 0; break;
                        // Skips the rest of the line; w.Condition stays false, which a WHILE on
                        // this line also sees.
                        case Cmd.ControlEndAtLineEnd: if (!w.Condition) k = links.Count; break;
                        // SetVar opens an entry that the name and expression words then fill; a
                        // name or expression before any SetVar is dropped.
                        case Cmd.SetVar: w.Assign.Add(new KeyValuePair<string, double?>(null, null)); break;
                        case Cmd.SetVarName: if (w.Assign.Any()) w.Assign[w.Assign.Count - 1] = new KeyValuePair<string, double?>(t, null); break;
                        case Cmd.SetVarExpression: if (w.Assign.Any()) w.Assign[w.Assign.Count - 1] = new KeyValuePair<string, double?>(w.Assign.Last().Key, Evaluate(t)); break;
                        case Cmd.SubName: w.Name = t; break;
                        default:
                            if (!Valued.Contains(cmd))
                            {
                                // Any command not listed in Valued and not handled above becomes a
                                // flag.
                                w.Commands.Add(cmd);
                                break;
                            }
                            // Number first tries a plain number and falls back to an expression.
                            double x = expression ? Evaluate(t) : Number(t);
                            if (!double.IsNaN(x)) w.Values[cmd] = x * scaleNext;
                            expression = false;
                            scaleNext = 1;
                            break;
                    }
                }

                //Modal values
                if (w.Values.TryGetValue(Cmd.BlockNumber, out double v)) block = (int)v;
                if (w.Values.TryGetValue(Cmd.SetFeedRate, out v)) feed = v * def.ConversionFactorF;
                if (w.Values.TryGetValue(Cmd.SetSpindleSpeed, out v)) speed = v * def.ConversionFactorS;
                if (w.Values.TryGetValue(Cmd.ToolCallByNumber, out v)) tool = (int)v;
                if (w.Values.TryGetValue(Cmd.SetBevelAngleA, out v)) tilt = v * def.ConversionFactorAngle * Deg;
                if (w.Values.TryGetValue(Cmd.SetBevelAngleB, out v)) azimuth = v * def.ConversionFactorAngle * Deg;
                // 0 to 3 index Rapid, Linear, CW, CCW; the cast truncates, so 2.7 gives CW.
                if (w.Values.TryGetValue(Cmd.MacroMoveType, out v) && v >= 0 && v <= 3)
                {
                    motion = new[] { ncMove.MoveType.Rapid, ncMove.MoveType.Linear, ncMove.MoveType.CircularCW, ncMove.MoveType.CircularCCW }[(int)v];
                    cycle = false;
                }
                // The centre words are scaled by axisFactor and the vector words are not; a
                // missing word counts as 0.
                if (w.Has(Cmd.CircularAPT)) apt = Enumerable.Range(0, 6).Select(a => a < 3 ? Value(w, Centers[a], 0) * axisFactor[a] : Value(w, Vecs[a - 3], 0)).ToArray();
                if (w.Has(Cmd.SetHome)) home = pos.Clone();
                // An index outside the table list keeps the current table.
                if (w.Values.TryGetValue(Cmd.WorkOffsetFromTable, out v) && v >= 0 && v < def.OffsetTables.Count) table = def.OffsetTables[(int)v];
                if (w.Has(Cmd.ResetReference)) shift = new double[3];
                if (w.Has(Cmd.ResetScale)) scale = new double[] { 1, 1, 1 };
                if (w.Has(Cmd.ResetRotate)) rotAngle = 0;
                // Reframe keeps the tool's machine position and recomputes prog under the new
                // frame.
                if (w.Has(Cmd.WorkOffsetFromTable) || w.Has(Cmd.ResetReference) || w.Has(Cmd.ResetScale) || w.Has(Cmd.ResetRotate)) Reframe();

                //Axis words: commands that use them, a drill cycle, or a move
                bool[] named = Axes.Select(a => w.Values.ContainsKey(a)).ToArray();
                bool anyAxis = named.Any(b => b);
                // Only the first matching branch of this chain runs for a line, so for example a
                // dwell line with X makes no move.
                if (w.Has(Cmd.Dwell))
                {
                    // A P value is taken in thousandths (P500 adds 0.5); otherwise X is added as
                    // given, or 0.
                    dwell += w.Name != null ? Number(w.Name) / 1000.0 : Value(w, Cmd.AxisX, 0);
                }
                else if (w.Has(Cmd.SetReference))
                {
                    // Makes the current position read as the given value: prog X 10 with X0 adds
                    // 10 to shift, and Reframe then gives prog X 0 (with no scale or rotation).
                    for (int a = 0; a < 3; a++) if (named[a]) shift[a] += prog[a] - w.Values[Axes[a]] * axisFactor[a];
                    Reframe();
                }
                else if (w.Has(Cmd.WorkOffset))
                {
                    // Local offsets are set, not added; axes not named keep their offsets.
                    for (int a = 0; a < 3; a++) if (named[a]) local[a] = w.Values[Axes[a]] * axisFactor[a];
                    Reframe();
                }
                else if (w.Has(Cmd.Scale))
                {
                    double uniform = Value(w, Cmd.ScaleUniform, 1);
                    for (int a = 0; a < 3; a++)
                    {
                        // The centre comes from the named axes, otherwise the current program
                        // position. The factors replace the old ones rather than multiply them,
                        // and ScaleX..Z override the uniform factor.
                        scaleCenter[a] = named[a] ? w.Values[Axes[a]] * axisFactor[a] : prog[a];
                        scale[a] = Value(w, Scales[a], uniform);
                    }
                    Reframe();
                }
                else if (w.Has(Cmd.Rotate))
                {
                    int[] uv = PlaneAxes(plane);
                    for (int a = 0; a < 2; a++) rotCenter[a] = named[uv[a]] ? w.Values[Axes[uv[a]]] * axisFactor[uv[a]] : prog[uv[a]];
                    // rotPlane is kept, so a later plane change does not change an active
                    // rotation.
                    rotPlane = plane;
                    rotAngle = Value(w, Cmd.RotateAngle, 0) * def.ConversionFactorAngle * Deg;
                    Reframe();
                }
                else if (w.Has(Cmd.MachPos))
                {
                    double[] target = Coords(pos);
                    // Named axes are machine coordinates (only axisFactor applies) and the rest
                    // stay; Reframe then brings prog along.
                    for (int a = 0; a < 3; a++) if (named[a]) target[a] = w.Values[Axes[a]] * axisFactor[a];
                    Emit(ncMove.MoveType.Rapid, new ncCoord(target[0], target[1], target[2]));
                    Reframe();
                }
                else if (w.Has(Cmd.Home) || w.Has(Cmd.HomeByPoint))
                {
                    // The intermediate point is a program target, then the named axes (all of them
                    // if none are named) go to home. With G28 Z0 the tool first goes to program
                    // Z0, then Z goes home.
                    if (w.Has(Cmd.HomeByPoint) && anyAxis) MoveTo(ncMove.MoveType.Rapid, Target(w));
                    double[] target = Coords(pos), reference = Coords(home);
                    for (int a = 0; a < 3; a++) if (named[a] || !anyAxis) target[a] = reference[a];
                    Emit(ncMove.MoveType.Rapid, new ncCoord(target[0], target[1], target[2]));
                    Reframe();
                }
                else if (cycle && anyAxis)
                {
                    // Only XYZ words drill; rotation words alone during a cycle go to Move.
                    Drill(w);
                }
                else if (anyAxis || Rots.Any(w.Values.ContainsKey) || w.Type != null ||
                    (motion == ncMove.MoveType.CircularCW || motion == ncMove.MoveType.CircularCCW) && Centers.Any(w.Values.ContainsKey))
                {
                    // Arc centre words alone in G2/G3 mode also make a move: the target stays at
                    // the start, a full circle.
                    Move(w);
                }

                //Variables: a macro call (G65) gives its arguments to a new level of local variables
                int start = -1;
                // A call needs a known program name and fewer than 100 active calls; otherwise the
                // line goes on as if there were no call.
                bool call = w.Has(Cmd.SubCall) && w.Name != null && subs.TryGetValue(w.Name, out start) && calls.Count < 100;
                bool macro = call && w.Assign.Any();
                // Arguments of a macro call go into the callee's new #1-#33 level. Assignments
                // happen after this line's move, so the move saw the old values.
                if (macro) locals.Push(new Dictionary<int, double>());
                foreach (KeyValuePair<string, double?> assign in w.Assign)
                {
                    if (assign.Key != null && assign.Value.HasValue) SetVariable(assign.Key, assign.Value.Value);
                }

                //Program flow
                if (w.Has(Cmd.SubStart) && subEnds.TryGetValue(i, out int end)) return end + 1;//A subprogram runs only when called
                if (w.Has(Cmd.SubEnd) && calls.Any())
                {
                    Call c = calls.Peek();
                    // M99 with passes left goes back to the line after the header. With no active
                    // call it falls through to the next line.
                    if (--c.Repeat > 0) return c.Start + 1;
                    calls.Pop();
                    if (c.Macro) locals.Pop();
                    return c.Return;
                }
                if (call)
                {
                    // Macros run once; others use L, default 1. M98 P100 L3 runs the body three
                    // times, and L0 calls nothing and pops the macro level again.
                    int repeat = macro ? 1 : (int)Value(w, Cmd.SubRepetitions, 1);
                    if (repeat > 0)
                    {
                        calls.Push(new Call { Return = i + 1, Start = start, Repeat = repeat, Macro = macro });
                        return start + 1;
                    }
                    if (macro) locals.Pop();
                }
                if (w.Values.TryGetValue(Cmd.Goto, out v) && blocks.TryGetValue((int)v, out List<int> found))
                {
                    // The search starts at the current program's header, or at 0 at top level, so
                    // GOTO 10 inside a subprogram finds its own N10 before the main program's;
                    // otherwise it takes the first N10 anywhere.
                    int first = calls.Any() ? calls.Peek().Start : 0;
                    return found.Any(n => n >= first) ? found.First(n => n >= first) : found[0];
                }
                if (w.Has(Cmd.ControlWhile) && !w.Condition && loopEnds.TryGetValue(i, out end)) return end + 1;
                // Back to the WHILE line, which evaluates its condition again.
                if (w.Has(Cmd.ControlEndWhile) && loopStarts.TryGetValue(i, out start)) return start;
                return i + 1;
            }

            //A line's move: G0/G1 (or an APT GOTO), an arc from IJK or R, an APT circle
            void Move(Words w)
            {
                ncMove.MoveType type = w.Type ?? motion;
                double[] target = Target(w);
                // A pending APT circle is used by the next non-rapid move and then cleared; a
                // rapid leaves it pending.
                if (apt != null && type != ncMove.MoveType.Rapid)
                {
                    ncCoord center = ToMachine(apt.Take(3).ToArray());
                    ncCoord axis = new ncCoord(apt[3], apt[4], apt[5]);
                    apt = null;
                    Emit(ncMove.MoveType.CircularAPT, ToMachine(target), center, axis);
                }
                else if (type == ncMove.MoveType.CircularCW || type == ncMove.MoveType.CircularCCW)
                {
                    Emit(type, ToMachine(target), ToMachine(ArcCenter(w, prog, target, type)), PlaneNormal(plane));
                }
                else
                {
                    Emit(type, ToMachine(target));
                }
                // prog always follows the program target, whatever kind of move was made.
                prog = target;
            }

            //Arc centre in program coordinates: from R (negative: more than half a turn), or from IJK as the IJK mode says
            double[] ArcCenter(Words w, double[] start, double[] end, ncMove.MoveType type)
            {
                int[] uv = PlaneAxes(plane);
                int u = uv[0], v = uv[1];
                double du = end[u] - start[u], dv = end[v] - start[v], chord = Math.Sqrt(du * du + dv * dv);
                double[] center = (double[])start.Clone();
                // R is used only when no IJK word is given.
                if (w.Values.TryGetValue(Cmd.ArcRadius, out double r) && !Centers.Any(w.Values.ContainsKey))
                {
                    r *= def.ConversionFactorR;
                    // h is the distance from the midpoint to the centre divided by the chord, so
                    // h*(-dv, du) is that offset. From (0,0) to (10,0) with R 7.07 CCW: h = 5/10 =
                    // 0.5, so the centre is (5,5), the short arc. If R is below half the chord,
                    // the centre sits on the midpoint.
                    double h = chord > 0 ? Math.Sqrt(Math.Max(0, r * r - chord * chord / 4.0)) / chord : 0;
                    // Positive R with CCW puts the centre to the left of travel; CW or a negative
                    // R flips it.
                    if ((type == ncMove.MoveType.CircularCCW) != (r > 0)) h = -h;
                    center[u] = (start[u] + end[u]) / 2.0 - h * dv;
                    center[v] = (start[v] + end[v]) / 2.0 + h * du;
                    return center;
                }
                double[] ijk = new double[3];
                for (int a = 0; a < 3; a++)
                {
                    // A missing word is 0, except in IJKPersistent mode, where it keeps the
                    // previous arc's value.
                    ijk[a] = w.Values.TryGetValue(Centers[a], out double x) ? x * centerFactor[a] : ijkType == ncMove.ArcType.IJKPersistent ? ijkLast[a] : 0;
                }
                ijkLast = ijk;
                double[] relative = (double[])start.Clone(), absolute = (double[])start.Clone();
                foreach (int a in new[] { u, v })
                {
                    // Only the two plane axes change; the normal axis keeps the start value.
                    relative[a] = (ijkType == ncMove.ArcType.RelativetoEnd ? end[a] : start[a]) + ijk[a];
                    absolute[a] = ijk[a];
                }
                // Takes the centre whose distances to start and end differ less, and ties go to
                // relative. From (10,0) to (0,10) with I-10 J0, relative (0,0) gives 10 and 10,
                // absolute (-10,0) gives 20 and 14.1, so relative wins.
                if (ijkAuto) center = Mismatch(absolute, start, end, uv) < Mismatch(relative, start, end, uv) ? absolute : relative;
                else center = ijkType == ncMove.ArcType.Absolute ? absolute : relative;
                if (def.CircularMoveCorrection && chord > 0)
                {
                    //Onto the chord's perpendicular bisector, so that the arc starts and ends on its circle
                    double nu = -dv / chord, nv = du / chord;
                    // along is the centre's offset from the midpoint measured on the unit normal
                    // (-dv, du)/chord, dropping any part along the chord.
                    double along = (center[u] - (start[u] + end[u]) / 2.0) * nu + (center[v] - (start[v] + end[v]) / 2.0) * nv;
                    center[u] = (start[u] + end[u]) / 2.0 + along * nu;
                    center[v] = (start[v] + end[v]) / 2.0 + along * nv;
                }
                return center;
            }

            static double Mismatch(double[] c, double[] start, double[] end, int[] uv)
            {
                // Difference of the two in-plane radii; 0 means the centre is the same distance
                // from both ends.
                return Math.Abs(Math.Sqrt(Math.Pow(start[uv[0]] - c[uv[0]], 2) + Math.Pow(start[uv[1]] - c[uv[1]], 2)) -
                    Math.Sqrt(Math.Pow(end[uv[0]] - c[uv[0]], 2) + Math.Pow(end[uv[1]] - c[uv[1]], 2)));
            }

            //Canned drill cycle at the line's position (L times): rapid over the hole, rapid to R, feed to Z, back to the
            //initial level (G98) or to R (G99); in incremental mode R is from the initial level and Z from R
            void Drill(Words w)
            {
                int[] uvw = PlaneAxes(plane);
                int d = uvw[2];
                // Z and R are modal and keep earlier values unless given on this line.
                if (w.Values.TryGetValue(Axes[d], out double z)) cycleZ = z * axisFactor[d];
                if (w.Values.TryGetValue(Cmd.DrillCycleRetractionValue, out double r)) cycleR = r * axisFactor[d];
                // Incremental example: initial 50, R-45, Z-10 give an R level of 5 and a bottom of
                // -5.
                double rLevel = relXYZ ? cycleInit + cycleR : cycleR;
                double bottom = relXYZ ? rLevel + cycleZ : cycleZ;
                // L0 or below does nothing, not even the positioning move.
                int repeat = (int)Value(w, Cmd.DrillCycleRepetitions, 1);
                for (int n = 0; n < repeat; n++)
                {
                    double[] p = (double[])prog.Clone();
                    for (int a = 0; a < 2; a++)
                    {
                        // Incremental X adds to the current position on each pass, so L3 X10
                        // drills three holes 10 apart; absolute X drills the same hole each time.
                        if (w.Values.TryGetValue(Axes[uvw[a]], out double x)) p[uvw[a]] = (relXYZ ? prog[uvw[a]] : 0) + x * axisFactor[uvw[a]];
                    }
                    MoveTo(ncMove.MoveType.Rapid, p);
                    p[d] = rLevel;
                    MoveTo(ncMove.MoveType.Rapid, p);
                    p[d] = bottom;
                    MoveTo(ncMove.MoveType.Linear, p);
                    p[d] = cycleToR ? rLevel : cycleInit;
                    MoveTo(ncMove.MoveType.Rapid, p);
                }
            }

            void MoveTo(ncMove.MoveType type, double[] target)
            {
                // Exact repeats of the current position make no move, such as the rapid over the
                // hole when the tool is already there.
                if (target.SequenceEqual(prog)) return;
                Emit(type, ToMachine(target));
                // Copied, because Drill keeps changing p after this call; sharing it would make
                // prog follow p and skip the next steps.
                prog = (double[])target.Clone();
            }

            //Adds the move from the tool position to target (machine coordinates), with the modal state
            void Emit(ncMove.MoveType type, ncCoord target, ncCoord center = null, ncCoord axis = null)
            {
                ncMove move = new ncMove(def);
                move.Line = line;
                move.Block = block;
                move.Type = type;
                move.KinDef = def.CoordDef;
                move.P0 = pos.Clone();
                move.A0 = angles.Clone();
                move.P = target;
                // Angles are degrees with the table and reference shifts on the first two, then
                // radians; the third gets no shift.
                move.A = def.CoordDef == ncMove.KinDefinition.DirVector ? new ncCoord(rot[0], rot[1], rot[2]) :
                    new ncCoord((rot[0] + table.ABC.X + def.ReferenceShift.ABC.X) * Deg, (rot[1] + table.ABC.Y + def.ReferenceShift.ABC.Y) * Deg, rot[2] * Deg);
                move.ToolNb = tool;
                move.WorkPlane = plane;
                move.MatSide = side;
                move.F = type == ncMove.MoveType.Rapid ? def.DefaultRapidSpeed : feed;
                move.S = speed;
                move.C = center ?? new ncCoord();
                move.MoveGuid = Guid.NewGuid().ToString();
                // The move takes the variables set since the previous move.
                move.Vars = vars;
                vars = new List<ncVar>();
                if (center != null)
                {
                    move.a = axis;
                    if (type == ncMove.MoveType.CircularAPT) move.WorkPlane = ncMove.WorkingPlane.CUSTOM;
                    Vector radius = new Vector(center, move.P0);
                    Vector normal = Vector.Normalize(new Vector(axis));
                    // The radius is measured perpendicular to the axis, from the centre to the
                    // start.
                    move.R = Vector.Length(Vector.Add(radius, Vector.Scale(normal, -Vector.Dot(radius, normal))));
                }
                move.Length = PathLength(move);
                // 60*Length/F: length 100 at F 1000 gives 6, plus the dwell gathered so far, which
                // is then cleared.
                move.MoveTime = (move.F > 0 ? 60.0 * move.Length / move.F : 0) + dwell;
                dwell = 0;
                if (type != ncMove.MoveType.Rapid)
                {
                    move.Dcut0 = def.DepthCut;
                    move.Dcut = def.DepthCut;
                }
                if (def.Mode == ncMove.KinMode.Bevel) Bevel(move);
                moves.Add(move);
                // pos and angles change only after the move is built, since P0 and A0 read them.
                pos = target.Clone();
                angles = move.A.Clone();
            }

            //Bevel head: tilt (A) and azimuth (B) from the start to the end of the move; with tangent tracking the
            //azimuth is the direction of travel turned a quarter to the left
            void Bevel(ncMove move)
            {
                AxisAngles start = head.Clone();
                AxisAngles end = new AxisAngles { Tilt = tilt, Azimuth = azimuth, Kind = AxisAngles.AngleMode.Absolute };
                if (tangential)
                {
                    end.Kind = AxisAngles.AngleMode.Tangential;
                    // The end azimuth starts as the start's and is replaced only when the end
                    // tangent has a horizontal part, so a vertical move keeps the previous
                    // azimuth. Travel along +X gives Atan2(0,1) + pi/2 = pi/2.
                    end.Azimuth = start.Azimuth;
                    Vector t0 = Tangent(move, false), t1 = Tangent(move, true);
                    if (Math.Abs(t0.X) + Math.Abs(t0.Y) > 1E-09) start.Azimuth = Math.Atan2(t0.Y, t0.X) + Math.PI / 2.0;
                    if (Math.Abs(t1.X) + Math.Abs(t1.Y) > 1E-09) end.Azimuth = Math.Atan2(t1.Y, t1.X) + Math.PI / 2.0;
                }
                move.KinOffset = start;
                move.AxisFormat = end;
                // The end becomes the next move's start.
                head = end;
            }

            //Program target of a line's axis words (absolute or incremental), and its rotations
            double[] Target(Words w)
            {
                double[] target = (double[])prog.Clone();
                for (int a = 0; a < 3; a++)
                {
                    if (w.Values.TryGetValue(Axes[a], out double x)) target[a] = (relXYZ ? prog[a] : 0) + x * axisFactor[a];
                    // Rotation words update rot directly; Emit reads them from there.
                    if (w.Values.TryGetValue(Rots[a], out x)) rot[a] = (relABC ? rot[a] : 0) + x * rotFactor[a];
                }
                return target;
            }

            //Program coordinates to machine coordinates: scale, rotation, then the offsets
            ncCoord ToMachine(double[] p)
            {
                double[] m = new double[3];
                for (int a = 0; a < 3; a++) m[a] = scaleCenter[a] + scale[a] * (p[a] - scaleCenter[a]);
                int[] uv = PlaneAxes(rotPlane);
                double du = m[uv[0]] - rotCenter[0], dv = m[uv[1]] - rotCenter[1];
                // Counterclockwise by rotAngle: 90 degrees about (0,0) takes (1,0) to (0,1).
                m[uv[0]] = rotCenter[0] + Math.Cos(rotAngle) * du - Math.Sin(rotAngle) * dv;
                m[uv[1]] = rotCenter[1] + Math.Sin(rotAngle) * du + Math.Cos(rotAngle) * dv;
                return new ncCoord(m[0] + Offset(0), m[1] + Offset(1), m[2] + Offset(2));
            }

            //After a change of frame the tool stays where it is: its program position is worked out again
            void Reframe()
            {
                double[] m = Coords(pos);
                for (int a = 0; a < 3; a++) m[a] -= Offset(a);
                int[] uv = PlaneAxes(rotPlane);
                double du = m[uv[0]] - rotCenter[0], dv = m[uv[1]] - rotCenter[1];
                // The inverse of ToMachine in reverse order: remove the offsets, rotate by minus
                // the angle, then unscale. An axis scaled by 0 is left unscaled.
                m[uv[0]] = rotCenter[0] + Math.Cos(rotAngle) * du + Math.Sin(rotAngle) * dv;
                m[uv[1]] = rotCenter[1] - Math.Sin(rotAngle) * du + Math.Cos(rotAngle) * dv;
                for (int a = 0; a < 3; a++) prog[a] = scale[a] != 0 ? scaleCenter[a] + (m[a] - scaleCenter[a]) / scale[a] : m[a];
                if (def.CoordDef == ncMove.KinDefinition.DirVector) rot = Coords(angles);
                else rot = new[] { angles.X / Deg - table.ABC.X - def.ReferenceShift.ABC.X, angles.Y / Deg - table.ABC.Y - def.ReferenceShift.ABC.Y, angles.Z / Deg };
            }

            double Offset(int a)
            {
                return Coords(table.XYZ)[a] + local[a] + shift[a] + Coords(def.ReferenceShift.XYZ)[a];
            }

            double Value(Words w, Cmd cmd, double otherwise)
            {
                return w.Values.TryGetValue(cmd, out double x) ? x : otherwise;
            }

            double Number(string t)
            {
                return double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out double x) ? x : Evaluate(t);
            }

            double Evaluate(string t)
            {
                return Expression.Evaluate(t, Variable);
            }

            //#1-#33 local, #5001-#5003 position in program coordinates, #5021-#5023 in machine coordinates, others common
            double Variable(int n)
            {
                // An unset variable is NaN, which Expression treats as 0 in arithmetic but as
                // empty in EQ and NE. Only the current call's locals are visible.
                if (n >= 1 && n <= 33) return locals.Peek().TryGetValue(n, out double x) ? x : double.NaN;
                if (n >= 5001 && n <= 5003) return prog[n - 5001];
                if (n >= 5021 && n <= 5023) return Coords(pos)[n - 5021];
                return globals.TryGetValue(n, out double y) ? y : double.NaN;
            }

            void SetVariable(string name, double value)
            {
                // The name must be an integer after its leading #s, such as #12; zero or negative
                // numbers are ignored.
                if (!int.TryParse(name.TrimStart('#'), out int n) || n <= 0) return;
                if (n <= 33) locals.Peek()[n] = value;
                else globals[n] = value;
                vars.Add(new ncVar(name, value));
            }

            static double[] Coords(ncCoord c)
            {
                return new[] { c.X, c.Y, c.Z };
            }

            //Axes of a plane: the two in it (counterclockwise order about its normal), then the normal
            static int[] PlaneAxes(ncMove.WorkingPlane p)
            {
                // XZ gives {2,0,1}: Z then X, since Z cross X is +Y, the normal.
                return p == ncMove.WorkingPlane.XZ ? new[] { 2, 0, 1 } : p == ncMove.WorkingPlane.YZ ? new[] { 1, 2, 0 } : new[] { 0, 1, 2 };
            }

            static ncCoord PlaneNormal(ncMove.WorkingPlane p)
            {
                // The same normal as PlaneAxes' third entry; Move gives it as the axis of G2/G3
                // arcs.
                return p == ncMove.WorkingPlane.XZ ? new ncCoord(0, 1, 0) : p == ncMove.WorkingPlane.YZ ? new ncCoord(1, 0, 0) : new ncCoord(0, 0, 1);
            }
        }
    }
}
