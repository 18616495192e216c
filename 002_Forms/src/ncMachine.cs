/*
 * Builds a machine setup made of a name, a definition, a lexer entry list and a kinematic chain,
 * either empty or generated from wizard choices. The wizard constructor runs NEW_Wizard_Lexer
 * first. It adds offset tables and arc settings to Definition and fills Lexer.LexerEntries with
 * entries that tie text to command types. NEW_Wizard_Kin runs second and sets Definition's mode,
 * home point and default stock, then fills Kin's rotation axes, origins and visual elements. The
 * private string helpers at the bottom build entry text from string-table pieces and from a
 * WizardContext, which carries the shared head, separator and value strings along with the entry
 * list being filled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;

namespace BeldeNia
{
    /// <summary>
    /// Holds four public fields. Both constructors create Definition, Lexer and Kin before anything
    /// else runs, so the wizard methods can write into them directly. Only the WizardParams
    /// constructor fills them with content.
    /// </summary>
    public class ncMachine
    {
        #region Wizard

        /// <summary>
        /// Selects the dialect the generated lexer accepts. CL_DATA_FILE takes a separate, short
        /// branch. GCODE_EXTENDED and GCODE_BMACROS add scaling, rotation, drill-cycle and
        /// subprogram entries. GCODE_BMACROS alone adds macro, variable, control-flow and copy
        /// entries and sets ForceLineEntry. TCP changes how rotary words are linked and makes the
        /// plasma, laser and waterjet five-axis types use Bevel mode. GCODE_LIGHT gets only the
        /// base entries.
        /// </summary>
        public enum WizardIsoType
        {
            GCODE_LIGHT,
            GCODE_EXTENDED,
            GCODE_BMACROS,
            CL_DATA_FILE,
            TCP
        }
        /// <summary>
        /// Lists the machine layouts. In the non-TCP lexer entries and in NEW_Wizard_Kin, Rot1
        /// pairs with Kin.Rot[0] and Rot2 with Kin.Rot[1]. For most types these are the first and
        /// second rotary letters in the name. The AC and BC table-table and table-head types are
        /// the exception: they link C to Rot1 and the other letter to Rot2. The two lathe types get
        /// no Y or J entries.
        /// </summary>
        public enum WizardMachType
        {
            XYZ,
            LATHE_XZ_RADIUS,
            LATHE_XZ_DIAMETER,
            XYZA_TABLE,
            XYZB_TABLE,
            XYZC_TABLE,
            XYZA_HEAD,
            XYZB_HEAD,
            XYZC_HEAD,
            XYZAB_TABLE_TABLE,
            XYZBA_TABLE_TABLE,
            XYZAC_TABLE_TABLE,
            XYZBC_TABLE_TABLE,
            XYZAB_TABLE_HEAD,
            XYZBA_TABLE_HEAD,
            XYZAC_TABLE_HEAD,
            XYZBC_TABLE_HEAD,
            XYZAB_HEAD_HEAD,
            XYZBA_HEAD_HEAD,
            XYZAC_HEAD_HEAD,
            XYZBC_HEAD_HEAD,
            PLASMA_XYZ,
            PLASMA_XYZAB,
            PLASMA_XYZBA,
            PLASMA_XYZAC,
            PLASMA_XYZBC,
            LASER_XYZ,
            LASER_XYZAB,
            LASER_XYZBA,
            LASER_XYZAC,
            LASER_XYZBC,
            LASER_TUBE_4A,
            LASER_TUBE_5A,
            PLASMA_TUBE_4A,
            PLASMA_TUBE_5A,
            WATERJET_XYZAC,
            WATERJET_XYZBC
        }
        /// <summary>
        /// Carries every wizard choice into the constructor. NEW_Wizard_Lexer reads and rewrites
        /// ReMap, and NEW_Wizard_Kin reads the rest. The field initializers are the values used
        /// when the caller sets nothing.
        /// </summary>
        public class WizardParams
        {
            /// <summary>
            /// Copied into ncMachine.Name by the wizard constructor. The initializer takes it from
            /// the string table.
            /// </summary>
            public string Name = Program._StringTable.NewMachine();
            public WizardMachType MachType = WizardMachType.XYZ;
            public WizardIsoType IsoType = WizardIsoType.GCODE_EXTENDED;
            /// <summary>
            /// AUTO leaves Definition's IJK settings exactly as the fresh definition has them.
            /// ABSOLUTE and RELATIVE turn off auto-detection and fix the arc type.
            /// </summary>
            public WizzardArcDef ArcDef = WizzardArcDef.AUTO;
            /// <summary>
            /// When true, NEW_Wizard_Kin clones WorkDim into Definition.DefaultStock, sizes the
            /// sample elements from that stock and adds them to Kin.Elements. When false, the home
            /// point stays at the origin and no sample elements are added.
            /// </summary>
            public bool IncludeKinSample = false;
            /// <summary>
            /// Used only when IncludeKinSample is true. The sample geometry is scaled from this
            /// stock's extents; for example, a block spanning -200 to 200 in X gives an X scale of
            /// 400/300, about 1.333.
            /// </summary>
            public ncStock WorkDim = new ncStock(ncStock.StockType.Block, -200, -200, 0, 200, 200, 150);
            /// <summary>
            /// These three flags pick which linear axes move the table instead of the head.
            /// NEW_Wizard_Kin copies them into Kin and uses them to choose the base element types.
            /// </summary>
            public bool TableX = false;
            public bool TableY = false;
            public bool TableZ = false;
            /// <summary>
            /// Each flag negates the matching rotation axis vector that NEW_Wizard_Kin assigns for
            /// the chosen machine type.
            /// </summary>
            public bool InvRot1 = false;
            public bool InvRot2 = false;
            /// <summary>
            /// Holds the words the lexer uses per slot. By their links, slots 0 to 2 are X, Y and
            /// Z, 3 to 5 are arc centers, 6 to 8 are the rotary words, 9 is feed, 10 is spindle
            /// speed, 11 is arc radius and 12 is the tool word. NEW_Wizard_Lexer replaces a null
            /// array and also resizes and fills a given one, so the caller's object changes.
            /// </summary>
            public string[] ReMap = null;
            /// <summary>
            /// When true, four combined entries for a linear, clockwise, counter-clockwise and
            /// rapid line are added before the single-word entries.
            /// </summary>
            public bool FastPattern = false;
        }
        /// <summary>
        /// The three arc-center modes the wizard offers. How NEW_Wizard_Lexer maps them onto
        /// Definition is explained at the ArcDef field.
        /// </summary>
        public enum WizzardArcDef
        {
            AUTO,
            ABSOLUTE,
            RELATIVE
        }
        /// <summary>
        /// Builds the lexer entry list M and stores it in Lexer.LexerEntries. Along the way it adds
        /// offset tables and coordinate settings to Definition. Each entry gets a color, two
        /// strings and a flag. Its Links list then ties matched text to one or more command types.
        /// The CL data branch builds six entries and stops. Every other dialect runs through a long
        /// fixed sequence whose contents depend on ReMap, the machine type, FastPattern and the
        /// dialect.
        /// </summary>
        private void NEW_Wizard_Lexer(WizardParams wparams)
        {
            // The main offset table is added and made active before any entry is built. The
            // work-offset loop near the end appends six more tables after it.
            Definition.OffsetTables.Add(new(Program._StringTable.Main()));
            Definition.OffsetTables[0].Active = true;

            // Starting from default leaves every string and the entry list null. The next lines
            // fill Head, Separator, Value and Entries before any helper reads W. C# string
            // concatenation would treat a null field as empty rather than throw.
            WizardContext W = default;
            List<BeldeNia.ncLexerEntry> M = new();
            // W.Entries refers to the same list as M. This lets AddVarToMacroLine append links to
            // M.Last() through W while the copy entry is still being filled.
            W.Entries = M;
            // C is reused for the whole method. Each group sets it once, and every entry added
            // before the next assignment shares that color. This is why a rotary entry added after
            // X, Y or Z takes that axis's red, green or blue.
            Color C = Color.Black;

            W.Head = Program._StringTable.vlinehead();
            W.Separator = Program._StringTable.vsep();
            // expX is used only in the CL data branch. subXY serves repetitions, uniform scale and
            // feed. varT is used for tool calls and varS for subprogram names. W.Value is the
            // value pattern shared by most single-word entries.
            string expX = Program._StringTable.vnum();
            W.Value = Program._StringTable.vvalue();
            string subXY = Program._StringTable.vint();
            string varT = Program._StringTable.vtoolvalue();
            string varS = Program._StringTable.vname();

            // Only an explicit choice touches Definition. AUTO skips both branches and keeps
            // whatever the new definition holds.
            if (wparams.ArcDef == WizzardArcDef.ABSOLUTE)
            {
                Definition.IJKModeAutoDetect = false;
                Definition.IJKType = BeldeNia.ncMove.ArcType.Absolute;
            }
            else if (wparams.ArcDef == WizzardArcDef.RELATIVE)
            {
                Definition.IJKModeAutoDetect = false;
                Definition.IJKType = BeldeNia.ncMove.ArcType.Relative;
            }

            // The CL data branch switches Definition to direction-vector coordinates and builds
            // entries from string-table text alone. ReMap is not read here, only the main offset
            // table exists, and ForceLineEntry is not set.
            if (wparams.IsoType == WizardIsoType.CL_DATA_FILE)
            {
                Definition.CoordDef = ncMove.KinDefinition.DirVector;

                C = Color.FromArgb(240, 60, 60);
                // The first CL entry links a tool call by number. Its fourth constructor argument
                // is false, like all entries in this branch.
                M.Add(new(C, Program._StringTable.vpprintline(), Program._StringTable.vremarkblock(), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vtoolno(), ncLexerLink.CmdType.ToolCallByNumber, true, 0)
                };

                C = Color.FromArgb(100, 50, 100);
                // In the circle entry, the trailing integers 0 to 5 number the six value links in
                // order: center X, Y, Z, then vector X, Y, Z. The leading vOn link, flagged false,
                // carries the circular command itself.
                M.Add(new(C, Program._StringTable.vcirclename(), Program._StringTable.vcircleline(), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(), ncLexerLink.CmdType.CircularAPT, false, 0),
                    new (expX, ncLexerLink.CmdType.ArcCenterX, true, 0),
                    new (expX, ncLexerLink.CmdType.ArcCenterY, true, 1),
                    new (expX, ncLexerLink.CmdType.ArcCenterZ, true, 2),
                    new (expX, ncLexerLink.CmdType.ArcVecX, true, 3),
                    new (expX, ncLexerLink.CmdType.ArcVecY, true, 4),
                    new (expX, ncLexerLink.CmdType.ArcVecZ, true, 5)
                };

                // The line entry links six values, 0 to 5, to the three axes and the three
                // rotations. The RapidOrLinear link comes first and the Linear link last.
                M.Add(new(C, Program._StringTable.vlinename(), Program._StringTable.vlineaptl(), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(), ncLexerLink.CmdType.RapidOrLinear, false, 0),
                    new (expX, ncLexerLink.CmdType.AxisX, true, 0),
                    new (expX, ncLexerLink.CmdType.AxisY, true, 1),
                    new (expX, ncLexerLink.CmdType.AxisZ, true, 2),
                    new (expX, ncLexerLink.CmdType.Rot1, true, 3),
                    new (expX, ncLexerLink.CmdType.Rot2, true, 4),
                    new (expX, ncLexerLink.CmdType.Rot3, true, 5),
                    new (Program._StringTable.vOn(), ncLexerLink.CmdType.Linear, false, 0)
                };

                // The same string-table text serves as both strings of the rapid entry, which
                // links only the Rapid command.
                M.Add(new(C, Program._StringTable.vrapidline(), Program._StringTable.vrapidline(), false));
                M.Last().Links = new()
                {
                new (Program._StringTable.vOn(), ncLexerLink.CmdType.Rapid, false, 0)
                };

                C = Color.FromArgb(255, 105, 0);
                // Feed and spindle entries share the orange color and each link a single value
                // through expX.
                M.Add(new(C, Program._StringTable.vfeedname(), Program._StringTable.vfeedline(), false));
                M.Last().Links = new()
                {
                    new (expX, ncLexerLink.CmdType.SetFeedRate, true,   0)
                };
                M.Add(new(C, Program._StringTable.vspindlename(), Program._StringTable.vspindlespeedline(), false));
                M.Last().Links = new()
                {
                    new (expX, ncLexerLink.CmdType.SetSpindleSpeed,  true,   0)
                };

                // KeepIfFound is set after all six CL entries exist, so every entry built in this
                // branch gets it. None of the G-code entries receive it in this method.
                foreach (var MI in M)
                {
                    MI.KeepIfFound = true;
                }

                // Replaces the lexer's entry list with M. The CL path ends here.
                Lexer.LexerEntries = M;
            }
            else
            {
                // A null ReMap becomes a full default array of 13 words. The array is stored back
                // into wparams, so the caller's object now holds it.
                if (wparams.ReMap == null)
                {
                    wparams.ReMap = new string[] { Program._StringTable.vx(), Program._StringTable.vy(), Program._StringTable.vz(), Program._StringTable.vi(), Program._StringTable.vj(), Program._StringTable.vk(), Program._StringTable.vA(), Program._StringTable.vB(), Program._StringTable.vC(), Program._StringTable.vf(), Program._StringTable.vs(), Program._StringTable.vd(), Program._StringTable.vr() };
                }
                else
                {
                    // Array.Resize pads a short array with nulls and drops slots past index 12.
                    // The result goes back into wparams.ReMap. For example, a two-slot array
                    // holding a custom X word and null keeps slot 0, and the twelve other slots
                    // get their defaults below.
                    Array.Resize(ref wparams.ReMap, 13);
                    // Turning nulls into empty strings lets the thirteen checks below test one
                    // value. An explicit empty string is treated the same as a missing one.
                    for (int i = 0; i < 13; ++i) { wparams.ReMap[i] ??= string.Empty; }
                    // Each empty slot falls back to the word the null-ReMap path would have used
                    // for that slot. Slots that already hold a word are kept unchanged.
                    if (wparams.ReMap[0] == string.Empty) { wparams.ReMap[0] = Program._StringTable.vx(); }
                    if (wparams.ReMap[1] == string.Empty) { wparams.ReMap[1] = Program._StringTable.vy(); }
                    if (wparams.ReMap[2] == string.Empty) { wparams.ReMap[2] = Program._StringTable.vz(); }
                    if (wparams.ReMap[3] == string.Empty) { wparams.ReMap[3] = Program._StringTable.vi(); }
                    if (wparams.ReMap[4] == string.Empty) { wparams.ReMap[4] = Program._StringTable.vj(); }
                    if (wparams.ReMap[5] == string.Empty) { wparams.ReMap[5] = Program._StringTable.vk(); }
                    if (wparams.ReMap[6] == string.Empty) { wparams.ReMap[6] = Program._StringTable.vA(); }
                    if (wparams.ReMap[7] == string.Empty) { wparams.ReMap[7] = Program._StringTable.vB(); }
                    if (wparams.ReMap[8] == string.Empty) { wparams.ReMap[8] = Program._StringTable.vC(); }
                    if (wparams.ReMap[9] == string.Empty) { wparams.ReMap[9] = Program._StringTable.vf(); }
                    if (wparams.ReMap[10] == string.Empty) { wparams.ReMap[10] = Program._StringTable.vs(); }
                    if (wparams.ReMap[11] == string.Empty) { wparams.ReMap[11] = Program._StringTable.vd(); }
                    if (wparams.ReMap[12] == string.Empty) { wparams.ReMap[12] = Program._StringTable.vr(); }
                }
                string expPattern;
                // The fast entries come before the single-word entries in M. Each fast entry links
                // its motion command plus one link per word. Each word link is built as vGl + word
                // + vGlm from the current ReMap, so a remapped axis letter changes these links
                // too.
                if (wparams.FastPattern == true)
                {
                    C = Color.FromArgb(64, 0, 64);
                    // The linear pattern joins the X, Y and Z words between the string-table
                    // pieces vP, vp and vN. Remapped words flow straight into it.
                    expPattern = Program._StringTable.vP() + wparams.ReMap[0] +
                                                             Program._StringTable.vp() + wparams.ReMap[1] +
                                                             Program._StringTable.vp() + wparams.ReMap[2] +
                                                             Program._StringTable.vN();
                    M.Add(new(C, Program._StringTable.vuline(), expPattern, true));
                    M.Last().Links = new()
                    {
                    new (Program._StringTable.vOn(),                            ncLexerLink.CmdType.Linear, true, 0),
                    new (Program._StringTable.vGl() + wparams.ReMap[0] + Program._StringTable.vGlm(), ncLexerLink.CmdType.AxisX,   true, 0),
                    new (Program._StringTable.vGl() + wparams.ReMap[1] + Program._StringTable.vGlm(), ncLexerLink.CmdType.AxisY,   true, 0),
                    new (Program._StringTable.vGl() + wparams.ReMap[2] + Program._StringTable.vGlm(), ncLexerLink.CmdType.AxisZ,   true, 0),
                    };

                    // The clockwise pattern starts with vO and adds the three arc-center words and
                    // slot 11, which is linked to ArcRadius. Slots 6 to 10 are not part of it.
                    expPattern = Program._StringTable.vO() + wparams.ReMap[0] +
                                 Program._StringTable.vp() + wparams.ReMap[1] +
                                 Program._StringTable.vp() + wparams.ReMap[2] +
                                 Program._StringTable.vp() + wparams.ReMap[3] +
                                 Program._StringTable.vp() + wparams.ReMap[4] +
                                 Program._StringTable.vp() + wparams.ReMap[5] +
                                 Program._StringTable.vp() + wparams.ReMap[11] +
                                 Program._StringTable.vN();
                    M.Add(new(C, Program._StringTable.vcwline(), expPattern, true));
                    M.Last().Links = new()
                    {
                    new (Program._StringTable.vOn(),                            ncLexerLink.CmdType.CircularCW, true, 0),
                    new (Program._StringTable.vGl() + wparams.ReMap[0] + Program._StringTable.vGlm(), ncLexerLink.CmdType.AxisX,   true, 0),
                    new (Program._StringTable.vGl() + wparams.ReMap[1] + Program._StringTable.vGlm(), ncLexerLink.CmdType.AxisY,   true, 0),
                    new (Program._StringTable.vGl() + wparams.ReMap[2] + Program._StringTable.vGlm(), ncLexerLink.CmdType.AxisZ,   true, 0),
                    new (Program._StringTable.vGl() + wparams.ReMap[3] + Program._StringTable.vGlm(), ncLexerLink.CmdType.ArcCenterX, true, 0),
                    new (Program._StringTable.vGl() + wparams.ReMap[4] + Program._StringTable.vGlm(), ncLexerLink.CmdType.ArcCenterY, true, 0),
                    new (Program._StringTable.vGl() + wparams.ReMap[5] + Program._StringTable.vGlm(), ncLexerLink.CmdType.ArcCenterZ, true, 0),
                    new (Program._StringTable.vGl() + wparams.ReMap[11] + Program._StringTable.vGlm(), ncLexerLink.CmdType.ArcRadius, true, 0)
                    };

                    // The counter-clockwise pattern matches the clockwise one word for word. Only
                    // the leading piece differs: vo instead of vO.
                    expPattern = Program._StringTable.vo() + wparams.ReMap[0] +
                             Program._StringTable.vp() + wparams.ReMap[1] +
                             Program._StringTable.vp() + wparams.ReMap[2] +
                             Program._StringTable.vp() + wparams.ReMap[3] +
                             Program._StringTable.vp() + wparams.ReMap[4] +
                             Program._StringTable.vp() + wparams.ReMap[5] +
                             Program._StringTable.vp() + wparams.ReMap[11] +
                             Program._StringTable.vN();
                    M.Add(new(C, Program._StringTable.vccwline(), expPattern, true));
                    M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),                            ncLexerLink.CmdType.CircularCCW, true, 0),
                    new (Program._StringTable.vGl() + wparams.ReMap[0] + Program._StringTable.vGlm(), ncLexerLink.CmdType.AxisX,   true, 0),
                    new (Program._StringTable.vGl() + wparams.ReMap[1] + Program._StringTable.vGlm(), ncLexerLink.CmdType.AxisY,   true, 0),
                    new (Program._StringTable.vGl() + wparams.ReMap[2] + Program._StringTable.vGlm(), ncLexerLink.CmdType.AxisZ,   true, 0),
                    new (Program._StringTable.vGl() + wparams.ReMap[3] + Program._StringTable.vGlm(), ncLexerLink.CmdType.ArcCenterX, true, 0),
                    new (Program._StringTable.vGl() + wparams.ReMap[4] + Program._StringTable.vGlm(), ncLexerLink.CmdType.ArcCenterY, true, 0),
                    new (Program._StringTable.vGl() + wparams.ReMap[5] + Program._StringTable.vGlm(), ncLexerLink.CmdType.ArcCenterZ, true, 0),
                    new (Program._StringTable.vGl() + wparams.ReMap[11] + Program._StringTable.vGlm(), ncLexerLink.CmdType.ArcRadius, true, 0)
                };


                    // The rapid pattern starts with vq and covers only the three linear words.
                    expPattern = Program._StringTable.vq() + wparams.ReMap[0] +
                                 Program._StringTable.vp() + wparams.ReMap[1] +
                                 Program._StringTable.vp() + wparams.ReMap[2] +
                                 Program._StringTable.vN();
                    M.Add(new(C, Program._StringTable.vrline(), expPattern, true));
                    M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),                            ncLexerLink.CmdType.Rapid, true, 0),
                    new (Program._StringTable.vGl() + wparams.ReMap[0] + Program._StringTable.vGlm(), ncLexerLink.CmdType.AxisX,   true, 0),
                    new (Program._StringTable.vGl() + wparams.ReMap[1] + Program._StringTable.vGlm(), ncLexerLink.CmdType.AxisY,   true, 0),
                    new (Program._StringTable.vGl() + wparams.ReMap[2] + Program._StringTable.vGlm(), ncLexerLink.CmdType.AxisZ,   true, 0),
                };
                }

                // skip becomes true only inside the TCP switch, for every type except the
                // three-axis ones. When true, it suppresses the three rotary switches that follow
                // the X, Y and Z entries. The macro assignment entries further down check MachType
                // directly and ignore skip.
                bool skip = false;

                // Under TCP, rotary words are linked before X and take the magenta color. Their
                // links depend on whether the machine is a cutting head with bevel angles or some
                // other layout.
                if (wparams.IsoType == WizardIsoType.TCP)
                {
                    switch (wparams.MachType)
                    {
                        // The three-axis types leave skip false and add nothing here. They
                        // continue into the ordinary switches, none of which has a case for them,
                        // so they end up with no rotary entries at all.
                        case WizardMachType.XYZ:
                        case WizardMachType.PLASMA_XYZ:
                        case WizardMachType.LASER_XYZ: break;

                        // For the plasma, laser and waterjet five-axis types, the A and B words
                        // set bevel mode with an angle each, and tangent-tracking start and end
                        // entries are added. The C word gets no entry here, and skip keeps the
                        // later switches from adding one.
                        case WizardMachType.PLASMA_XYZAB:
                        case WizardMachType.PLASMA_XYZBA:
                        case WizardMachType.PLASMA_XYZAC:
                        case WizardMachType.PLASMA_XYZBC:
                        case WizardMachType.LASER_XYZAB:
                        case WizardMachType.LASER_XYZBA:
                        case WizardMachType.LASER_XYZAC:
                        case WizardMachType.LASER_XYZBC:
                        case WizardMachType.WATERJET_XYZAC:
                        case WizardMachType.WATERJET_XYZBC:
                            C = Color.FromArgb(255, 0, 255);
                            M.Add(new(C, wparams.ReMap[6], NEW_Wizard_Expression(wparams.ReMap[6], ref W), true));
                            M.Last().Links = new()
                            {
                                new (Program._StringTable.vOn(),   ncLexerLink.CmdType.SetBevel, true,  0),
                                new (W.Value,                          ncLexerLink.CmdType.SetBevelAngleA,  true,  0)
                            };
                            M.Add(new(C, wparams.ReMap[7], NEW_Wizard_Expression(wparams.ReMap[7], ref W), true));
                            M.Last().Links = new()
                            {
                                new (Program._StringTable.vOn(),   ncLexerLink.CmdType.SetBevel, true,   0),
                                new (W.Value,   ncLexerLink.CmdType.SetBevelAngleB, true,   0)
                            };

                            M.Add(new(C, Program._StringTable.vstl(), Program._StringTable.vsttl(), true));
                            M.Last().Links = new()
                            {
                                new (Program._StringTable.vOn(),         ncLexerLink.CmdType.StartTangentTracking,  true,   0)
                            };
                            M.Add(new(C, Program._StringTable.vendl(), Program._StringTable.vedtl(), true));
                            M.Last().Links = new()
                            {
                                new (Program._StringTable.vOn(),         ncLexerLink.CmdType.EndTangentTracking,  true,   0)
                            };

                            skip = true;
                            break;
                        // Every remaining type, including table, head, lathe and tube layouts,
                        // gets table-TCP coordinates. Here the A word links Rot1 and the C word
                        // links Rot2. The B word gets no entry in this case.
                        default:
                            Definition.CoordDef = ncMove.KinDefinition.TableTCP;

                            C = Color.FromArgb(255, 0, 255);
                            M.Add(new(C, wparams.ReMap[6], NEW_Wizard_Expression(wparams.ReMap[6], ref W), true));
                            M.Last().Links = new()
                            {
                                new (W.Value, ncLexerLink.CmdType.Rot1, true,   0)
                            };
                            M.Add(new(C, wparams.ReMap[8], NEW_Wizard_Expression(wparams.ReMap[8], ref W), true));
                            M.Last().Links = new()
                            {
                                new (W.Value,   ncLexerLink.CmdType.Rot2, true,   0)
                            };
                            skip = true;
                            break;
                    }
                }

                // The X entry is added for every dialect and machine type, lathes included. Its
                // red color carries over to the rotary entry that may follow it.
                C = Color.FromArgb(255, 0, 0);
                M.Add(new(C, wparams.ReMap[0], NEW_Wizard_Expression(wparams.ReMap[0], ref W), true));
                M.Last().Links = new()
                {
                    new (W.Value,   ncLexerLink.CmdType.AxisX, true,   0)
                };
                // When skip is false, the A word, ReMap slot 6, is added right after X. The first
                // case list links A to Rot1, and the second list links A to Rot2 for types where
                // another axis is paired with Kin.Rot[0].
                if (!skip)
                {
                    switch (wparams.MachType)
                    {
                        case WizardMachType.XYZA_TABLE:
                        case WizardMachType.XYZA_HEAD:
                        case WizardMachType.XYZAB_TABLE_TABLE:
                        case WizardMachType.XYZAB_TABLE_HEAD:
                        case WizardMachType.XYZAB_HEAD_HEAD:
                        case WizardMachType.XYZAC_HEAD_HEAD:
                        case WizardMachType.PLASMA_XYZAB:
                        case WizardMachType.PLASMA_XYZAC:
                        case WizardMachType.LASER_XYZAB:
                        case WizardMachType.LASER_XYZAC:
                        case WizardMachType.LASER_TUBE_4A:
                        case WizardMachType.LASER_TUBE_5A:
                        case WizardMachType.PLASMA_TUBE_4A:
                        case WizardMachType.PLASMA_TUBE_5A:
                        case WizardMachType.WATERJET_XYZAC:
                            M.Add(new(C, wparams.ReMap[6], NEW_Wizard_Expression(wparams.ReMap[6], ref W), true));
                            M.Last().Links = new()
                            {
                                new (W.Value,   ncLexerLink.CmdType.Rot1, true,   0)
                            };
                            break;
                        case WizardMachType.XYZBA_TABLE_TABLE:
                        case WizardMachType.XYZAC_TABLE_TABLE:
                        case WizardMachType.XYZBA_TABLE_HEAD:
                        case WizardMachType.XYZAC_TABLE_HEAD:
                        case WizardMachType.XYZBA_HEAD_HEAD:
                        case WizardMachType.PLASMA_XYZBA:
                        case WizardMachType.LASER_XYZBA:
                            M.Add(new(C, wparams.ReMap[6], NEW_Wizard_Expression(wparams.ReMap[6], ref W), true));
                            M.Last().Links = new()
                            {
                                new (W.Value,   ncLexerLink.CmdType.Rot2, true,   0)
                            };
                            break;
                    }
                }


                // Both lathe types get no Y entry. The matching J entry below uses the same
                // condition.
                if (wparams.MachType != WizardMachType.LATHE_XZ_DIAMETER && wparams.MachType != WizardMachType.LATHE_XZ_RADIUS)
                {
                    C = Color.FromArgb(0, 128, 0);
                    M.Add(new(C, wparams.ReMap[1], NEW_Wizard_Expression(wparams.ReMap[1], ref W), true));
                    M.Last().Links = new()
                    {
                        new (W.Value,   ncLexerLink.CmdType.AxisY, true,   0)
                    };
                }
                // The B word, slot 7, follows Y with green color. The first list links B to Rot1
                // and the second list links it to Rot2. On lathes it follows X directly, because
                // no Y entry was added.
                if (!skip)
                {
                    switch (wparams.MachType)
                    {
                        case WizardMachType.XYZB_TABLE:
                        case WizardMachType.XYZB_HEAD:
                        case WizardMachType.XYZBA_TABLE_TABLE:
                        case WizardMachType.XYZBA_TABLE_HEAD:
                        case WizardMachType.XYZBA_HEAD_HEAD:
                        case WizardMachType.XYZBC_HEAD_HEAD:
                        case WizardMachType.PLASMA_XYZBA:
                        case WizardMachType.PLASMA_XYZBC:
                        case WizardMachType.LASER_XYZBA:
                        case WizardMachType.LASER_XYZBC:
                        case WizardMachType.WATERJET_XYZBC:
                            M.Add(new(C, wparams.ReMap[7], NEW_Wizard_Expression(wparams.ReMap[7], ref W), true));
                            M.Last().Links = new()
                            {
                                new (W.Value,   ncLexerLink.CmdType.Rot1, true,   0)
                            };
                            break;
                        case WizardMachType.XYZAB_TABLE_TABLE:
                        case WizardMachType.XYZBC_TABLE_TABLE:
                        case WizardMachType.XYZAB_TABLE_HEAD:
                        case WizardMachType.XYZBC_TABLE_HEAD:
                        case WizardMachType.XYZAB_HEAD_HEAD:
                        case WizardMachType.PLASMA_XYZAB:
                        case WizardMachType.LASER_XYZAB:
                        case WizardMachType.LASER_TUBE_5A:
                        case WizardMachType.PLASMA_TUBE_5A:
                            M.Add(new(C, wparams.ReMap[7], NEW_Wizard_Expression(wparams.ReMap[7], ref W), true));
                            M.Last().Links = new()
                            {
                                new (W.Value,   ncLexerLink.CmdType.Rot2, true,   0)
                            };
                            break;
                    }
                }

                // The Z entry is blue. For LATHE_XZ_DIAMETER, a NextIsScaled link with the vdiam
                // text comes before AxisZ on this same entry. Both dialect branches build the same
                // links.
                C = Color.FromArgb(0, 0, 255);
                M.Add(new(C, wparams.ReMap[2], NEW_Wizard_Expression(wparams.ReMap[2], ref W), true));
                if (wparams.IsoType == WizardIsoType.GCODE_EXTENDED || wparams.IsoType == WizardIsoType.GCODE_BMACROS)
                {
                    if (wparams.MachType == WizardMachType.LATHE_XZ_DIAMETER)
                    {
                        M.Last().Links = new()
                        {
                            new (Program._StringTable.vdiam(),   ncLexerLink.CmdType.NextIsScaled, false,   0),
                            new (W.Value,   ncLexerLink.CmdType.AxisZ, true,   0)
                        };
                    }
                    else
                    {
                        M.Last().Links = new()
                        {
                            new (W.Value,   ncLexerLink.CmdType.AxisZ, true,   0)
                        };
                    }
                }
                else
                {
                    if (wparams.MachType == WizardMachType.LATHE_XZ_DIAMETER)
                    {
                        M.Last().Links = new()
                        {
                            new (Program._StringTable.vdiam(),   ncLexerLink.CmdType.NextIsScaled, false,   0),
                            new (W.Value,   ncLexerLink.CmdType.AxisZ, true,   0)
                        };
                    }
                    else
                    {
                        M.Last().Links = new()
                        {
                            new (W.Value,   ncLexerLink.CmdType.AxisZ, true,   0)
                        };
                    }
                }
                // The C word, slot 8, follows Z. The AC and BC table types link it to Rot1. The
                // head-head, plasma, laser and waterjet AC and BC types link it to Rot2.
                if (!skip)
                {
                    switch (wparams.MachType)
                    {
                        case WizardMachType.XYZC_TABLE:
                        case WizardMachType.XYZC_HEAD:
                        case WizardMachType.XYZAC_TABLE_TABLE:
                        case WizardMachType.XYZBC_TABLE_TABLE:
                        case WizardMachType.XYZAC_TABLE_HEAD:
                        case WizardMachType.XYZBC_TABLE_HEAD:
                            M.Add(new(C, wparams.ReMap[8], NEW_Wizard_Expression(wparams.ReMap[8], ref W), true));
                            M.Last().Links = new()
                            {
                                new (W.Value,   ncLexerLink.CmdType.Rot1, true,   0)
                            };
                            break;
                        case WizardMachType.XYZAC_HEAD_HEAD:
                        case WizardMachType.XYZBC_HEAD_HEAD:
                        case WizardMachType.PLASMA_XYZAC:
                        case WizardMachType.PLASMA_XYZBC:
                        case WizardMachType.LASER_XYZAC:
                        case WizardMachType.LASER_XYZBC:
                        case WizardMachType.WATERJET_XYZAC:
                        case WizardMachType.WATERJET_XYZBC:
                            M.Add(new(C, wparams.ReMap[8], NEW_Wizard_Expression(wparams.ReMap[8], ref W), true));
                            M.Last().Links = new()
                            {
                                new (W.Value,   ncLexerLink.CmdType.Rot2, true,   0)
                            };
                            break;
                    }
                }
                C = Color.FromArgb(255, 0, 0);
                M.Add(new(C, wparams.ReMap[3], NEW_Wizard_Expression(wparams.ReMap[3], ref W), true));
                if (wparams.IsoType == WizardIsoType.GCODE_EXTENDED || wparams.IsoType == WizardIsoType.GCODE_BMACROS)
                {
                    M.Last().Links = new()
                    {
                        new (W.Value,   ncLexerLink.CmdType.ArcCenterX, true,   0),
                        new (W.Value,   ncLexerLink.CmdType.ScaleX, true,   0)
                    };
                }
                else
                {
                    M.Last().Links = new()
                    {
                        new (W.Value,   ncLexerLink.CmdType.ArcCenterX, true,   0)
                    };
                }
                // J follows the same lathe rule as Y. In extended dialects it also links ScaleY.
                if (wparams.MachType != WizardMachType.LATHE_XZ_DIAMETER && wparams.MachType != WizardMachType.LATHE_XZ_RADIUS)
                {
                    C = Color.FromArgb(0, 128, 0);
                    M.Add(new(C, wparams.ReMap[4], NEW_Wizard_Expression(wparams.ReMap[4], ref W), true));
                    if (wparams.IsoType == WizardIsoType.GCODE_EXTENDED || wparams.IsoType == WizardIsoType.GCODE_BMACROS)
                    {
                        M.Last().Links = new()
                        {
                            new (W.Value,   ncLexerLink.CmdType.ArcCenterY, true,   0),
                            new (W.Value,   ncLexerLink.CmdType.ScaleY, true,   0)
                        };
                    }
                    else
                    {
                        M.Last().Links = new()
                        {
                            new (W.Value,   ncLexerLink.CmdType.ArcCenterY, true,   0)
                        };
                    }
                }
                // K is added on every machine type. In extended dialects it also links ScaleZ.
                C = Color.FromArgb(0, 0, 255);
                M.Add(new(C, wparams.ReMap[5], NEW_Wizard_Expression(wparams.ReMap[5], ref W), true));
                if (wparams.IsoType == WizardIsoType.GCODE_EXTENDED || wparams.IsoType == WizardIsoType.GCODE_BMACROS)
                {
                    M.Last().Links = new()
                    {
                        new (W.Value,   ncLexerLink.CmdType.ArcCenterZ, true,   0),
                        new (W.Value,   ncLexerLink.CmdType.ScaleZ, true,   0)
                    };
                }
                else
                {
                    M.Last().Links = new()
                    {
                        new (W.Value,   ncLexerLink.CmdType.ArcCenterZ, true,   0)
                    };
                }
                // From the radius entry on, entries pass false as their last constructor argument,
                // while the axis and arc-center entries above passed true. In extended dialects,
                // slot 11 also links RotateAngle and the drill retraction value.
                C = Color.FromArgb(255, 0, 255);
                M.Add(new(C, wparams.ReMap[11], NEW_Wizard_Expression(wparams.ReMap[11], ref W), false));
                if (wparams.IsoType == WizardIsoType.GCODE_EXTENDED || wparams.IsoType == WizardIsoType.GCODE_BMACROS)
                {
                    M.Last().Links = new()
                    {
                        new (W.Value,   ncLexerLink.CmdType.ArcRadius, true,   0),
                        new (W.Value,   ncLexerLink.CmdType.RotateAngle, true,   0),
                        new (W.Value,   ncLexerLink.CmdType.DrillCycleRetractionValue, true,   0)
                    };
                }
                else
                {
                    M.Last().Links = new()
                    {
                        new (W.Value,   ncLexerLink.CmdType.ArcRadius, true,   0)
                    };
                }
                // The repetitions entry exists only in the extended dialects. It links the same
                // integer text, subXY, to both subprogram and drill-cycle repetitions.
                if (wparams.IsoType == WizardIsoType.GCODE_EXTENDED || wparams.IsoType == WizardIsoType.GCODE_BMACROS)
                {
                    M.Add(new(C, Program._StringTable.vrep(), NEW_Wizard_Expression(Program._StringTable.vrep(), ref W), false));
                    M.Last().Links = new()
                    {
                        new (subXY,   ncLexerLink.CmdType.SubRepetitions, true,   0),
                        new (subXY,   ncLexerLink.CmdType.DrillCycleRepetitions, true,   0)
                    };
                }
                // The scale entry is added in every dialect and always links a subprogram name
                // through varS. Only the extended dialects add the ScaleUniform link.
                M.Add(new(C, Program._StringTable.vscale(), NEW_Wizard_Expression(Program._StringTable.vscale(), ref W), false));
                if (wparams.IsoType == WizardIsoType.GCODE_EXTENDED || wparams.IsoType == WizardIsoType.GCODE_BMACROS)
                {
                    M.Last().Links = new()
                    {
                        new (varS,   ncLexerLink.CmdType.SubName, true,   0),
                        new (subXY,   ncLexerLink.CmdType.ScaleUniform, true,   0)
                    };
                }
                else
                {
                    M.Last().Links = new()
                    {
                        new (varS,   ncLexerLink.CmdType.SubName, true,   0)
                    };
                }

                // Feed reads its value through subXY, while spindle speed uses the shared W.Value
                // text. Both share the olive color.
                C = Color.FromArgb(128, 128, 0);
                M.Add(new(C, wparams.ReMap[9], NEW_Wizard_Expression(wparams.ReMap[9], ref W), false));
                M.Last().Links = new()
                {
                    new (subXY,   ncLexerLink.CmdType.SetFeedRate, true,   0)
                };
                M.Add(new(C, wparams.ReMap[10], NEW_Wizard_Expression(wparams.ReMap[10], ref W), false));
                M.Last().Links = new()
                {
                    new (W.Value,   ncLexerLink.CmdType.SetSpindleSpeed, true,   0)
                };


                // Block number, comment and goto entries are gray and start with W.Head. The
                // comment and goto entries link CmdType.None through vOn.
                C = Color.FromArgb(140, 140, 140);
                M.Add(new(C, Program._StringTable.vNline(), (W.Head + Program._StringTable.vNblock() + W.Separator + Program._StringTable.vNblock2()), false));
                M.Last().Links = new()
                {
                    new (W.Head + Program._StringTable.vNDp(), ncLexerLink.CmdType.BlockNumber, true, 0),
                };
                M.Add(new(C, Program._StringTable.vcomline(), W.Head + Program._StringTable.vcomblock(), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(), ncLexerLink.CmdType.None, true, 0),
                };
                M.Add(new(C, Program._StringTable.vgotoline(), W.Head + Program._StringTable.vgotoblock(), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(), ncLexerLink.CmdType.None, true, 0),
                };

                // The tool entry depends on slot 11. If slot 11 holds the vr word, which is slot
                // 12's default, a fixed tool line is built from string-table pieces. Otherwise
                // slot 12's word gets an ordinary entry. With the default ReMap, slot 11 is vd, so
                // the second branch runs.
                C = Color.FromArgb(236, 155, 172);
                if (wparams.ReMap[11] == Program._StringTable.vr())
                {
                    M.Add(new(C, Program._StringTable.vtline(), W.Head + Program._StringTable.vtp() + W.Separator + Program._StringTable.vtblock2() + W.Separator + Program._StringTable.vtblock3() + W.Separator + Program._StringTable.vtblock4() + W.Separator + Program._StringTable.vtln(), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vTTv() + varT, ncLexerLink.CmdType.ToolCallByNumber, true, 0),
                    };
                }
                else
                {
                    M.Add(new(C, wparams.ReMap[12], NEW_Wizard_Expression(wparams.ReMap[12], ref W), false));
                    M.Last().Links = new()
                    {
                        new (varT, ncLexerLink.CmdType.ToolCallByNumber, true, 0),
                    };
                }

                // Each of the following single-command entries is built with the two-argument
                // NEW_Wizard_Expression. It uses vljumpl as the prefix and its own target text,
                // then links one or two commands through vOn. All of them share the orange color
                // set here.
                C = Color.FromArgb(255, 105, 0);
                M.Add(new(C, Program._StringTable.vlinjumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vlinjumpb(), ref W), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.Linear,   true,   0),
                };
                M.Add(new(C, Program._StringTable.vcwjumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vcwjumpb(), ref W), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.CircularCW,   true,   0),
                };
                M.Add(new(C, Program._StringTable.vccwjumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vccwjumpb(), ref W), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.CircularCCW,   true,   0),
                };
                M.Add(new(C, Program._StringTable.vrapidjumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vrapidjumpb(), ref W), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.Rapid,   true,   0),
                };
                M.Add(new(C, Program._StringTable.vdwelljumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vdwelljumpb(), ref W), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.Dwell,   true,   0),
                };
                // A single entry switches both linear and rotary coordinates to absolute. The
                // incremental entry after it does the same for relative.
                M.Add(new(C, Program._StringTable.vabsxyzjumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vabsxyzjumpb(), ref W), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.SetXYZAbsolute,   true,   0),
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.SetRotAbsolute,   true,   0),
                };
                M.Add(new(C, Program._StringTable.vincxyzjumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vincxyzjumpb(), ref W), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.SetXYZRelative,   true,   0),
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.SetRotRelative,   true,   0),
                };
                M.Add(new(C, Program._StringTable.vabsijkjumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vabsijkjumpb(), ref W), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.SetIJKAbsolute,   true,   0)
                };
                M.Add(new(C, Program._StringTable.vincijkjumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vincijkjumpb(), ref W), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.SetIJKRelative,   true,   0)
                };
                M.Add(new(C, Program._StringTable.vsetXYjumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vsetXYjumpb(), ref W), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.SetWorkingPlaneXY,   true,   0)
                };
                M.Add(new(C, Program._StringTable.vsetXZjumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vsetXZjumpb(), ref W), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.SetWorkingPlaneXZ,   true,   0)
                };
                M.Add(new(C, Program._StringTable.vsetYZjumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vsetYZjumpb(), ref W), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.SetWorkingPlaneYZ,   true,   0)
                };
                M.Add(new(C, Program._StringTable.vsetside0jumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vsetside0jumpb(), ref W), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.MatSideNone,   true,   0)
                };
                M.Add(new(C, Program._StringTable.vsetside1jumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vsetside1jumpb(), ref W), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.MatSideLeft,   true,   0)
                };
                M.Add(new(C, Program._StringTable.vsetside2jumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vsetside2jumpb(), ref W), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.MatSideRight,   true,   0)
                };
                M.Add(new(C, Program._StringTable.vsethomejumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vsethomejumpb(), ref W), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.SetHome,   true,   0)
                };
                M.Add(new(C, Program._StringTable.vhomejumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vhomejumpb(), ref W), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.Home,   true,   0)
                };
                M.Add(new(C, Program._StringTable.vhomebyptjumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vhomebyptjumpb(), ref W), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.HomeByPoint,   true,   0)
                };
                M.Add(new(C, Program._StringTable.vsetrjumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vsetrjumpb(), ref W), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.SetReference,   true,   0)
                };
                M.Add(new(C, Program._StringTable.vresetrjumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vresetrjumpb(), ref W), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.ResetReference,   true,   0)
                };
                M.Add(new(C, Program._StringTable.vworkoffjumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vworkoffjumpb(), ref W), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.WorkOffset,   true,   0)
                };
                M.Add(new(C, Program._StringTable.vmpmjumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vmpmjumpb(), ref W), false));
                M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),         ncLexerLink.CmdType.MachPos,   true,   0)
                };

                // The four drill-cycle entries exist only in the extended dialects. The reset
                // entry also links Rapid, so matching it yields two commands.
                if (wparams.IsoType == WizardIsoType.GCODE_EXTENDED || wparams.IsoType == WizardIsoType.GCODE_BMACROS)
                {
                    M.Add(new(C, Program._StringTable.vdcyjumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vdcyjumpb(), ref W), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),         ncLexerLink.CmdType.DrillCycle,   true,   0)
                    };
                    M.Add(new(C, Program._StringTable.vdcyretjumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vdcyretjumpb(), ref W), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),         ncLexerLink.CmdType.DrillCycleRetractionIni,   true,   0)
                    };
                    M.Add(new(C, Program._StringTable.vdcyretRjumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vdcyretRjumpb(), ref W), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),         ncLexerLink.CmdType.DrillCycleRetractionR,   true,   0)
                    };
                    M.Add(new(C, Program._StringTable.vdcyresetjumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vdcyresetjumpb(), ref W), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),         ncLexerLink.CmdType.DrillCycleReset,   true,   0),
                        new (Program._StringTable.vOn(),         ncLexerLink.CmdType.Rapid,   true,   0),
                    };
                }

                // Adds six offset tables and one entry for each. Each table's name ends in OffN +
                // 3, so 4 to 9, while the entry's link text is OffN itself, 1 to 6. For example,
                // OffN = 1 adds the table suffixed 4 and an entry linking WorkOffsetFromTable with
                // "1". That link is the sixth table-related step after the main table.
                for (int OffN = 1; OffN <= 6; ++OffN)
                {
                    Definition.OffsetTables.Add(new(Program._StringTable.voff() + (OffN + 3).ToString()));

                    var ca = Program._StringTable.voff() + (OffN + 3).ToString() + Program._StringTable.voff2();
                    // The entry pattern combines voffb, the number and vdisambig into the target
                    // of the two-argument expression helper, under the shared vljumpl prefix.
                    var cb = NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.voffb() + (OffN + 3).ToString() + Program._StringTable.vdisambig(), ref W);
                    M.Add(new(C, ca, cb, false));
                    M.Last().Links = new()
                    {
                        new (OffN.ToString(),         ncLexerLink.CmdType.WorkOffsetFromTable,   false,   0)
                    };
                }

                // The entries that set and reset scale and rotation are added only for the
                // extended dialects.
                if (wparams.IsoType == WizardIsoType.GCODE_EXTENDED || wparams.IsoType == WizardIsoType.GCODE_BMACROS)
                {
                    M.Add(new(C, Program._StringTable.vscalejumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vscalejumpb(), ref W), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),         ncLexerLink.CmdType.Scale,   true,   0)
                    };
                    M.Add(new(C, Program._StringTable.vresetscalejumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vresetscalejumpb(), ref W), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),         ncLexerLink.CmdType.ResetScale,   true,   0)
                    };
                    M.Add(new(C, Program._StringTable.vrotatejumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vrotatejumpb(), ref W), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),         ncLexerLink.CmdType.Rotate,   true,   0)
                    };
                    M.Add(new(C, Program._StringTable.vresetrotatejumpl(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vresetrotatejumpb(), ref W), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),         ncLexerLink.CmdType.ResetRotate,   true,   0)
                    };
                }

                // Only the macro dialect gets macro moves, variable lines, per-word assignments,
                // control flow and the copy entry. The non-macro entries above are kept.
                if (wparams.IsoType == WizardIsoType.GCODE_BMACROS)
                {
                    C = Color.FromArgb(255, 105, 0);
                    // The macro move entry links three commands. NextIsExpression sits between
                    // MacroMove and the move type taken from vmacrolinear.
                    M.Add(new(C, Program._StringTable.vmacroline(), W.Head + Program._StringTable.vmacroblock() + W.Separator + Program._StringTable.vmacroexp(), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),         ncLexerLink.CmdType.MacroMove,   true,   0),
                        new (Program._StringTable.vOn(),         ncLexerLink.CmdType.NextIsExpression, true, 0),
                        new (Program._StringTable.vmacrolinear(), ncLexerLink.CmdType.MacroMoveType, true, 0)
                    };

                    C = Color.FromArgb(90, 180, 180);
                    // The variable line links the command, a name built from W.Head + vvarname,
                    // and an expression built from W.Head + vvarexpression.
                    M.Add(new(C, Program._StringTable.vvarline(), W.Head + Program._StringTable.vvarblock() + W.Separator + Program._StringTable.vvarblock2() + W.Separator + Program._StringTable.vExpression(), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),          ncLexerLink.CmdType.SetVar,                     true,   0),
                        new (W.Head + Program._StringTable.vvarname(),        ncLexerLink.CmdType.SetVarName,                 true,   0),
                        new (W.Head + Program._StringTable.vvarexpression(),  ncLexerLink.CmdType.SetVarExpression,           true,   0)
                    };

                    // Each assignment entry joins a word with vdEqq in its second string. It links
                    // NextIsExpression followed by the target command, read through the variable
                    // pattern from NEW_Wizard_Variable. Colors repeat those of the matching plain
                    // word entries.
                    C = Color.FromArgb(255, 0, 0);  // same as AxisX
                    M.Add(new(C, wparams.ReMap[0] + Program._StringTable.vdEqq(), NEW_Wizard_Assignment(wparams.ReMap[0], ref W), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),                ncLexerLink.CmdType.NextIsExpression, true, 0),
                        new (NEW_Wizard_Variable(wparams.ReMap[0], ref W),        ncLexerLink.CmdType.AxisX,           true,   0)
                    };
                    // Only these six types get an A assignment linked to Rot1. This list is
                    // narrower than the A switch above: plasma, laser, tube and waterjet types get
                    // no A assignment at all.
                    if (wparams.MachType == WizardMachType.XYZA_HEAD || wparams.MachType == WizardMachType.XYZA_TABLE || wparams.MachType == WizardMachType.XYZAB_HEAD_HEAD || wparams.MachType == WizardMachType.XYZAB_TABLE_HEAD ||
                        wparams.MachType == WizardMachType.XYZAB_TABLE_TABLE || wparams.MachType == WizardMachType.XYZAC_HEAD_HEAD)
                    {
                        M.Add(new(C, wparams.ReMap[6] + Program._StringTable.vdEqq(), NEW_Wizard_Assignment(wparams.ReMap[6], ref W), false));
                        M.Last().Links = new()
                        {
                            new (Program._StringTable.vOn(),                ncLexerLink.CmdType.NextIsExpression, true, 0),
                            new (NEW_Wizard_Variable(wparams.ReMap[6], ref W),        ncLexerLink.CmdType.Rot1,           true,   0)
                        };
                    }
                    // These five types link the A assignment to Rot2, matching their non-macro A
                    // entries.
                    if (wparams.MachType == WizardMachType.XYZBA_HEAD_HEAD || wparams.MachType == WizardMachType.XYZBA_TABLE_HEAD || wparams.MachType == WizardMachType.XYZAC_TABLE_HEAD ||
                         wparams.MachType == WizardMachType.XYZBA_TABLE_TABLE || wparams.MachType == WizardMachType.XYZAC_TABLE_TABLE)
                    {
                        M.Add(new(C, wparams.ReMap[6] + Program._StringTable.vdEqq(), NEW_Wizard_Assignment(wparams.ReMap[6], ref W), false));
                        M.Last().Links = new()
                        {
                            new (Program._StringTable.vOn(),                ncLexerLink.CmdType.NextIsExpression, true, 0),
                            new (NEW_Wizard_Variable(wparams.ReMap[6], ref W),        ncLexerLink.CmdType.Rot2,           true,   0)
                        };
                    }

                    C = Color.FromArgb(0, 128, 0);  // same as AxisY
                    M.Add(new(C, wparams.ReMap[1] + Program._StringTable.vdEqq(), NEW_Wizard_Assignment(wparams.ReMap[1], ref W), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),                ncLexerLink.CmdType.NextIsExpression, true, 0),
                        new (NEW_Wizard_Variable(wparams.ReMap[1], ref W),        ncLexerLink.CmdType.AxisY,           true,   0)
                    };
                    // These six types get a B assignment linked to Rot1.
                    if (wparams.MachType == WizardMachType.XYZB_HEAD || wparams.MachType == WizardMachType.XYZB_TABLE || wparams.MachType == WizardMachType.XYZBA_HEAD_HEAD || wparams.MachType == WizardMachType.XYZBA_TABLE_HEAD ||
                        wparams.MachType == WizardMachType.XYZBA_TABLE_TABLE || wparams.MachType == WizardMachType.XYZBC_HEAD_HEAD)
                    {
                        M.Add(new(C, wparams.ReMap[7] + Program._StringTable.vdEqq(), NEW_Wizard_Assignment(wparams.ReMap[7], ref W), false));
                        M.Last().Links = new()
                        {
                            new (Program._StringTable.vOn(),                ncLexerLink.CmdType.NextIsExpression, true, 0),
                            new (NEW_Wizard_Variable(wparams.ReMap[7], ref W),        ncLexerLink.CmdType.Rot1,           true,   0)
                        };
                    }
                    // These five types get a B assignment linked to Rot2. The XYZAB table and head
                    // types land here, because their A is Rot1.
                    if (wparams.MachType == WizardMachType.XYZAB_HEAD_HEAD || wparams.MachType == WizardMachType.XYZAB_TABLE_HEAD || wparams.MachType == WizardMachType.XYZBC_TABLE_HEAD ||
                        wparams.MachType == WizardMachType.XYZAB_TABLE_TABLE || wparams.MachType == WizardMachType.XYZBC_TABLE_TABLE)
                    {
                        M.Add(new(C, wparams.ReMap[7] + Program._StringTable.vdEqq(), NEW_Wizard_Assignment(wparams.ReMap[7], ref W), false));
                        M.Last().Links = new()
                        {
                            new (Program._StringTable.vOn(),                ncLexerLink.CmdType.NextIsExpression, true, 0),
                            new (NEW_Wizard_Variable(wparams.ReMap[7], ref W),        ncLexerLink.CmdType.Rot2,           true,   0)
                        };
                    }

                    C = Color.FromArgb(0, 0, 255);  // same as AxisZ
                    M.Add(new(C, wparams.ReMap[2] + Program._StringTable.vdEqq(), NEW_Wizard_Assignment(wparams.ReMap[2], ref W), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),                ncLexerLink.CmdType.NextIsExpression, true, 0),
                        new (NEW_Wizard_Variable(wparams.ReMap[2], ref W),        ncLexerLink.CmdType.AxisZ,           true,   0),
                    };
                    // Eight types get a C assignment. The head-head AC and BC types link it to
                    // Rot2 and the table types link it to Rot1, matching the non-macro C switch
                    // for these types.
                    if (wparams.MachType == WizardMachType.XYZC_HEAD || wparams.MachType == WizardMachType.XYZC_TABLE || wparams.MachType == WizardMachType.XYZAC_HEAD_HEAD || wparams.MachType == WizardMachType.XYZBC_HEAD_HEAD ||
                        wparams.MachType == WizardMachType.XYZAC_TABLE_HEAD || wparams.MachType == WizardMachType.XYZBC_TABLE_HEAD || wparams.MachType == WizardMachType.XYZAC_TABLE_TABLE ||
                        wparams.MachType == WizardMachType.XYZBC_TABLE_TABLE)
                    {
                        M.Add(new(C, wparams.ReMap[8] + Program._StringTable.vdEqq(), NEW_Wizard_Assignment(wparams.ReMap[8], ref W), false));
                        M.Last().Links = new()
                        {
                            new (Program._StringTable.vOn(),                ncLexerLink.CmdType.NextIsExpression, true, 0),
                            new (NEW_Wizard_Variable(wparams.ReMap[8], ref W),        (wparams.MachType == WizardMachType.XYZAC_HEAD_HEAD || wparams.MachType == WizardMachType.XYZBC_HEAD_HEAD) ? ncLexerLink.CmdType.Rot2 : ncLexerLink.CmdType.Rot1,           true,   0)
                        };
                    }

                    // The I, J and K assignments each link both an arc center and a scale axis,
                    // mirroring the extended-dialect plain entries.
                    C = Color.FromArgb(255, 0, 0);  // same as ArcCenterX
                    M.Add(new(C, wparams.ReMap[3] + Program._StringTable.vdEqq(), NEW_Wizard_Assignment(wparams.ReMap[3], ref W), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),                                                ncLexerLink.CmdType.NextIsExpression, true, 0),
                        new (NEW_Wizard_Variable(wparams.ReMap[3], ref W),        ncLexerLink.CmdType.ArcCenterX,           true,   0),
                        new (NEW_Wizard_Variable(wparams.ReMap[3], ref W),       ncLexerLink.CmdType.ScaleX,           true,   0)
                    };

                    C = Color.FromArgb(0, 128, 0);  // same as ArcCenterY & ScaleY
                    M.Add(new(C, wparams.ReMap[4] + Program._StringTable.vdEqq(), NEW_Wizard_Assignment(wparams.ReMap[4], ref W), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),                                                ncLexerLink.CmdType.NextIsExpression, true, 0),
                        new (NEW_Wizard_Variable(wparams.ReMap[4], ref W),        ncLexerLink.CmdType.ArcCenterY,           true,   0),
                        new (NEW_Wizard_Variable(wparams.ReMap[4], ref W),         ncLexerLink.CmdType.ScaleY,           true,   0)
                    };

                    C = Color.FromArgb(0, 0, 255);  // same as ArcCenterZ & ScaleZ
                    M.Add(new(C, wparams.ReMap[5] + Program._StringTable.vdEqq(), NEW_Wizard_Assignment(wparams.ReMap[5], ref W), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),                                                ncLexerLink.CmdType.NextIsExpression, true, 0),
                        new (NEW_Wizard_Variable(wparams.ReMap[5], ref W),        ncLexerLink.CmdType.ArcCenterZ,           true,   0),
                        new (NEW_Wizard_Variable(wparams.ReMap[5], ref W),       ncLexerLink.CmdType.ScaleZ,           true,   0)
                    };
                    // The slot 11 assignment carries all three links that the plain slot 11 entry
                    // has in extended dialects.
                    C = Color.FromArgb(255, 0, 255);  // same as Radius & RotateAngle & DrillCycleRetractionValue
                    M.Add(new(C, wparams.ReMap[11] + Program._StringTable.vdEqq(), NEW_Wizard_Assignment(wparams.ReMap[11], ref W), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),                                                ncLexerLink.CmdType.NextIsExpression, true, 0),
                        new (NEW_Wizard_Variable(wparams.ReMap[11], ref W),        ncLexerLink.CmdType.ArcRadius,           true,   0),
                        new (NEW_Wizard_Variable(wparams.ReMap[11], ref W),        ncLexerLink.CmdType.RotateAngle,           true,   0),
                        new (NEW_Wizard_Variable(wparams.ReMap[11], ref W),        ncLexerLink.CmdType.DrillCycleRetractionValue,           true,   0)
                    };

                    // The scale and repetitions assignments use fixed string-table words instead
                    // of ReMap slots. Each links one target command.
                    M.Add(new(C, Program._StringTable.vscaleeq(), NEW_Wizard_Assignment(Program._StringTable.vscale(), ref W), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),                                                ncLexerLink.CmdType.NextIsExpression, true, 0),
                        new (NEW_Wizard_Variable(Program._StringTable.vscale(), ref W),        ncLexerLink.CmdType.ScaleUniform,           true,   0)
                    };
                    M.Add(new(C, Program._StringTable.vrepeq(), NEW_Wizard_Assignment(Program._StringTable.vrep(), ref W), false));
                    M.Last().Links = new()
                {
                    new (Program._StringTable.vOn(),                                                ncLexerLink.CmdType.NextIsExpression, true, 0),
                    new (NEW_Wizard_Variable(Program._StringTable.vrep(), ref W),        ncLexerLink.CmdType.SubRepetitions,           true,   0)
                };


                    // same as SetFeedRate
                    C = Color.FromArgb(128, 128, 0);
                    // The feed and spindle assignments come last in the macro-only block and reuse
                    // the olive color.
                    M.Add(new(C, wparams.ReMap[9] + Program._StringTable.vdEqq(), NEW_Wizard_Assignment(wparams.ReMap[9], ref W), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),                                                ncLexerLink.CmdType.NextIsExpression, true, 0),
                        new (NEW_Wizard_Variable(wparams.ReMap[9], ref W),        ncLexerLink.CmdType.SetFeedRate,           true,   0)
                    };
                    M.Add(new(C, wparams.ReMap[10] + Program._StringTable.vdEqq(), NEW_Wizard_Assignment(wparams.ReMap[10], ref W), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),                                                ncLexerLink.CmdType.NextIsExpression, true, 0),
                        new (NEW_Wizard_Variable(wparams.ReMap[10], ref W),        ncLexerLink.CmdType.SetSpindleSpeed,           true,   0)
                    };
                }

                // Subprogram call, exit and start entries exist only in the extended dialects. The
                // start entry also links a name through varS.
                if (wparams.IsoType == WizardIsoType.GCODE_EXTENDED || wparams.IsoType == WizardIsoType.GCODE_BMACROS)
                {
                    C = Color.FromArgb(100, 50, 100);
                    M.Add(new(C, Program._StringTable.vsubcallline(), W.Head + Program._StringTable.vsubcallblock() + W.Separator + Program._StringTable.vsubcallblock2(), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),                                                ncLexerLink.CmdType.SubCall, true, 0)
                    };
                    M.Add(new(C, Program._StringTable.vsubexitline(), W.Head + Program._StringTable.vsubexitblock() + W.Separator + Program._StringTable.vsubexitblock2(), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),                                                ncLexerLink.CmdType.SubEnd, true, 0)
                    };

                    C = Color.FromArgb(88, 155, 172);
                    M.Add(new(C, Program._StringTable.vsubsubline(), W.Head + Program._StringTable.vsubsubblock() + W.Separator + Program._StringTable.vsubsubblock2(), false));
                    M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),                                                ncLexerLink.CmdType.SubStart, true, 0),
                        new (varS,           ncLexerLink.CmdType.SubName,           true,   0)
                    };
                    // The macro dialect adds a subprogram end that links Goto as an expression, an
                    // if that closes at line end, and a while paired with its end entry.
                    if (wparams.IsoType == WizardIsoType.GCODE_BMACROS)
                    {
                        M.Add(new(C, Program._StringTable.vsubendline(), W.Head + Program._StringTable.vsubendblock() + W.Separator + Program._StringTable.vsubendblock2(), false));
                        M.Last().Links = new()
                        {
                            new (Program._StringTable.vOn(),                                                ncLexerLink.CmdType.NextIsExpression, true, 0),
                            new (Program._StringTable.vsubend(),           ncLexerLink.CmdType.Goto,           true,   0),
                        };
                        M.Add(new(C, Program._StringTable.vifendline(), W.Head + Program._StringTable.vifendblock() + W.Separator + Program._StringTable.vcondblock() + W.Separator + Program._StringTable.vifendblock3(), false));
                        M.Last().Links = new()
                        {
                            new (Program._StringTable.vOn(),                                                ncLexerLink.CmdType.ControlIf, true, 0),
                            new (Program._StringTable.vconstate(),           ncLexerLink.CmdType.ControlCondition, true, 0),
                            new (Program._StringTable.vOn(),                                                ncLexerLink.CmdType.ControlEndAtLineEnd,           true,   0),
                        };
                        M.Add(new(C, Program._StringTable.vwhilingendline(), W.Head + Program._StringTable.vwhilingendblock() + W.Separator + Program._StringTable.vcondblock() + W.Separator + Program._StringTable.vwhilingendblock2() + W.Separator + Program._StringTable.vwhileend(), false));
                        M.Last().Links = new()
                        {
                            new (Program._StringTable.vOn(),                                                ncLexerLink.CmdType.ControlWhile, true, 0),
                            new (Program._StringTable.vconstate(),           ncLexerLink.CmdType.ControlCondition,           true,   0),
                        };
                        M.Add(new(C, Program._StringTable.vwhilfinendline(), W.Head + Program._StringTable.vwhilfinendblock() + W.Separator + Program._StringTable.vwhileend(), false));
                        M.Last().Links = new()
                        {
                            new (Program._StringTable.vOn(),                                                ncLexerLink.CmdType.ControlEndWhile, true, 0),
                        };


                        // The copy entry is filled in three stages. One NextIsExpression link is
                        // added, then three links for each of 22 variables, then SubCall and
                        // SubName. That makes 69 links in all.
                        C = Color.FromArgb(50, 200, 90);

                        M.Add(new(C, Program._StringTable.vcopyline(), W.Head + Program._StringTable.vcopyblock() + W.Separator + Program._StringTable.vcopyblock2() + W.Separator + Program._StringTable.vExpression(), false));
                        // Unlike the other entries, this one appends to Links instead of replacing
                        // it. The later AddVarToMacroLine calls and the two trailing links depend
                        // on that.
                        M.Last().Links.Add(new(Program._StringTable.vOn(),    ncLexerLink.CmdType.NextIsExpression, true, 0));

                        // Each call appends SetVar, SetVarName and SetVarExpression links to
                        // M.Last(), which is still the copy entry because nothing is added to M
                        // between these calls.
                        AddVarToMacroLine(Program._StringTable.vA(), Program._StringTable.vcopyarg01(), ref W);
                        AddVarToMacroLine(Program._StringTable.vB(), Program._StringTable.vcopyarg02(), ref W);
                        AddVarToMacroLine(Program._StringTable.vC(), Program._StringTable.vcopyarg03(), ref W);
                        AddVarToMacroLine(Program._StringTable.vcopyvar1(), Program._StringTable.vcopyarg04(), ref W);
                        AddVarToMacroLine(Program._StringTable.vcopyvar2(), Program._StringTable.vcopyarg05(), ref W);
                        AddVarToMacroLine(Program._StringTable.vf(), Program._StringTable.vcopyarg06(), ref W);
                        AddVarToMacroLine(Program._StringTable.vcopyvar3(), Program._StringTable.vcopyarg07(), ref W);
                        AddVarToMacroLine(Program._StringTable.vi(), Program._StringTable.vcopyarg08(), ref W);
                        AddVarToMacroLine(Program._StringTable.vj(), Program._StringTable.vcopyarg09(), ref W);
                        AddVarToMacroLine(Program._StringTable.vk(), Program._StringTable.vcopyarg10(), ref W);
                        AddVarToMacroLine(Program._StringTable.vrep(), Program._StringTable.vcopyarg11(), ref W);
                        AddVarToMacroLine(Program._StringTable.vprofield(), Program._StringTable.vcopyarg12(), ref W);
                        AddVarToMacroLine(Program._StringTable.vcopyvar4(), Program._StringTable.vcopyarg13(), ref W);
                        AddVarToMacroLine(Program._StringTable.vd(), Program._StringTable.vcopyarg14(), ref W);
                        AddVarToMacroLine(Program._StringTable.vs(), Program._StringTable.vcopyarg15(), ref W);
                        AddVarToMacroLine(Program._StringTable.vr(), Program._StringTable.vcopyarg16(), ref W);
                        AddVarToMacroLine(Program._StringTable.vcopyvar5(), Program._StringTable.vcopyarg17(), ref W);
                        AddVarToMacroLine(Program._StringTable.vcopyvar6(), Program._StringTable.vcopyarg18(), ref W);
                        AddVarToMacroLine(Program._StringTable.vcopyvar7(), Program._StringTable.vcopyarg19(), ref W);
                        AddVarToMacroLine(Program._StringTable.vx(), Program._StringTable.vcopyarg20(), ref W);
                        AddVarToMacroLine(Program._StringTable.vy(), Program._StringTable.vcopyarg21(), ref W);
                        AddVarToMacroLine(Program._StringTable.vz(), Program._StringTable.vcopyarg22(), ref W);

                        // SubCall and SubName are added after all variable links, so they come
                        // last in the copy entry's link order.
                        M.Last().Links.Add(new(Program._StringTable.vOn(),    ncLexerLink.CmdType.SubCall, true, 0));
                        M.Last().Links.Add(new(Program._StringTable.vcopysubname(),    ncLexerLink.CmdType.SubName, true, 0));
                    }
                }


                // This entry and the next are added for every non-CL dialect. Both link only
                // CmdType.None.
                C = Color.FromArgb(100, 50, 100);
                M.Add(new(C, Program._StringTable.vmdtline(), NEW_Wizard_Expression(Program._StringTable.vprofield(), Program._StringTable.vtoolno(), ref W), false));
                M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),         ncLexerLink.CmdType.None,   true,   0),
                    };

                C = Color.FromArgb(255, 105, 0);
                M.Add(new(C, Program._StringTable.vprjectline(), NEW_Wizard_Expression(Program._StringTable.vljumpl(), Program._StringTable.vtoolno(), ref W), false));
                M.Last().Links = new()
                    {
                        new (Program._StringTable.vOn(),         ncLexerLink.CmdType.None,   true,   0),
                    };



                // The finished list replaces the lexer's entries. Only the macro dialect changes
                // ForceLineEntry; the others leave it as the new ncLexer holds it.
                Lexer.LexerEntries = M;
                if (wparams.IsoType == WizardIsoType.GCODE_BMACROS)
                {
                    Lexer.ForceLineEntry = true;
                }
            }
        }
        /// <summary>
        /// Fills Kin and parts of Definition for the chosen machine type. It first sets the home
        /// point, default rotation axes, zero origins and a set of candidate elements. Then the
        /// switch sets the mode, the rotation axis directions and, when IncludeKinSample is true,
        /// sizes and types the elements that go into Kin.Elements. Elements that are never added
        /// take no part in the result.
        /// </summary>
        private void NEW_Wizard_Kin(WizardParams wparams)
        {
            if (wparams.IncludeKinSample)
            {
                // Home starts at Z 150 when a sample is included. Most cases then overwrite Z with
                // the stock's top.
                Definition.HomePosXYZ = new(0, 0, 150);
                Definition.DefaultStock = wparams.WorkDim.Clone();
            }
            else
            {
                Definition.HomePosXYZ = new(0, 0, 0);
            }

            // Both arrays always hold two entries. Rot[0] defaults to the Z direction and Rot[1]
            // to the Y direction, and each case replaces the axes it needs. Lathe and three-axis
            // types keep these defaults.
            Kin.Rot = new ncCoord[2];
            Kin.Ori = new ncCoord[2];

            Kin.Rot[0] = new(0, 0, 1);
            Kin.Rot[1] = new(0, 1, 0);

            Kin.Ori[0] = new(0, 0, 0);
            Kin.Ori[1] = new(0, 0, 0);

            // Kin gets the wizard's table flags. The tube laser types later force TableX to true
            // regardless of the choice.
            Kin.TableX = wparams.TableX;
            Kin.TableY = wparams.TableY;
            Kin.TableZ = wparams.TableZ;

            // All candidate elements start with ElementType O. The sixth and seventh arguments are
            // false and the last is null for every one. The fifth argument is true only for axisA,
            // axisB, axisC and axisD.
            ncKinElement base1 = new(Program._StringTable.vBase1(), Color.LightGray, ncKinElement.ElementType.O, ncPart.RenderStyle.SOLID, false, false, null);
            ncKinElement base2 = new(Program._StringTable.vBase2(), Color.Gray, ncKinElement.ElementType.O, ncPart.RenderStyle.SOLID, false, false, null);
            ncKinElement base3 = new(Program._StringTable.vBase3(), Color.LightGray, ncKinElement.ElementType.O, ncPart.RenderStyle.SOLID, false, false, null);
            ncKinElement column = new(Program._StringTable.vColumn(), Color.White, ncKinElement.ElementType.O, ncPart.RenderStyle.SOLID, false, false, null);
            ncKinElement columnTop1 = new(Program._StringTable.vColumnTop1(), Color.LightGray, ncKinElement.ElementType.O, ncPart.RenderStyle.SOLID, false, false, null);
            ncKinElement columnTop2 = new(Program._StringTable.vColumnTop2(), Color.White, ncKinElement.ElementType.O, ncPart.RenderStyle.TRANSPARENT, false, false, null);
            ncKinElement columnTop3 = new(Program._StringTable.vColumnTop3(), Color.LightGray, ncKinElement.ElementType.O, ncPart.RenderStyle.SOLID, false, false, null);
            ncKinElement axisA = new(Program._StringTable.vAxisA(), Color.Gray, ncKinElement.ElementType.O, ncPart.RenderStyle.SOLID, true, false, null);
            ncKinElement axisAb = new(Program._StringTable.vAxisAb(), Color.LightGray, ncKinElement.ElementType.O, ncPart.RenderStyle.TRANSPARENT, false, false, null);
            ncKinElement axisB = new(Program._StringTable.vAxisB(), Color.Gray, ncKinElement.ElementType.O, ncPart.RenderStyle.SOLID, true, false, null);
            ncKinElement axisBb = new(Program._StringTable.vAxisBb(), Color.LightGray, ncKinElement.ElementType.O, ncPart.RenderStyle.TRANSPARENT, false, false, null);
            ncKinElement axisC = new(Program._StringTable.vAxisC(), Color.Gray, ncKinElement.ElementType.O, ncPart.RenderStyle.SOLID, true, false, null);
            ncKinElement axisCb = new(Program._StringTable.vAxisCb(), Color.LightGray, ncKinElement.ElementType.O, ncPart.RenderStyle.TRANSPARENT, false, false, null);
            ncKinElement axisD = new(Program._StringTable.vAxisD(), Color.Gray, ncKinElement.ElementType.O, ncPart.RenderStyle.SOLID, true, false, null);

            // The eight branches cover every combination of the three flags. base3 and columnTop1
            // take the axes moved by the table, and base2 takes the remaining axes. For example,
            // TableX alone gives base3 X and base2 YZ. axisA copies base2 except when all three
            // flags are set, where it stays O.
            if (wparams.TableX && wparams.TableY && wparams.TableZ) { base2.Type = ncKinElement.ElementType.O; base3.Type = ncKinElement.ElementType.XYZ; columnTop1.Type = ncKinElement.ElementType.XYZ; }
            else if (wparams.TableX && wparams.TableY && !wparams.TableZ) { base2.Type = ncKinElement.ElementType.Z; axisA.Type = ncKinElement.ElementType.Z; base3.Type = ncKinElement.ElementType.XY; columnTop1.Type = ncKinElement.ElementType.XY; }
            else if (wparams.TableX && !wparams.TableY && wparams.TableZ) { base2.Type = ncKinElement.ElementType.Y; axisA.Type = ncKinElement.ElementType.Y; base3.Type = ncKinElement.ElementType.XZ; columnTop1.Type = ncKinElement.ElementType.XZ; }
            else if (!wparams.TableX && wparams.TableY && wparams.TableZ) { base2.Type = ncKinElement.ElementType.X; axisA.Type = ncKinElement.ElementType.X; base3.Type = ncKinElement.ElementType.YZ; columnTop1.Type = ncKinElement.ElementType.YZ; }
            else if (wparams.TableX && !wparams.TableY && !wparams.TableZ) { base2.Type = ncKinElement.ElementType.YZ; axisA.Type = ncKinElement.ElementType.YZ; base3.Type = ncKinElement.ElementType.X; columnTop1.Type = ncKinElement.ElementType.X; }
            else if (!wparams.TableX && !wparams.TableY && wparams.TableZ) { base2.Type = ncKinElement.ElementType.XY; axisA.Type = ncKinElement.ElementType.XY; base3.Type = ncKinElement.ElementType.Z; columnTop1.Type = ncKinElement.ElementType.Z; }
            else if (!wparams.TableX && wparams.TableY && !wparams.TableZ) { base2.Type = ncKinElement.ElementType.XZ; axisA.Type = ncKinElement.ElementType.XZ; base3.Type = ncKinElement.ElementType.Y; columnTop1.Type = ncKinElement.ElementType.Y; }
            else if (!wparams.TableX && !wparams.TableY && !wparams.TableZ) { base2.Type = ncKinElement.ElementType.XYZ; axisA.Type = ncKinElement.ElementType.XYZ; base3.Type = ncKinElement.ElementType.O; columnTop1.Type = ncKinElement.ElementType.O; }

            // Cases with sample geometry read Definition.DefaultStock, which was cloned from
            // WorkDim at the top only when IncludeKinSample is true.
            switch (wparams.MachType)
            {
                case WizardMachType.XYZ:
                    Definition.Mode = ncMove.KinMode.Standard;
                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.Block;
                        // The base block is scaled to the stock's footprint relative to 300 units.
                        // For stock from -200 to 200 in X and Y, both scales are 400/300, about
                        // 1.333, and Z takes the larger of the two. It is centered on the stock
                        // and placed at the stock's bottom.
                        base3.Part.Position.Scale.X = Math.Abs(Definition.DefaultStock.Max.X -
                                                            Definition.DefaultStock.Min.X) / 300.0;
                        base3.Part.Position.Scale.Y = Math.Abs(Definition.DefaultStock.Max.Y -
                                                            Definition.DefaultStock.Min.Y) / 300.0;
                        base3.Part.Position.Scale.Z = Math.Max(base3.Part.Position.Scale.X, base3.Part.Position.Scale.Y);
                        base3.Part.Position.Translation.X = (Definition.DefaultStock.Min.X +
                                                          Definition.DefaultStock.Max.X) / 2.0;
                        base3.Part.Position.Translation.Y = (Definition.DefaultStock.Min.Y +
                                                          Definition.DefaultStock.Max.Y) / 2.0;
                        base3.Part.Position.Translation.Z = Definition.DefaultStock.Min.Z;
                        Kin.Elements.Add(base3);
                        Definition.HomePosXYZ.Z = Definition.DefaultStock.Max.Z;
                    }
                    break;

                case WizardMachType.XYZA_TABLE:
                    Definition.Mode = ncMove.KinMode.FourAxisTable;
                    // InvRot1 flips the first rotation axis to point along negative X. The second
                    // axis is set to Z so it stays distinct from the first.
                    if (wparams.InvRot1) { Kin.Rot[0] = new(-1, 0, 0); } else { Kin.Rot[0] = new(1, 0, 0); }
                    Kin.Rot[1] = new(0, 0, 1);

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.CylinderX;

                        columnTop1.Part.Position.Translation.X = Definition.DefaultStock.Min.X;
                        // A cylinder along X is sized from the stock's top height relative to 150.
                        // A top of 150 gives scale 1 in every direction. The element is turned 90
                        // degrees about Y and rotates with the first axis.
                        columnTop1.Part.Position.Scale.X = Definition.DefaultStock.Max.Z / 150;
                        columnTop1.Part.Position.Scale.Y = columnTop1.Part.Position.Scale.X;
                        columnTop1.Part.Position.Scale.Z = columnTop1.Part.Position.Scale.X;
                        columnTop1.Part.Position.Rotation.Y = 90;
                        columnTop1.Type = ncKinElement.ElementType.ROT_1;

                        Kin.Elements.Add(columnTop1);

                        // Home sits at the cylinder's X end and at the stock's top.
                        Definition.HomePosXYZ.X = Definition.DefaultStock.Max.X;
                        Definition.HomePosXYZ.Z = Definition.DefaultStock.Max.Z;
                    }
                    break;

                case WizardMachType.XYZB_TABLE:
                    Definition.Mode = ncMove.KinMode.FourAxisTable;
                    // The B table mirrors the A table along Y. The cylinder lies along Y and is
                    // turned 90 degrees about X, and home takes the stock's Y maximum.
                    if (wparams.InvRot1) { Kin.Rot[0] = new(0, -1, 0); } else { Kin.Rot[0] = new(0, 1, 0); }
                    Kin.Rot[1] = new(0, 0, 1);

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.CylinderY;

                        columnTop1.Part.Position.Translation.Y = Definition.DefaultStock.Min.Y;
                        columnTop1.Part.Position.Scale.X = Definition.DefaultStock.Max.Z / 150;
                        columnTop1.Part.Position.Scale.Y = columnTop1.Part.Position.Scale.X;
                        columnTop1.Part.Position.Scale.Z = columnTop1.Part.Position.Scale.X;
                        columnTop1.Part.Position.Rotation.X = 90;
                        columnTop1.Type = ncKinElement.ElementType.ROT_1;

                        Kin.Elements.Add(columnTop1);

                        Definition.HomePosXYZ.Y = Definition.DefaultStock.Max.Y;
                        Definition.HomePosXYZ.Z = Definition.DefaultStock.Max.Z;
                    }
                    break;

                case WizardMachType.XYZC_TABLE:
                    Definition.Mode = ncMove.KinMode.FourAxisTable;
                    // The C table rotates about Z. Its round table is scaled from the stock's X
                    // maximum over 150, so an X maximum of 200 gives about 1.333 in every
                    // direction.
                    if (wparams.InvRot1) { Kin.Rot[0] = new(0, 0, -1); } else { Kin.Rot[0] = new(0, 0, 1); }
                    Kin.Rot[1] = new(1, 0, 0);

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.CylinderZ;

                        columnTop1.Part.Position.Translation.Z = Definition.DefaultStock.Min.Z;
                        columnTop1.Part.Position.Scale.X = Definition.DefaultStock.Max.X / 150;
                        columnTop1.Part.Position.Scale.Y = columnTop1.Part.Position.Scale.X;
                        columnTop1.Part.Position.Scale.Z = columnTop1.Part.Position.Scale.X;
                        columnTop1.Type = ncKinElement.ElementType.ROT_1;

                        Kin.Elements.Add(columnTop1);

                        Definition.HomePosXYZ.Z = Definition.DefaultStock.Max.Z;
                    }
                    break;

                case WizardMachType.XYZA_HEAD:
                    // The four-axis head types keep the table fixed, so the base block is sized
                    // and centered exactly as in the three-axis case.
                    Definition.Mode = ncMove.KinMode.FourAxisHead;
                    if (wparams.InvRot1) { Kin.Rot[0] = new(-1, 0, 0); } else { Kin.Rot[0] = new(1, 0, 0); }
                    Kin.Rot[1] = new(0, 1, 0);

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.Block;

                        base3.Part.Position.Scale.X = Math.Abs(Definition.DefaultStock.Max.X - Definition.DefaultStock.Min.X) / 300;
                        base3.Part.Position.Scale.Y = Math.Abs(Definition.DefaultStock.Max.Y - Definition.DefaultStock.Min.Y) / 300;
                        base3.Part.Position.Scale.Z = Math.Max(base3.Part.Position.Scale.X, base3.Part.Position.Scale.Y);
                        base3.Part.Position.Translation.X = (Definition.DefaultStock.Min.X + Definition.DefaultStock.Max.X) / 2.0;
                        base3.Part.Position.Translation.Y = (Definition.DefaultStock.Min.Y + Definition.DefaultStock.Max.Y) / 2.0;
                        base3.Part.Position.Translation.Z = Definition.DefaultStock.Min.Z;

                        Kin.Elements.Add(base3);
                        Definition.HomePosXYZ.Z = Definition.DefaultStock.Max.Z;
                    }
                    break;

                case WizardMachType.XYZB_HEAD:
                    Definition.Mode = ncMove.KinMode.FourAxisHead;
                    if (wparams.InvRot1) { Kin.Rot[0] = new(0, -1, 0); } else { Kin.Rot[0] = new(0, 1, 0); }
                    Kin.Rot[1] = new(1, 0, 0);

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.Block;

                        base3.Part.Position.Scale.X = Math.Abs(Definition.DefaultStock.Max.X - Definition.DefaultStock.Min.X) / 300;
                        base3.Part.Position.Scale.Y = Math.Abs(Definition.DefaultStock.Max.Y - Definition.DefaultStock.Min.Y) / 300;
                        base3.Part.Position.Scale.Z = Math.Max(base3.Part.Position.Scale.X, base3.Part.Position.Scale.Y);
                        base3.Part.Position.Translation.X = (Definition.DefaultStock.Min.X + Definition.DefaultStock.Max.X) / 2.0;
                        base3.Part.Position.Translation.Y = (Definition.DefaultStock.Min.Y + Definition.DefaultStock.Max.Y) / 2.0;
                        base3.Part.Position.Translation.Z = Definition.DefaultStock.Min.Z;

                        Kin.Elements.Add(base3);
                        Definition.HomePosXYZ.Z = Definition.DefaultStock.Max.Z;
                    }
                    break;

                case WizardMachType.XYZC_HEAD:
                    Definition.Mode = ncMove.KinMode.FourAxisHead;
                    if (wparams.InvRot1) { Kin.Rot[0] = new(0, 0, -1); } else { Kin.Rot[0] = new(0, 0, 1); }
                    Kin.Rot[1] = new(1, 0, 0);

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.Block;

                        base3.Part.Position.Scale.X = Math.Abs(Definition.DefaultStock.Max.X - Definition.DefaultStock.Min.X) / 300;
                        base3.Part.Position.Scale.Y = Math.Abs(Definition.DefaultStock.Max.Y - Definition.DefaultStock.Min.Y) / 300;
                        base3.Part.Position.Scale.Z = Math.Max(base3.Part.Position.Scale.X, base3.Part.Position.Scale.Y);
                        base3.Part.Position.Translation.X = (Definition.DefaultStock.Min.X + Definition.DefaultStock.Max.X) / 2.0;
                        base3.Part.Position.Translation.Y = (Definition.DefaultStock.Min.Y + Definition.DefaultStock.Max.Y) / 2.0;
                        base3.Part.Position.Translation.Z = Definition.DefaultStock.Min.Z;

                        Kin.Elements.Add(base3);
                        Definition.HomePosXYZ.Z = Definition.DefaultStock.Max.Z;
                    }
                    break;

                case WizardMachType.XYZAB_TABLE_TABLE:
                    // In table-table layouts, both rotation axes carry the work. The base block is
                    // centered on the origin and sized from the largest absolute X or Y stock
                    // extent. For a stock spanning -200 to 200 that is 200, giving a scale of 2 ×
                    // 200 / 300, about 1.333. It turns with Rot1.
                    Definition.Mode = ncMove.KinMode.FiveAxisTableTable;
                    if (wparams.InvRot1) { Kin.Rot[0] = new(-1, 0, 0); } else { Kin.Rot[0] = new(1, 0, 0); }
                    if (wparams.InvRot2) { Kin.Rot[1] = new(0, -1, 0); } else { Kin.Rot[1] = new(0, 1, 0); }

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.Block;

                        base3.Part.Position.Translation = new(0, 0, 0);
                        double radmax = Math.Max(Math.Abs(Definition.DefaultStock.Min.X), Math.Abs(Definition.DefaultStock.Min.Y));
                        radmax = Math.Max(radmax, Math.Abs(Definition.DefaultStock.Max.X));
                        radmax = Math.Max(radmax, Math.Abs(Definition.DefaultStock.Max.Y));
                        base3.Part.Position.Scale.X = 2 * radmax / 300;
                        base3.Part.Position.Scale.Y = base3.Part.Position.Scale.X;
                        base3.Part.Position.Scale.Z = Math.Max(base3.Part.Position.Scale.X, base3.Part.Position.Scale.Y);

                        base3.Type = ncKinElement.ElementType.ROT_1;
                        Kin.Elements.Add(base3);
                        Definition.HomePosXYZ.Z = Definition.DefaultStock.Max.Z;
                    }
                    break;

                case WizardMachType.XYZBA_TABLE_TABLE:
                    // Same sizing as the AB table-table case. The first axis points along Y and
                    // the second along X, and base3 keeps its constructed translation.
                    Definition.Mode = ncMove.KinMode.FiveAxisTableTable;

                    if (wparams.InvRot1) { Kin.Rot[0] = new(0, -1, 0); } else { Kin.Rot[0] = new(0, 1, 0); }
                    if (wparams.InvRot2) { Kin.Rot[1] = new(-1, 0, 0); } else { Kin.Rot[1] = new(1, 0, 0); }

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.Block;

                        double radmax = Math.Max(Math.Abs(Definition.DefaultStock.Min.X), Math.Abs(Definition.DefaultStock.Min.Y));
                        radmax = Math.Max(radmax, Math.Abs(Definition.DefaultStock.Max.X));
                        radmax = Math.Max(radmax, Math.Abs(Definition.DefaultStock.Max.Y));
                        base3.Part.Position.Scale.X = 2 * radmax / 300;
                        base3.Part.Position.Scale.Y = base3.Part.Position.Scale.X;
                        base3.Part.Position.Scale.Z = Math.Max(base3.Part.Position.Scale.X, base3.Part.Position.Scale.Y);

                        base3.Type = ncKinElement.ElementType.ROT_1;
                        Kin.Elements.Add(base3);
                        Definition.HomePosXYZ.Z = Definition.DefaultStock.Max.Z;
                    }
                    break;

                case WizardMachType.XYZAC_TABLE_TABLE:
                    // For AC table-table, the first axis is Z and the second is X. The round
                    // columnTop1 turns with Rot1 and sits on column, which turns with Rot2. Both
                    // are scaled from the stock's X maximum over 150.
                    Definition.Mode = ncMove.KinMode.FiveAxisTableTable;
                    if (wparams.InvRot1) { Kin.Rot[0] = new(0, 0, -1); } else { Kin.Rot[0] = new(0, 0, 1); }
                    if (wparams.InvRot2) { Kin.Rot[1] = new(-1, 0, 0); } else { Kin.Rot[1] = new(1, 0, 0); }

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.CylinderZ;

                        columnTop1.Part.Position.Scale.X = Definition.DefaultStock.Max.X / 150;
                        columnTop1.Part.Position.Scale.Y = columnTop1.Part.Position.Scale.X;
                        columnTop1.Part.Position.Scale.Z = columnTop1.Part.Position.Scale.X;
                        column.Part.Position.Scale = columnTop1.Part.Position.Scale.Clone();
                        columnTop1.Type = ncKinElement.ElementType.ROT_1;

                        column.Part.Position.Rotation.Z = 0;
                        column.Type = ncKinElement.ElementType.ROT_2;

                        Kin.Elements.Add(column);
                        Kin.Elements.Add(columnTop1);

                        Definition.HomePosXYZ.Z = Definition.DefaultStock.Max.Z;
                    }
                    break;

                case WizardMachType.XYZBC_TABLE_TABLE:
                    Definition.Mode = ncMove.KinMode.FiveAxisTableTable;
                    if (wparams.InvRot1) { Kin.Rot[0] = new(0, 0, -1); } else { Kin.Rot[0] = new(0, 0, 1); }
                    if (wparams.InvRot2) { Kin.Rot[1] = new(0, -1, 0); } else { Kin.Rot[1] = new(0, 1, 0); }

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.CylinderZ;

                        columnTop1.Part.Position.Scale.X = Definition.DefaultStock.Max.X / 150;
                        columnTop1.Part.Position.Scale.Y = columnTop1.Part.Position.Scale.X;
                        columnTop1.Part.Position.Scale.Z = columnTop1.Part.Position.Scale.X;
                        column.Part.Position.Scale = columnTop1.Part.Position.Scale.Clone();
                        columnTop1.Type = ncKinElement.ElementType.ROT_1;

                        // Same as the AC table-table case, except the tilting column is turned 90
                        // degrees about Z because the second axis is Y here.
                        column.Part.Position.Rotation.Z = 90;
                        column.Type = ncKinElement.ElementType.ROT_2;

                        Kin.Elements.Add(column);
                        Kin.Elements.Add(columnTop1);

                        Definition.HomePosXYZ.Z = Definition.DefaultStock.Max.Z;
                    }
                    break;

                case WizardMachType.XYZAB_TABLE_HEAD:
                    // Table-head layouts raise the second rotation origin to Z 160. base1 takes
                    // base2's earlier linear type before base2 becomes ROT_2, so the linear motion
                    // moves to base1. Home moves to the negative stock X maximum.
                    Definition.Mode = ncMove.KinMode.FiveAxisTableHead;
                    if (wparams.InvRot1) { Kin.Rot[0] = new(-1, 0, 0); } else { Kin.Rot[0] = new(1, 0, 0); }
                    if (wparams.InvRot2) { Kin.Rot[1] = new(0, -1, 0); } else { Kin.Rot[1] = new(0, 1, 0); }

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.Block;

                        double radmax = Math.Max(Math.Abs(Definition.DefaultStock.Min.X), Math.Abs(Definition.DefaultStock.Min.Y));
                        radmax = Math.Max(radmax, Math.Abs(Definition.DefaultStock.Max.X));
                        radmax = Math.Max(radmax, Math.Abs(Definition.DefaultStock.Max.Y));
                        base3.Part.Position.Scale.X = 2 * radmax / 300;
                        base3.Part.Position.Scale.Y = base3.Part.Position.Scale.X;
                        base3.Part.Position.Scale.Z = Math.Max(base3.Part.Position.Scale.X, base3.Part.Position.Scale.Y);
                        column.Part.Position.Scale = base3.Part.Position.Scale.Clone();
                        Kin.Ori[1].Z = 160;

                        column.Type = ncKinElement.ElementType.ROT_1;
                        base3.Type = ncKinElement.ElementType.ROT_1;
                        base1.Part.Position.Rotation.Z = 90;
                        base1.Type = base2.Type;
                        base2.Part.Position.Rotation.Z = 90;
                        base2.Type = ncKinElement.ElementType.ROT_2;

                        Kin.Elements.Add(base1);
                        Kin.Elements.Add(base2);
                        Kin.Elements.Add(base3);
                        Kin.Elements.Add(column);

                        Definition.HomePosXYZ.X = -Definition.DefaultStock.Max.X;
                        Definition.HomePosXYZ.Z = Definition.DefaultStock.Max.Z;
                    }
                    break;

                case WizardMachType.XYZBA_TABLE_HEAD:
                    // Like the AB table-head case with the axes swapped. The column is turned 90
                    // degrees about Z, and home moves to the negative stock Y maximum instead of
                    // X.
                    Definition.Mode = ncMove.KinMode.FiveAxisTableHead;
                    if (wparams.InvRot1) { Kin.Rot[0] = new(0, -1, 0); } else { Kin.Rot[0] = new(0, 1, 0); }
                    if (wparams.InvRot2) { Kin.Rot[1] = new(-1, 0, 0); } else { Kin.Rot[1] = new(1, 0, 0); }

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.CylinderZ;
                        Definition.DefaultStock.Type = ncStock.StockType.Block;

                        double radmax = Math.Max(Math.Abs(Definition.DefaultStock.Min.X), Math.Abs(Definition.DefaultStock.Min.Y));
                        radmax = Math.Max(radmax, Math.Abs(Definition.DefaultStock.Max.X));
                        radmax = Math.Max(radmax, Math.Abs(Definition.DefaultStock.Max.Y));
                        base3.Part.Position.Scale.X = 2 * radmax / 300;
                        base3.Part.Position.Scale.Y = base3.Part.Position.Scale.X;
                        base3.Part.Position.Scale.Z = Math.Max(base3.Part.Position.Scale.X, base3.Part.Position.Scale.Y);
                        column.Part.Position.Scale = base3.Part.Position.Scale.Clone();
                        Kin.Ori[1].Z = 160;

                        column.Type = ncKinElement.ElementType.ROT_1;
                        column.Part.Position.Rotation.Z = 90;
                        base3.Type = ncKinElement.ElementType.ROT_1;
                        base1.Type = base2.Type;
                        base2.Type = ncKinElement.ElementType.ROT_2;
                        Kin.Elements.Add(base1);
                        Kin.Elements.Add(base2);
                        Kin.Elements.Add(base3);
                        Kin.Elements.Add(column);
                        Definition.HomePosXYZ.Y = -Definition.DefaultStock.Max.Y;
                        Definition.HomePosXYZ.Z = Definition.DefaultStock.Max.Z;
                    }
                    break;

                case WizardMachType.XYZAC_TABLE_HEAD:
                    // For AC table-head, the round table turns with Rot1 about Z, and base2,
                    // holding the tilt, turns with Rot2. Its origin is raised to Z 160.
                    Definition.Mode = ncMove.KinMode.FiveAxisTableHead;
                    if (wparams.InvRot1) { Kin.Rot[0] = new(0, 0, -1); } else { Kin.Rot[0] = new(0, 0, 1); }
                    if (wparams.InvRot2) { Kin.Rot[1] = new(-1, 0, 0); } else { Kin.Rot[1] = new(1, 0, 0); }

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.CylinderZ;

                        columnTop1.Part.Position.Translation.Z = Definition.DefaultStock.Min.Z;
                        columnTop1.Part.Position.Scale.X = Definition.DefaultStock.Max.X / 150;
                        columnTop1.Part.Position.Scale.Y = columnTop1.Part.Position.Scale.X;
                        columnTop1.Part.Position.Scale.Z = columnTop1.Part.Position.Scale.X;
                        Kin.Ori[1].Z = 160;

                        columnTop1.Type = ncKinElement.ElementType.ROT_1;
                        base1.Type = base2.Type;
                        base2.Type = ncKinElement.ElementType.ROT_2;

                        Kin.Elements.Add(base1);
                        Kin.Elements.Add(base2);
                        Kin.Elements.Add(columnTop1);

                        Definition.HomePosXYZ.Z = Definition.DefaultStock.Max.Z;
                    }
                    break;

                case WizardMachType.XYZBC_TABLE_HEAD:
                    // Same as the AC table-head case, except base1 and base2 are turned 90 degrees
                    // about Z to suit a Y tilt axis.
                    Definition.Mode = ncMove.KinMode.FiveAxisTableHead;
                    if (wparams.InvRot1) { Kin.Rot[0] = new(0, 0, -1); } else { Kin.Rot[0] = new(0, 0, 1); }
                    if (wparams.InvRot2) { Kin.Rot[1] = new(0, -1, 0); } else { Kin.Rot[1] = new(0, 1, 0); }

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.CylinderZ;

                        columnTop1.Part.Position.Translation.Z = Definition.DefaultStock.Min.Z;
                        columnTop1.Part.Position.Scale.X = Definition.DefaultStock.Max.X / 150;
                        columnTop1.Part.Position.Scale.Y = columnTop1.Part.Position.Scale.X;
                        columnTop1.Part.Position.Scale.Z = columnTop1.Part.Position.Scale.X;
                        Kin.Ori[1].Z = 160;

                        base1.Part.Position.Rotation.Z = 90;
                        columnTop1.Type = ncKinElement.ElementType.ROT_1;
                        base1.Type = base2.Type;
                        base2.Part.Position.Rotation.Z = 90;
                        base2.Type = ncKinElement.ElementType.ROT_2;

                        Kin.Elements.Add(base1);
                        Kin.Elements.Add(base2);
                        Kin.Elements.Add(columnTop1);

                        Definition.HomePosXYZ.Z = Definition.DefaultStock.Max.Z;
                    }
                    break;

                case WizardMachType.XYZAB_HEAD_HEAD:
                    // Head-head layouts raise both rotation origins to Z 160 while the table block
                    // stays fixed under the stock. base2 turns with Rot1, and base1, offset by 160
                    // in Y and Z and tilted -90 degrees about X, turns with Rot2.
                    Definition.Mode = ncMove.KinMode.FiveAxisHeadHead;
                    if (wparams.InvRot1) { Kin.Rot[0] = new(-1, 0, 0); } else { Kin.Rot[0] = new(1, 0, 0); }
                    if (wparams.InvRot2) { Kin.Rot[1] = new(0, -1, 0); } else { Kin.Rot[1] = new(0, 1, 0); }

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.Block;

                        base3.Part.Position.Scale.X = Math.Abs(Definition.DefaultStock.Max.X - Definition.DefaultStock.Min.X) / 300;
                        base3.Part.Position.Scale.Y = Math.Abs(Definition.DefaultStock.Max.Y - Definition.DefaultStock.Min.Y) / 300;
                        base3.Part.Position.Scale.Z = Math.Max(base3.Part.Position.Scale.X, base3.Part.Position.Scale.Y);
                        base3.Part.Position.Translation.X = (Definition.DefaultStock.Min.X + Definition.DefaultStock.Max.X) / 2.0;
                        base3.Part.Position.Translation.Y = (Definition.DefaultStock.Min.Y + Definition.DefaultStock.Max.Y) / 2.0;
                        base3.Part.Position.Translation.Z = Definition.DefaultStock.Min.Z;
                        Kin.Ori[0].Z = 160;
                        Kin.Ori[1].Z = 160;
                        base1.Part.Position.Translation.Y = 160;
                        base1.Part.Position.Translation.Z = 160;
                        base1.Part.Position.Rotation.X = -90;
                        base1.Type = ncKinElement.ElementType.ROT_2;
                        base2.Type = ncKinElement.ElementType.ROT_1;

                        Kin.Elements.Add(base1);
                        Kin.Elements.Add(base2);
                        Kin.Elements.Add(base3);

                        Definition.HomePosXYZ.Z = Definition.DefaultStock.Max.Z;
                    }
                    break;

                case WizardMachType.XYZBA_HEAD_HEAD:
                    // Like the AB head-head case with the axes swapped. base1 is offset along X
                    // instead of Y and is rotated about both X and Z, and base2 is turned 90
                    // degrees about Z.
                    Definition.Mode = ncMove.KinMode.FiveAxisHeadHead;
                    if (wparams.InvRot1) { Kin.Rot[0] = new(0, -1, 0); } else { Kin.Rot[0] = new(0, 1, 0); }
                    if (wparams.InvRot2) { Kin.Rot[1] = new(-1, 0, 0); } else { Kin.Rot[1] = new(1, 0, 0); }

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.Block;

                        base3.Part.Position.Scale.X = Math.Abs(Definition.DefaultStock.Max.X - Definition.DefaultStock.Min.X) / 300;
                        base3.Part.Position.Scale.Y = Math.Abs(Definition.DefaultStock.Max.Y - Definition.DefaultStock.Min.Y) / 300;
                        base3.Part.Position.Scale.Z = Math.Max(base3.Part.Position.Scale.X, base3.Part.Position.Scale.Y);
                        base3.Part.Position.Translation.X = (Definition.DefaultStock.Min.X + Definition.DefaultStock.Max.X) / 2.0;
                        base3.Part.Position.Translation.Y = (Definition.DefaultStock.Min.Y + Definition.DefaultStock.Max.Y) / 2.0;
                        base3.Part.Position.Translation.Z = Definition.DefaultStock.Min.Z;
                        Kin.Ori[0].Z = 160;
                        Kin.Ori[1].Z = 160;
                        base1.Part.Position.Translation.X = 160;
                        base1.Part.Position.Translation.Z = 160;
                        base1.Part.Position.Rotation.X = 90;
                        base1.Part.Position.Rotation.Z = -90;
                        base1.Type = ncKinElement.ElementType.ROT_2;
                        base2.Type = ncKinElement.ElementType.ROT_1;
                        base2.Part.Position.Rotation.Z = 90;

                        Kin.Elements.Add(base1);
                        Kin.Elements.Add(base2);
                        Kin.Elements.Add(base3);

                        Definition.HomePosXYZ.Z = Definition.DefaultStock.Max.Z;
                    }
                    break;

                case WizardMachType.XYZAC_HEAD_HEAD:
                    // For AC head-head, the second axis is Z. base1 and base2 keep their
                    // constructed positions and only take the ROT_2 and ROT_1 types.
                    Definition.Mode = ncMove.KinMode.FiveAxisHeadHead;
                    if (wparams.InvRot1) { Kin.Rot[0] = new(-1, 0, 0); } else { Kin.Rot[0] = new(1, 0, 0); }
                    if (wparams.InvRot2) { Kin.Rot[1] = new(0, 0, -1); } else { Kin.Rot[1] = new(0, 0, 1); }

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.Block;

                        base3.Part.Position.Scale.X = Math.Abs(Definition.DefaultStock.Max.X - Definition.DefaultStock.Min.X) / 300;
                        base3.Part.Position.Scale.Y = Math.Abs(Definition.DefaultStock.Max.Y - Definition.DefaultStock.Min.Y) / 300;
                        base3.Part.Position.Scale.Z = Math.Max(base3.Part.Position.Scale.X, base3.Part.Position.Scale.Y);
                        base3.Part.Position.Translation.X = (Definition.DefaultStock.Min.X + Definition.DefaultStock.Max.X) / 2.0;
                        base3.Part.Position.Translation.Y = (Definition.DefaultStock.Min.Y + Definition.DefaultStock.Max.Y) / 2.0;
                        base3.Part.Position.Translation.Z = Definition.DefaultStock.Min.Z;
                        Kin.Ori[0].Z = 160;
                        Kin.Ori[1].Z = 160;

                        base1.Type = ncKinElement.ElementType.ROT_2;
                        base2.Type = ncKinElement.ElementType.ROT_1;

                        Kin.Elements.Add(base1);
                        Kin.Elements.Add(base2);
                        Kin.Elements.Add(base3);

                        Definition.HomePosXYZ.Z = Definition.DefaultStock.Max.Z;
                    }
                    break;

                case WizardMachType.XYZBC_HEAD_HEAD:
                    // Same as the AC head-head case, with the first axis along Y and both base
                    // elements turned 90 degrees about Z.
                    Definition.Mode = ncMove.KinMode.FiveAxisHeadHead;
                    if (wparams.InvRot1) { Kin.Rot[0] = new(0, -1, 0); } else { Kin.Rot[0] = new(0, 1, 0); }
                    if (wparams.InvRot2) { Kin.Rot[1] = new(0, 0, -1); } else { Kin.Rot[1] = new(0, 0, 1); }

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.Block;

                        base3.Part.Position.Scale.X = Math.Abs(Definition.DefaultStock.Max.X - Definition.DefaultStock.Min.X) / 300;
                        base3.Part.Position.Scale.Y = Math.Abs(Definition.DefaultStock.Max.Y - Definition.DefaultStock.Min.Y) / 300;
                        base3.Part.Position.Scale.Z = Math.Max(base3.Part.Position.Scale.X, base3.Part.Position.Scale.Y);
                        base3.Part.Position.Translation.X = (Definition.DefaultStock.Min.X + Definition.DefaultStock.Max.X) / 2.0;
                        base3.Part.Position.Translation.Y = (Definition.DefaultStock.Min.Y + Definition.DefaultStock.Max.Y) / 2.0;
                        base3.Part.Position.Translation.Z = Definition.DefaultStock.Min.Z;
                        Kin.Ori[0].Z = 160;
                        Kin.Ori[1].Z = 160;

                        base1.Part.Position.Rotation.Z = 90;
                        base1.Type = ncKinElement.ElementType.ROT_2;
                        base2.Part.Position.Rotation.Z = 90;
                        base2.Type = ncKinElement.ElementType.ROT_1;

                        Kin.Elements.Add(base1);
                        Kin.Elements.Add(base2);
                        Kin.Elements.Add(base3);

                        Definition.HomePosXYZ.Z = Definition.DefaultStock.Max.Z;
                    }
                    break;

                // Lathes only change the default working plane to XZ. Mode, rotation axes and
                // elements stay at their defaults, and no sample geometry is added.
                case WizardMachType.LATHE_XZ_RADIUS:
                case WizardMachType.LATHE_XZ_DIAMETER:
                    Definition.DefaultWorkPlane = ncMove.WorkingPlane.XZ;
                    break;

                // Cutting-head types have no stock shape. The plasma sample is a transparent axisA
                // moving in XYZ, and the laser sample is a transparent axisB turned -90 degrees
                // about Z.
                case WizardMachType.PLASMA_XYZ:
                case WizardMachType.LASER_XYZ:
                    Definition.Mode = ncMove.KinMode.Standard;
                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.None;
                        if (wparams.MachType == WizardMachType.PLASMA_XYZ)
                        {
                            axisA.Type = ncKinElement.ElementType.XYZ;
                            axisA.Part.Style = ncPart.RenderStyle.TRANSPARENT;
                            Kin.Elements.Add(axisA);
                        }
                        else
                        {
                            axisB.Type = ncKinElement.ElementType.XYZ;
                            axisB.Part.Position.Rotation.Z = -90;
                            axisB.Part.Style = ncPart.RenderStyle.TRANSPARENT;
                            Kin.Elements.Add(axisB);
                        }
                    }
                    break;

                case WizardMachType.PLASMA_XYZAB:
                case WizardMachType.LASER_XYZAB:
                    // Under TCP these heads use Bevel mode, matching the bevel-angle links
                    // NEW_Wizard_Lexer gave the A and B words. Every other dialect treats them as
                    // five-axis head-head.
                    if (wparams.IsoType == WizardIsoType.TCP) { Definition.Mode = ncMove.KinMode.Bevel; } else { Definition.Mode = ncMove.KinMode.FiveAxisHeadHead; }
                    if (wparams.InvRot1) { Kin.Rot[0] = new(-1, 0, 0); } else { Kin.Rot[0] = new(1, 0, 0); }
                    if (wparams.InvRot2) { Kin.Rot[1] = new(0, -1, 0); } else { Kin.Rot[1] = new(0, 1, 0); }

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.None;
                        if (wparams.MachType == WizardMachType.PLASMA_XYZAB)
                        {
                            axisA.Type = ncKinElement.ElementType.ROT_1;
                            columnTop3.Type = ncKinElement.ElementType.ROT_1;
                            columnTop2.Type = ncKinElement.ElementType.ROT_2;
                            // A Y scale of -1 mirrors the two upper plasma elements, and a -90
                            // degree turn about Z aligns them with the X-then-Y axis order.
                            columnTop3.Part.Position.Scale.Y = -1;
                            columnTop2.Part.Position.Scale.Y = -1;
                            columnTop3.Part.Position.Rotation.Z = -90;
                            columnTop2.Part.Position.Rotation.Z = -90;
                            columnTop3.Part.Position.Translation.Z = 50;
                            columnTop2.Part.Position.Translation.Z = 50;
                            // Both origins sit at Z 300, and the two upper elements are lifted by
                            // 50.
                            Kin.Ori[0].Z = 300;
                            Kin.Ori[1].Z = 300;

                            Kin.Elements.Add(axisA);
                            Kin.Elements.Add(columnTop3);
                            Kin.Elements.Add(columnTop2);
                        }
                        else
                        {
                            // The laser sample uses axisC for the first rotation and axisBb for
                            // the second, mirrored in Y and turned 90 degrees about Z. Both
                            // origins sit at Z 264.
                            axisC.Type = ncKinElement.ElementType.ROT_1;
                            axisC.Part.Position.Scale.Y = -1;
                            axisC.Part.Position.Rotation.Z = 90;
                            axisBb.Type = ncKinElement.ElementType.ROT_2;
                            axisBb.Part.Position.Scale.Y = -1;
                            axisBb.Part.Position.Rotation.Z = 90;
                            Kin.Ori[0].Z = 264;
                            Kin.Ori[1].Z = 264;
                            Kin.Elements.Add(axisC);
                            Kin.Elements.Add(axisBb);
                        }
                    }
                    break;

                case WizardMachType.PLASMA_XYZBA:
                case WizardMachType.LASER_XYZBA:
                    // The BA plasma variant keeps the upper elements unmirrored and unturned. The
                    // laser variant turns its two elements 180 degrees about Z.
                    if (wparams.IsoType == WizardIsoType.TCP) { Definition.Mode = ncMove.KinMode.Bevel; } else { Definition.Mode = ncMove.KinMode.FiveAxisHeadHead; }
                    if (wparams.InvRot1) { Kin.Rot[0] = new(0, -1, 0); } else { Kin.Rot[0] = new(0, 1, 0); }
                    if (wparams.InvRot2) { Kin.Rot[1] = new(-1, 0, 0); } else { Kin.Rot[1] = new(1, 0, 0); }

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.None;
                        if (wparams.MachType == WizardMachType.PLASMA_XYZBA)
                        {
                            axisA.Type = ncKinElement.ElementType.ROT_1;
                            columnTop3.Type = ncKinElement.ElementType.ROT_1;
                            columnTop2.Type = ncKinElement.ElementType.ROT_2;

                            columnTop3.Part.Position.Translation.Z = 50;
                            columnTop2.Part.Position.Translation.Z = 50;
                            Kin.Ori[0].Z = 300;
                            Kin.Ori[1].Z = 300;

                            Kin.Elements.Add(axisA);
                            Kin.Elements.Add(columnTop3);
                            Kin.Elements.Add(columnTop2);
                        }
                        else
                        {
                            axisC.Type = ncKinElement.ElementType.ROT_1;
                            axisC.Part.Position.Rotation.Z = 180;
                            axisBb.Type = ncKinElement.ElementType.ROT_2;
                            axisBb.Part.Position.Rotation.Z = 180;
                            Kin.Ori[0].Z = 264;
                            Kin.Ori[1].Z = 264;
                            Kin.Elements.Add(axisC);
                            Kin.Elements.Add(axisBb);
                        }
                    }
                    break;

                case WizardMachType.PLASMA_XYZAC:
                case WizardMachType.LASER_XYZAC:
                    // For the AC plasma variant, columnTop2's translation of 250 in Y and Z
                    // matches the two origins at Z 250. The laser variant uses axisB and axisAb
                    // with origins at Z 187.5.
                    if (wparams.IsoType == WizardIsoType.TCP) { Definition.Mode = ncMove.KinMode.Bevel; } else { Definition.Mode = ncMove.KinMode.FiveAxisHeadHead; }
                    if (wparams.InvRot1) { Kin.Rot[0] = new(-1, 0, 0); } else { Kin.Rot[0] = new(1, 0, 0); }
                    if (wparams.InvRot2) { Kin.Rot[1] = new(0, 0, -1); } else { Kin.Rot[1] = new(0, 0, 1); }

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.None;
                        if (wparams.MachType == WizardMachType.PLASMA_XYZAC)
                        {
                            columnTop3.Part.Position.Rotation.Z = 90;
                            columnTop2.Part.Position.Rotation = new(0, 90, 90);
                            columnTop2.Part.Position.Translation = new(0, 250, 250);

                            axisA.Type = ncKinElement.ElementType.ROT_1;
                            columnTop3.Type = ncKinElement.ElementType.ROT_1;
                            columnTop2.Type = ncKinElement.ElementType.ROT_2;
                            Kin.Ori[0].Z = 250;
                            Kin.Ori[1].Z = 250;

                            Kin.Elements.Add(axisA);
                            Kin.Elements.Add(columnTop3);
                            Kin.Elements.Add(columnTop2);
                        }
                        else
                        {
                            axisB.Type = ncKinElement.ElementType.ROT_1;
                            axisB.Part.Position.Rotation.Z = -90;
                            axisAb.Type = ncKinElement.ElementType.ROT_2;
                            axisAb.Part.Position.Rotation.Z = -90;
                            Kin.Ori[0].Z = 187.5;
                            Kin.Ori[1].Z = 187.5;
                            Kin.Elements.Add(axisB);
                            Kin.Elements.Add(axisAb);
                        }
                    }
                    break;

                case WizardMachType.PLASMA_XYZBC:
                case WizardMachType.LASER_XYZBC:
                    // The BC plasma variant places columnTop2 at -250 in X and 250 in Z, turned 90
                    // degrees about Y. The laser variant turns its elements 180 degrees about Z.
                    if (wparams.IsoType == WizardIsoType.TCP) { Definition.Mode = ncMove.KinMode.Bevel; } else { Definition.Mode = ncMove.KinMode.FiveAxisHeadHead; }
                    if (wparams.InvRot1) { Kin.Rot[0] = new(0, -1, 0); } else { Kin.Rot[0] = new(0, 1, 0); }
                    if (wparams.InvRot2) { Kin.Rot[1] = new(0, 0, -1); } else { Kin.Rot[1] = new(0, 0, 1); }

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.None;
                        if (wparams.MachType == WizardMachType.PLASMA_XYZBC)
                        {
                            columnTop2.Part.Position.Rotation = new(0, 90, 0);
                            columnTop2.Part.Position.Translation = new(-250, 0, 250);

                            axisA.Type = ncKinElement.ElementType.ROT_1;
                            columnTop3.Type = ncKinElement.ElementType.ROT_1;
                            columnTop2.Type = ncKinElement.ElementType.ROT_2;
                            Kin.Ori[0].Z = 250;
                            Kin.Ori[1].Z = 250;

                            Kin.Elements.Add(axisA);
                            Kin.Elements.Add(columnTop3);
                            Kin.Elements.Add(columnTop2);
                        }
                        else
                        {
                            axisB.Type = ncKinElement.ElementType.ROT_1;
                            axisB.Part.Position.Rotation.Z = 180;
                            axisAb.Type = ncKinElement.ElementType.ROT_2;
                            axisAb.Part.Position.Rotation.Z = 180;
                            Kin.Ori[0].Z = 187.5;
                            Kin.Ori[1].Z = 187.5;
                            Kin.Elements.Add(axisB);
                            Kin.Elements.Add(axisAb);

                        }
                    }
                    break;

                case WizardMachType.LASER_TUBE_4A:
                    // Tube lasers clear the stock type and force Kin.TableX to true. Because the
                    // element types earlier came from wparams, axisB's type is set here
                    // explicitly.
                    Definition.DefaultStock.Type = ncStock.StockType.None;

                    Definition.Mode = ncMove.KinMode.FourAxisTable;
                    Kin.TableX = true;
                    if (wparams.InvRot1) { Kin.Rot[0] = new(-1, 0, 0); } else { Kin.Rot[0] = new(1, 0, 0); }
                    Kin.Rot[1] = new(0, 0, 1);

                    if (wparams.IncludeKinSample)
                    {
                        axisB.Type = ncKinElement.ElementType.YZ;
                        axisB.Part.Position.Rotation.Z = 180;
                        Kin.Elements.Add(axisB);
                    }
                    break;

                case WizardMachType.LASER_TUBE_5A:
                    // The five-axis tube laser raises only the second rotation origin to Z 187.5.
                    // The first axis keeps a zero origin.
                    Definition.DefaultStock.Type = ncStock.StockType.None;
                    Definition.Mode = ncMove.KinMode.FiveAxisTableHead;
                    Kin.TableX = true;
                    if (wparams.InvRot1) { Kin.Rot[0] = new(-1, 0, 0); } else { Kin.Rot[0] = new(1, 0, 0); }
                    if (wparams.InvRot2) { Kin.Rot[1] = new(0, -1, 0); } else { Kin.Rot[1] = new(0, 1, 0); }

                    if (wparams.IncludeKinSample)
                    {
                        axisAb.Type = ncKinElement.ElementType.YZ;
                        axisAb.Part.Position.Rotation.Z = 180;
                        axisB.Type = ncKinElement.ElementType.ROT_2;
                        axisB.Part.Position.Rotation.Z = 180;
                        Kin.Ori[1].Z = 187.5;
                        Kin.Elements.Add(axisB);
                        Kin.Elements.Add(axisAb);
                    }
                    break;

                case WizardMachType.PLASMA_TUBE_4A:
                    // The four-axis plasma tube also clears the stock type but, unlike the tube
                    // laser, leaves Kin.TableX as the wizard chose it.
                    Definition.DefaultStock.Type = ncStock.StockType.None;

                    Definition.Mode = ncMove.KinMode.FourAxisTable;
                    if (wparams.InvRot1) { Kin.Rot[0] = new(-1, 0, 0); } else { Kin.Rot[0] = new(1, 0, 0); }
                    Kin.Rot[1] = new(0, 0, 1);

                    if (wparams.IncludeKinSample)
                    {
                        axisA.Type = ncKinElement.ElementType.XYZ;
                        axisA.Part.Style = ncPart.RenderStyle.TRANSPARENT;
                        Kin.Elements.Add(axisA);
                    }
                    break;

                case WizardMachType.PLASMA_TUBE_5A:
                    // The five-axis plasma tube moves both axisA and columnTop3 with Rot2, and
                    // columnTop2 with XYZ. Only the second origin is raised, to Z 300.
                    Definition.DefaultStock.Type = ncStock.StockType.None;

                    Definition.Mode = ncMove.KinMode.FiveAxisTableHead;
                    if (wparams.InvRot1) { Kin.Rot[0] = new(-1, 0, 0); } else { Kin.Rot[0] = new(1, 0, 0); }
                    if (wparams.InvRot2) { Kin.Rot[1] = new(0, -1, 0); } else { Kin.Rot[1] = new(0, 1, 0); }

                    if (wparams.IncludeKinSample)
                    {
                        axisA.Type = ncKinElement.ElementType.ROT_2;
                        columnTop3.Type = ncKinElement.ElementType.ROT_2;
                        columnTop2.Type = ncKinElement.ElementType.XYZ;
                        columnTop3.Part.Position.Translation.Z = 50;
                        columnTop2.Part.Position.Translation.Z = 50;
                        Kin.Ori[1].Z = 300;
                        Kin.Elements.Add(axisA);
                        Kin.Elements.Add(columnTop3);
                        Kin.Elements.Add(columnTop2);
                    }
                    break;

                case WizardMachType.WATERJET_XYZAC:
                    if (wparams.IsoType == WizardIsoType.TCP) { Definition.Mode = ncMove.KinMode.Bevel; } else { Definition.Mode = ncMove.KinMode.FiveAxisHeadHead; }
                    // The first axis lies at 45 degrees in the XZ plane, with components √2/2 ≈
                    // 0.7071, so its length is 1 because 0.5 + 0.5 = 1. InvRot1 negates only the X
                    // component, which gives (-0.7071, 0, 0.7071) rather than the opposite vector.
                    if (wparams.InvRot1) { Kin.Rot[0] = new(-Math.Sqrt(2) / 2, 0, Math.Sqrt(2) / 2); } else { Kin.Rot[0] = new(Math.Sqrt(2) / 2, 0, Math.Sqrt(2) / 2); }
                    if (wparams.InvRot2) { Kin.Rot[1] = new(0, 0, -1); } else { Kin.Rot[1] = new(0, 0, 1); }

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.None;

                        axisD.Type = ncKinElement.ElementType.ROT_1;
                        axisD.Part.Position.Rotation.Z = 180;

                        axisCb.Type = ncKinElement.ElementType.ROT_2;
                        axisCb.Part.Position.Rotation.Z = 180;

                        Kin.Elements.Add(axisD);
                        Kin.Elements.Add(axisCb);
                    }
                    break;

                case WizardMachType.WATERJET_XYZBC:
                    if (wparams.IsoType == WizardIsoType.TCP) { Definition.Mode = ncMove.KinMode.Bevel; } else { Definition.Mode = ncMove.KinMode.FiveAxisHeadHead; }
                    // The BC waterjet uses the same 45 degree construction in the YZ plane.
                    // InvRot1 negates only the Y component, and the sample elements are turned 90
                    // degrees about Z instead of 180.
                    if (wparams.InvRot1) { Kin.Rot[0] = new(0, -Math.Sqrt(2) / 2, Math.Sqrt(2) / 2); } else { Kin.Rot[0] = new(0, Math.Sqrt(2) / 2, Math.Sqrt(2) / 2); }
                    if (wparams.InvRot2) { Kin.Rot[1] = new(0, 0, -1); } else { Kin.Rot[1] = new(0, 0, 1); }

                    if (wparams.IncludeKinSample)
                    {
                        Definition.DefaultStock.Type = ncStock.StockType.None;

                        axisD.Type = ncKinElement.ElementType.ROT_1;
                        axisD.Part.Position.Rotation.Z = 90;

                        axisCb.Type = ncKinElement.ElementType.ROT_2;
                        axisCb.Part.Position.Rotation.Z = 90;

                        Kin.Elements.Add(axisD);
                        Kin.Elements.Add(axisCb);
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds a single-word pattern: head, the word between two vAx pieces, the separator, then
        /// vAx and the value pattern. For example, the X entry's pattern is W.Head + vAx + X word +
        /// vAx + W.Separator + vAx + W.Value.
        /// </summary>
        private static string NEW_Wizard_Expression(string Preffix, ref WizardContext W)
        {
            return W.Head + Program._StringTable.vAx() + Preffix + Program._StringTable.vAx() + W.Separator + Program._StringTable.vAx() + W.Value;
        }
        /// <summary>
        /// Builds a word pattern with a fixed target: head, vAx, the prefix, vEqL, the separator,
        /// then vAx and Target instead of the shared value pattern.
        /// </summary>
        private static string NEW_Wizard_Expression(string Preffix, string Target, ref WizardContext W)
        {
            return W.Head + Program._StringTable.vAx() + Preffix + Program._StringTable.vEqL() + W.Separator + Program._StringTable.vAx() + Target;
        }
        /// <summary>
        /// Builds an assignment pattern. The word sits between vAx pieces, followed by the
        /// separator, vAssign, the separator again and vAssignEnd.
        /// </summary>
        private static string NEW_Wizard_Assignment(string Preffix, ref WizardContext W)
        {
            return W.Head + Program._StringTable.vAx() + Preffix + Program._StringTable.vAx() + W.Separator + Program._StringTable.vAssign() + W.Separator + Program._StringTable.vAssignEnd();
        }
        /// <summary>
        /// Builds the text a link uses to read a variable. The name appears twice: once after vDw
        /// and again after vDwBr, before vcDBr closes it.
        /// </summary>
        private static string NEW_Wizard_Variable(string Var, ref WizardContext W)
        {
            return W.Head + Program._StringTable.vDw() + Var + Program._StringTable.vDwBr() + Var + Program._StringTable.vcDBr();
        }
        /// <summary>
        /// Auto layout lets the runtime order the fields. The helpers take the struct by ref, so
        /// each call reads the caller's fields instead of a copy.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct WizardContext
        {
            /// <summary>
            /// Head, Separator and Value are fixed near the start of NEW_Wizard_Lexer and only read
            /// afterwards.
            /// </summary>
            public string Head;
            public string Separator;
            public string Value;
            /// <summary>
            /// This is the same list as M. AddVarToMacroLine writes through it.
            /// </summary>
            public List<ncLexerEntry> Entries;
        }
        /// <summary>
        /// Appends three links for one variable to the last entry in W.Entries. SetVar through vOn,
        /// SetVarName with the given comment text flagged false, and SetVarExpression built from
        /// vvarargequal + V + vDw2v. W.Entries must be set and non-empty before the call.
        /// </summary>
        private static void AddVarToMacroLine(string V, string Comment, ref WizardContext W)
        {
            W.Entries.Last().Links.Add(new(Program._StringTable.vOn(), ncLexerLink.CmdType.SetVar, true, 0));
            W.Entries.Last().Links.Add(new(Comment,  ncLexerLink.CmdType.SetVarName, false, 0));
            W.Entries.Last().Links.Add(new(Program._StringTable.vvarargequal() + V + Program._StringTable.vDw2v(), ncLexerLink.CmdType.SetVarExpression, true, 0));
        }
        #endregion

        /// <summary>
        /// Set from the string table by the plain constructor and from wparams.Name by the wizard
        /// constructor.
        /// </summary>
        public string Name;

        /// <summary>
        /// Holds the mode, home point, stock, offset tables, arc and coordinate settings that the
        /// wizard methods write.
        /// </summary>
        public ncMachineDef Definition;
        /// <summary>
        /// Its LexerEntries list is replaced as a whole by NEW_Wizard_Lexer.
        /// </summary>
        public ncLexer Lexer;
        /// <summary>
        /// Holds the rotation axes, origins, table flags and elements written by NEW_Wizard_Kin.
        /// </summary>
        public ncKin Kin;

        /// <summary>
        /// Creates an empty machine with a string-table name and new, unfilled parts.
        /// </summary>
        public ncMachine()
        {
            Name = Program._StringTable.NewMachine();
            Definition = new();
            Lexer = new();
            Kin = new();
        }
        /// <summary>
        /// The lexer is built before the kinematics. NEW_Wizard_Lexer may replace or resize
        /// wparams.ReMap, so the caller's WizardParams comes back with a full 13-slot array.
        /// </summary>
        public ncMachine(WizardParams wparams)
        {
            Name = wparams.Name;
            Definition = new();
            Lexer = new();
            Kin = new();

            NEW_Wizard_Lexer(wparams);
            NEW_Wizard_Kin(wparams);
        }
    }
}
