/*
 * Runs short programs through ncJob.Process on a machine built from WizardParams and checks the
 * resulting move list: modal words carried between lines, arcs, work offsets and frames,
 * subprograms and macro control flow, expression rules, drill cycles, APT circles and bevel heads,
 * tool compensation and progress sums. Run builds the machine, lets a test change its Definition
 * before the job is processed, and returns MoveList; Ends and Point turn moves into strings that
 * compare exactly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using BeldeNia;
using Xunit;
using static BeldeNia.ncMachine;

namespace Forms.Tests
{
    public class InterpreterTests
    {
        /// <summary>
        /// setup runs after the machine is built and before Process, so a changed conversion factor
        /// or offset applies to the whole program.
        /// </summary>
        static List<ncMove> Run(string text, WizardIsoType iso = WizardIsoType.GCODE_EXTENDED, WizardMachType type = WizardMachType.XYZ, Action<ncMachineDef> setup = null)
        {
            ncMachine machine = new ncMachine(new WizardParams { IsoType = iso, MachType = type });
            setup?.Invoke(machine.Definition);
            ncJob job = new ncJob { Text = text };
            job.Process(machine);
            return job.MoveList;
        }

        internal static string Point(ncCoord c)
        {
            // Three decimals, with anything within 5E-4 of zero printed as 0: -0.0002 gives "0"
            // rather than "-0", and 15.70796 gives "15.708".
            return string.Join(",", new[] { c.X, c.Y, c.Z }.Select(v => (Math.Abs(v) < 5E-4 ? 0 : v).ToString("0.###", CultureInfo.InvariantCulture)));
        }

        static string Ends(IEnumerable<ncMove> moves)
        {
            return string.Join("|", moves.Select(m => Point(m.P)));
        }

        [Fact]
        public void ModalStateAndConversionsCarryFromLineToLine()
        {
            // G91 makes X incremental and ConversionFactorX 2 doubles it: X10 lands at 20, the
            // second X10 at 40, while Z-2 is not scaled; G4 P2000 adds no move, so five moves come
            // out of six lines.
            List<ncMove> moves = Run("N5 G91 G0 X10 Y5 S900 T4\nX10\nN7 G1 Z-2 F300\nG90 X0\nG4 P2000\nY0", WizardIsoType.GCODE_LIGHT,
                setup: d => { d.ConversionFactorX = 2; d.DefaultRapidSpeed = 6000; });

            Assert.Equal("20,5,0|40,5,0|40,5,-2|0,5,-2|0,0,-2", Ends(moves));
            // Block is 0 on lines without an N word, and G1's feed of 300 stays modal through the
            // dwell.
            Assert.Equal("Rapid 6000 5|Rapid 6000 0|Linear 300 7|Linear 300 0|Linear 300 0", string.Join("|", moves.Select(m => m.Type + " " + m.F + " " + m.Block)));
            Assert.All(moves, m => Assert.Equal((900.0, 4), (m.S, m.ToolNb)));
            // The last move covers 5 at feed 300, 60 * 5 / 300 = 1, and the expected 1 + 2 shows
            // the P2000 dwell counted as 2 on the move after it.
            Assert.Equal(60.0 * 5 / 300 + 2, moves[4].MoveTime, 9);//Feed time and the dwell before it
        }

        [Fact]
        public void ArcCentresComeFromIJKInTheirModeOrFromR()
        {
            // Incremental I-10 J0 from 10,0 gives a centre of 0,0; G90.1 makes I0 J0 absolute,
            // also 0,0; R-10 takes the long way round, centre 10,10; I-9 gives 1,0, which is 9
            // from the start but about 10.05 from the end, and the expected 0.5,0.5 lies on y = x,
            // equally far from both ends.
            List<ncMove> moves = Run("G0 X10 Y0\nG3 X0 Y10 I-10 J0\nG2 X10 Y0 I0 J0\nG90.1 G3 X0 Y10 I0 J0\nG91.1 G2 X10 Y0 R-10\n" +
                "G3 X0 Y10 I-9 J0\nG0 X10 Y0 Z0\nG18 G3 X0 Z-10 I-10 K0\nG17 G2 I-10");

            Assert.Equal("CircularCCW 0,0,0|CircularCW 0,0,0|CircularCCW 0,0,0|CircularCW 10,10,0|CircularCCW 0.5,0.5,0|CircularCCW 0,0,0|CircularCW -10,0,-10",
                string.Join("|", moves.Where(m => m.Type >= ncMove.MoveType.CircularCW).Select(m => m.Type + " " + Point(m.C))));
            // A quarter circle of radius 10 is 15.708, the R-10 arc three quarters of it, 47.124,
            // and G17 G2 I-10 with no end point a full circle, 62.832.
            Assert.Equal(new[] { 15.708, 15.708, 15.708, 47.124, 15.708, 62.832 }, new[] { 1, 2, 3, 4, 7, 8 }.Select(i => Math.Round(moves[i].Length, 3)));
            // G18 selects the XZ plane, so I-10 K0 from X10 Z0 turns about the origin with radius
            // 10.
            Assert.Equal((ncMove.WorkingPlane.XZ, "0,1,0", 10.0), (moves[7].WorkPlane, Point(moves[7].a), moves[7].R));
            Assert.True(double.IsNaN(moves[0].C.X));
        }

        [Fact]
        public void OffsetsAndFramesMoveTheProgramButNotTheTool()
        {
            List<ncMove> moves = Run("G55 G0 X0 Y0 Z0\nG52 X10\nG0 X0\nG52 X0\nG92 X0 Y0\nG0 X5\nG92.1\nG68 X0 Y0 R90\nG1 X10 Y0 F100\n" +
                "G69 G51 X0 Y0 P2\nG1 X10 Y5\nG50\nG53 G0 Z0\nG28 Z0\nG0 X0 Y0\nG28.1\nG0 X10\nG30 X20 Y0",
                setup: d => { d.OffsetTables[2].XYZ = new ncCoord(100, 50, 0); d.ReferenceShift.XYZ.Z = 5; d.HomePosXYZ = new ncCoord(0, 0, 200); });

            // G55 is OffsetTables[2], so program 0,0,0 lands at 100,50 with Z raised 5 by the
            // reference shift; G52 X10 puts X0 at 110; G92 X0 at 110 sends X5 to 115; G68 R90
            // turns X10 Y0 into 100,60; G51 P2 doubles X10 Y5 to 120,60; G53 Z0 is Z 0 unshifted
            // and G28 Z0 goes to the home Z of 200; G28.1 adds no move, and G30 gives two moves,
            // 120,50,200 then 100,50,200.
            Assert.Equal("100,50,5|110,50,5|115,50,5|100,60,5|120,60,5|120,60,0|120,60,200|100,50,200|110,50,200|120,50,200|100,50,200", Ends(moves));
            // The first move is expected to start from the home position set in setup.
            Assert.Equal("0,0,200", Point(moves[0].P0));
        }

        [Fact]
        public void SubprogramsRunWhenCalledAndLoopsAndJumpsFollowTheirConditions()
        {
            // The WHILE loop runs twice and each M98 L2 runs O2000 twice, giving X1 to X4; the IF
            // jump skips X999; G65 binds A5 and B[2 * 3] to #1 = 5 and #2 = 6, so X is 11 and Y is
            // #5001 - 1 = 4 - 1 = 3; back in the main program #1 is 7 again.
            List<ncMove> moves = Run("O0001\n#1 = 7\n#100 = 0\nWHILE [#100 LT 2] DO1\nM98 P2000 L2\n#100 = #100 + 1\nEND1\nIF [#100 EQ 2] GOTO 80\nG1 X999\n" +
                "N80 G65 P3000 A5 B[2 * 3]\nG0 X#1\nM30\nO2000\nG91 G1 X1 F100\nG90\nM99\nO3000\nG1 X[#1 + #2] Y[#5001 - 1]\nM99", WizardIsoType.GCODE_BMACROS);

            Assert.Equal("1,0,0|2,0,0|3,0,0|4,0,0|11,3,0|7,3,0", Ends(moves));
            // Line counts from zero: the subprogram's G91 G1 X1 is the fourteenth line, 13.
            Assert.Equal(new[] { 13, 13, 13, 13, 17, 10 }, moves.Select(m => m.Line));
            // Each move carries only the variables set since the move before it, so the moves that
            // follow without a new assignment have an empty list.
            Assert.Equal("#1=7 #100=0||#100=1||#100=2 #1=5 #2=6|", string.Join("|", moves.Select(m => string.Join(" ", m.Vars.Select(v => v.Name + "=" + v.Value)))));
        }

        [Fact]
        public void MacroExpressionsFollowFanucRules()
        {
            // Worked: 1 + 2 * 3 = 7; SIN[30] is in degrees, 0.5, and ATAN[1]/[-1] is the
            // two-argument form, 135; 7 MOD 3 + FIX[-1.5] + ROUND[2.5] = 1 - 1 + 3; #107 is never
            // set, so #106 = 1, and #107 equals the vacant #0 while #106 NE 1 is 0, so #108 = 1.
            List<ncMove> moves = Run("#101 = 1 + 2 * 3\n#102 = [1 + 2] * 3\n#103 = SIN[30] + ATAN[1]/[-1]\n#104 = [7 MOD 3] + FIX[-1.5] + ROUND[2.5]\n" +
                "#105 = [#101 GT 6] AND [#102 LE 8] OR [SQRT[4] EQ 2]\n#106 = #107 + 1\n#108 = [#107 EQ #0] + [#106 NE 1]\nG1 X#106", WizardIsoType.GCODE_BMACROS);

            Assert.Equal(new[] { 7, 9, 135.5, 3, 1, 1, 1 }, moves.Single().Vars.Select(v => Math.Round((double)v.Value, 9)));
        }

        [Fact]
        public void DrillCycleReturnsToItsLevelsAndRepeatsIncrementally()
        {
            // G98 returns to the starting Z of 20; under G91 the second cycle's R-15 is taken from
            // 20, giving 5, and Z-4 from R, giving 1, and G99 returns only to R; L2 repeats X10
            // twice, to 20 and 30.
            List<ncMove> moves = Run("G0 X0 Y0 Z20\nG98 G81 X10 Y0 Z-5 R2 F50\nG91 G99 X10 Z-4 R-15 L2\nG80 G90 G0 Z20");

            Assert.Equal("0,0,20|10,0,20|10,0,2|10,0,-5|10,0,20|20,0,20|20,0,5|20,0,1|20,0,5|30,0,5|30,0,1|30,0,5|30,0,20", Ends(moves));
            Assert.Equal("RRRLRRRLRRLRR", string.Concat(moves.Select(m => m.Type.ToString()[0])));
        }

        [Fact]
        public void AptCirclesTurnAboutTheirAxisAndBevelHeadsFollowThePath()
        {
            // RAPID applies to the next GOTO only, so the second is Linear; CIRCLE names centre
            // 0,0,0, axis 0,0,1 and radius 10, and GOTO/0,10,0 then sweeps a quarter turn, 15.708.
            List<ncMove> apt = Run("RAPID\nGOTO/10,0,5\nGOTO/10,0,0\nCIRCLE/0,0,0,0,0,1,10\nGOTO/0,10,0", WizardIsoType.CL_DATA_FILE);
            Assert.Equal("Rapid Linear CircularAPT", string.Join(" ", apt.Select(m => m.Type)));
            Assert.Equal(("0,0,0", "0,0,1", ncMove.WorkingPlane.CUSTOM, 15.708), (Point(apt[2].C), Point(apt[2].a), apt[2].WorkPlane, Math.Round(apt[2].Length, 3)));

            List<ncMove> bevel = Run("G1 X10 A20 F1000\nG41.1 G3 X20 Y10 I0 J10\nG40.1 G1 X20 Y20 A0 B45", WizardIsoType.TCP, WizardMachType.PLASMA_XYZAB);
            // Each move prints KinOffset then AxisFormat for tilt and azimuth: A20 moves tilt from
            // 0 to 20, the tangential arc from 10,0 about 10,10 turns azimuth from 90 to 180, and
            // B45 sets it back to an absolute 45.
            Assert.Equal("0>20 0>0 Absolute|20>20 90>180 Tangential|20>0 180>45 Absolute", string.Join("|", bevel.Select(m =>
                Math.Round(m.KinOffset.Tilt * 180 / Math.PI) + ">" + Math.Round(m.AxisFormat.Tilt * 180 / Math.PI) + " " +
                Math.Round(m.KinOffset.Azimuth * 180 / Math.PI) + ">" + Math.Round(m.AxisFormat.Azimuth * 180 / Math.PI) + " " + m.AxisFormat.Kind)));
            // 0.342 and 0.94 are the sine and cosine of the 20 degree tilt, and the centre 10,10
            // lies in -X from the arc's end at 20,10.
            Assert.Equal("-0.342,0,0.94", Point(bevel[1].A));//Tool direction at the arc's end: tilted towards its centre
        }

        [Fact]
        public void ToolsCompensateTablesLengthenTurnsAndProgressAddsUp()
        {
            ncMachine machine = new ncMachine(new WizardParams { IsoType = WizardIsoType.GCODE_EXTENDED });
            ncJob job = new ncJob { Text = "T1\nG0 X0 Y0\nG42 G1 X10 F100\nG1 Y10\nG40 G1 X20" };
            job.Process(machine);
            // The tool list is set after Process and still changes the moves; T1 selects this
            // tool, number 1.
            job.UpdateToolList(new List<ncTool> { new ncTool("cutter", 1, Color.Red, 20, 2, "", new ncHolder(Color.Red, 5, "")) });
            Assert.Equal("0>0 1|0>2 1.157|2>2 1|2>0 1", string.Join("|", job.MoveList.Select(m => m.RO0 + ">" + m.RO + " " + Math.Round(m.TE, 3))));
            // 25 is the tool's 20 plus its holder's 5, on every move, including the one before any
            // compensation word.
            Assert.All(job.MoveList, m => Assert.Equal(25, m.KinCompensation.Z));

            List<ncMove> turn = Run("G0 X0 Y10 Z0\nG1 A90 F100", type: WizardMachType.XYZA_TABLE);
            // XYZA_TABLE turns the point 0,10,0 about the A axis: 90 degrees at radius 10 is 10 *
            // PI / 2.
            Assert.Equal(Math.PI * 5, turn[1].Length, 0.01);//A quarter turn at radius 10
            // The sum adds the 10 of rapid travel, timed at 10000 per minute, to the turn at feed
            // 100.
            Assert.Equal(60.0 * 10 / 10000 + 60 * turn[1].Length / 100, turn[1].ProgressTime, 9);
            // After the last move, ProgressLength is the 10 of the rapid plus the turn, and
            // Progress is 100.
            Assert.Equal((10 + turn[1].Length, 100.0), (turn[1].ProgressLength, turn[1].Progress));
        }
    }
}
