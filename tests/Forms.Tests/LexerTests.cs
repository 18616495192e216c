/*
 * Checks ncLexer, which turns a line both into coloured spans and into the commands the
 * interpreter reads. Wizard builds a lexer through ncMachine; Commands prints GetLineLinks'
 * parallel lists as command, or command=text when text was found; Entries reads GetLineStyleTable,
 * whose rows hold a start, a length and an entry index, and names the entries that matched. The
 * tests cover every wizard combination, an XML round trip of a machine, one line per dialect,
 * rotary words, the table's layout, link matching and how found text is hidden from later entries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BeldeNia;
using Xunit;
using static BeldeNia.ncMachine;

namespace Forms.Tests
{
    public class LexerTests
    {
        static ncLexer Wizard(WizardIsoType iso, WizardMachType type = WizardMachType.XYZ)
        {
            return new ncMachine(new WizardParams { IsoType = iso, MachType = type }).Lexer;
        }

        // What the parser gets for a line: its commands, with the text found when there is one
        static string Commands(ncLexer lexer, string line)
        {
            List<string> txt = new List<string>();
            List<ncLexerLink.CmdType> links = new List<ncLexerLink.CmdType>();
            lexer.GetLineLinks(line, ref txt, ref links);
            // The two lists are filled in step, so txt[i] is the text of links[i]; an empty text
            // prints the command alone.
            return string.Join(" ", links.Select((l, i) => txt[i] == "" ? l.ToString() : l + "=" + txt[i]));
        }

        // Names of the entries that colour a line
        static string Entries(ncLexer lexer, string line)
        {
            int[,] table = lexer.GetLineStyleTable(line);
            // Rows with entry -1 cover text no entry matched and are skipped.
            return string.Join("|", Enumerable.Range(0, table.GetLength(0)).Where(i => table[i, 2] >= 0).Select(i => lexer.LexerEntries[table[i, 2]].CmdName));
        }

        [Fact]
        public void WizardBuildsEveryDialectAndMachineTypeAndAMachineRoundTripsThroughXml()
        {
            foreach (WizardIsoType iso in Enum.GetValues(typeof(WizardIsoType)))
            {
                foreach (WizardMachType type in Enum.GetValues(typeof(WizardMachType)))
                {
                    ncMachine built = new ncMachine(new WizardParams { IsoType = iso, MachType = type, IncludeKinSample = true });
                    Assert.NotEmpty(built.Lexer.LexerEntries);
                    // CL_DATA_FILE gets a single offset table and every other dialect seven: Main
                    // and G54 to G59.
                    Assert.Equal(iso == WizardIsoType.CL_DATA_FILE ? 1 : 7, built.Definition.OffsetTables.Count);
                    Assert.Equal(iso == WizardIsoType.GCODE_BMACROS, built.Lexer.ForceLineEntry);
                    // Lathe types are expected to have no kinematic elements and every other type
                    // at least one.
                    Assert.Equal(type.ToString().StartsWith("LATHE"), built.Kin.Elements.Count == 0);
                }
            }

            ncMachine machine = new ncMachine(new WizardParams { IsoType = WizardIsoType.GCODE_BMACROS, MachType = WizardMachType.XYZAC_TABLE_TABLE, IncludeKinSample = true });
            XmlSerializer xml = new XmlSerializer(typeof(ncMachine));
            StringWriter text = new StringWriter();
            xml.Serialize(text, machine);
            // The machine is serialized to text and read back in memory; the checks that follow
            // compare behaviour, not XML: the same commands for one line, the same colours, parts,
            // offset names, mode and home Z of 150.
            ncMachine back = (ncMachine)xml.Deserialize(new StringReader(text.ToString()));

            string line = "N5 G65 P9010 A1. X10 (CALL)";
            Assert.Equal(Commands(machine.Lexer, line), Commands(back.Lexer, line));
            Assert.Equal(machine.Lexer.LexerEntries.Select(e => e.Color.ToArgb()), back.Lexer.LexerEntries.Select(e => e.Color.ToArgb()));
            Assert.Equal(machine.Kin.Elements.Select(e => e.Part.StlFileName + e.Type), back.Kin.Elements.Select(e => e.Part.StlFileName + e.Type));
            Assert.Equal(new[] { "Main", "G54", "G55", "G56", "G57", "G58", "G59" }, back.Definition.OffsetTables.Select(o => o.Name));
            Assert.Equal((ncMove.KinMode.FiveAxisTableTable, 150.0), (back.Definition.Mode, back.Definition.HomePosXYZ.Z));
        }

        [Theory]
        [InlineData(WizardIsoType.GCODE_LIGHT, WizardMachType.XYZ, "N50 G02 X20. Y0 I5 J0 F150 (ARC X5)",
            "BLOCK NUMBER|G2 CW|X|Y|I|J|F|COMMENT", "BlockNumber=50 CircularCW AxisX=20. AxisY=0 ArcCenterX=5 ArcCenterY=0 SetFeedRate=150 None")]
        [InlineData(WizardIsoType.GCODE_EXTENDED, WizardMachType.XYZ, "G99 G83 X20 Y10 Z-10 R2 L2 M98 P1000",
            "G99 RETRACT R|G73-G89 DRILL CYCLE|X|Y|Z|R|L|M98 SUB CALL|P", "DrillCycleRetractionR DrillCycle AxisX=20 AxisY=10 AxisZ=-10 " +
            "ArcRadius=2 RotateAngle=2 DrillCycleRetractionValue=2 SubRepetitions=2 DrillCycleRepetitions=2 SubCall SubName=1000 ScaleUniform=1000")]
        [InlineData(WizardIsoType.GCODE_BMACROS, WizardMachType.XYZ, "IF [#1 GT 10] GOTO 100",
            "IF|GOTO", "ControlIf ControlCondition=[#1 GT 10] ControlEndAtLineEnd NextIsExpression Goto=100")]
        [InlineData(WizardIsoType.CL_DATA_FILE, WizardMachType.XYZ, "GOTO/10.0,20.0,5.0,0.0,0.0,1.0",
            "GOTO", "RapidOrLinear=^ AxisX=10.0 AxisY=20.0 AxisZ=5.0 Rot1=0.0 Rot2=0.0 Rot3=1.0 Linear=^")]
        [InlineData(WizardIsoType.TCP, WizardMachType.PLASMA_XYZAB, "G41.1 G1 X10 A15 B-10",
            "G41.1/G42.1 TANGENT ON|G1 LINEAR|X|A|B", "StartTangentTracking Linear AxisX=10 SetBevel SetBevelAngleA=15 SetBevel SetBevelAngleB=-10")]
        public void EachDialectTokenisesALineOfThatDialect(WizardIsoType iso, WizardMachType type, string line, string entries, string commands)
        {
            ncLexer lexer = Wizard(iso, type);
            Assert.Equal(entries, Entries(lexer, line));
            Assert.Equal(commands, Commands(lexer, line));
        }

        // A head-head machine's first rotary letter drives Rot1 and its second Rot2, in numbers and in macros alike
        [Theory]
        [InlineData(WizardMachType.XYZAC_HEAD_HEAD, "G1 A10 C20", "G1 A#1 C#2")]
        [InlineData(WizardMachType.XYZBC_HEAD_HEAD, "G1 B10 C20", "G1 B#1 C#2")]
        public void MacroRotaryWordsDriveTheSameAxisAsNumbers(WizardMachType type, string numbers, string macros)
        {
            // XYZAC and XYZBC head-head types have different first letters, A and B, yet both must
            // reach Rot1.
            ncLexer lexer = Wizard(WizardIsoType.GCODE_BMACROS, type);
            Assert.Contains("Rot1=10", Commands(lexer, numbers));
            Assert.Contains("Rot2=20", Commands(lexer, numbers));
            Assert.Contains("Rot1=#1", Commands(lexer, macros));
            Assert.Contains("Rot2=#2", Commands(lexer, macros));
        }

        [Fact]
        public void StyleTableCoversTheLineInOrderWithMinusOneWhereNoEntryMatched()
        {
            ncLexer lexer = Wizard(WizardIsoType.GCODE_LIGHT);
            int linear = lexer.LexerEntries.FindIndex(e => e.CmdName == "G1 LINEAR");
            int x = lexer.LexerEntries.FindIndex(e => e.CmdName == "X");
            // "G1 X10 Q5" gives four rows: G1 at 0 for 2, a space at 2 for 1 with -1, X10 at 3 for
            // 3, and " Q5" at 6 for 3 with -1, since no entry matches Q.
            Assert.Equal(new[] { 0, 2, linear, 2, 1, -1, 3, 3, x, 6, 3, -1 }, lexer.GetLineStyleTable("G1 X10 Q5").Cast<int>());
            // An empty line gives no rows, and the table has three columns even when nothing
            // matched.
            Assert.Equal(new[] { 0, 3 }, new[] { lexer.GetLineStyleTable("").GetLength(0), lexer.GetLineStyleTable("Q5").GetLength(1) });
        }

        [Fact]
        public void LinksGiveTheNthMatchOrTheirOwnTextAndNothingWhenTheMatchIsMissing()
        {
            ncLexer lexer = new ncLexer();
            // The constructor is expected to create Links[0], the AxisY link with index 1, so the
            // two links added below become Links[1] and Links[2].
            lexer.LexerEntries.Add(new ncLexerEntry(Color.Black, "GOTO", "GOTO/.*", "[0-9.]+", ncLexerLink.CmdType.AxisY, true, 1));
            lexer.LexerEntries[0].Links.Add(new ncLexerLink("7", ncLexerLink.CmdType.ToolCallByNumber, false, 0));
            lexer.LexerEntries[0].Links.Add(new ncLexerLink("[0-9.]+", ncLexerLink.CmdType.AxisZ, true, 2));

            // In "GOTO/1,2.5" the numbers are "1" at 5 and "2.5" at 7; index 1 picks the second,
            // 2.5; the "7" link reports its own text; index 2 finds no third number, so AxisZ is
            // left out entirely.
            Assert.Equal("AxisY=2.5 ToolCallByNumber=7", Commands(lexer, "GOTO/1,2.5"));
            Assert.Equal(new[] { 7, 3 }, lexer.LexerEntries[0].Links[0].GetMatch("GOTO/1,2.5"));
            // A missing match gives start 0 and length 0 rather than an error.
            Assert.Equal(new[] { 0, 0 }, lexer.LexerEntries[0].Links[2].GetMatch("GOTO/1,2.5"));
        }

        [Fact]
        public void TextFoundIsHiddenFromLaterEntriesUnlessKeptOrTheLineIsForced()
        {
            ncLexer lexer = new ncLexer();
            lexer.LexerEntries.Add(new ncLexerEntry(Color.Red, "X", "X[0-9]+"));
            lexer.LexerEntries.Add(new ncLexerEntry(Color.Blue, "XY", "X[0-9]+ Y[0-9]+"));
            // X consumes "X1", so XY's pattern no longer finds "X1 Y2" and only X colours the
            // line.
            Assert.Equal("X", Entries(lexer, "X1 Y2"));
            lexer.LexerEntries[0].KeepIfFound = true;
            Assert.Equal("XY", Entries(lexer, "X1 Y2"));
            lexer.LexerEntries[0].KeepIfFound = false;
            lexer.ForceLineEntry = true;
            Assert.Equal("XY", Entries(lexer, "X1 Y2"));

            // The macro call sees the P and R words that the entries before it find
            ncLexer macros = Wizard(WizardIsoType.GCODE_BMACROS);
            string call = "N5 G65 P9010 A1. R5 (CALL)";
            Assert.Equal("BLOCK NUMBER|G65 MACRO CALL|COMMENT", Entries(macros, call));
            // ForceLineEntry is on for this dialect, so G65 still matches after P and R were
            // found, and A1. becomes #1 = 1.
            Assert.Contains("SetVarName=#1 SetVarExpression=1. ", Commands(macros, call));
            macros.ForceLineEntry = false;
            // With forcing off, the G65 entry fails once P and R have been found, and a generic G
            // CODE entry and the P and R entries colour the line instead.
            Assert.Equal("BLOCK NUMBER|G CODE|P|R|COMMENT", Entries(macros, call));
        }
    }
}
