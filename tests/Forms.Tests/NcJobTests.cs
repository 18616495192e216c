/*
 * Runs whole part programs through ncJob, both synchronously and on the background path, and
 * checks the moves, feeds, tools and events it produces. The first test traces a program with a
 * work offset, a subprogram called twice in incremental mode and a drill cycle, down to each
 * move's endpoint. The second checks the event sequence of a normal run, a killed run and a
 * failing run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BeldeNia;
using Xunit;
using static BeldeNia.ncMachine;

namespace Forms.Tests
{
    public class NcJobTests
    {
        [Fact]
        public void ProcessGivesTheMovesOfAProgramWithASubprogramCalledTwiceAndADrillCycle()
        {
            ncMachine machine = new ncMachine(new WizardParams { IsoType = WizardIsoType.GCODE_EXTENDED });
            // G54 in the program picks up this offset, so every X below is shifted by 100.
            machine.Definition.OffsetTables[1].XYZ = new ncCoord(100, 0, 0);
            ncJob job = new ncJob { Text = "N10 G90 G54 T2 M6\r\nN20 G0 X0 Y0 Z10\r\nN30 M98 P1000 L2\r\nN40 G99 G81 X50 Y10 Z-5 R2 F50\r\n" +
                "N50 G80 G0 Z10\r\nN60 M30\r\nO1000\r\nG91 G1 X10 F100\r\nG3 X10 Y10 I0 J10\r\nG90\r\nM99" };
            job.Process(machine);

            Assert.Equal("1 Rapid 100,0,10|7 Linear 110,0,10|8 CircularCCW 120,10,10|7 Linear 130,10,10|8 CircularCCW 140,20,10|" +
                "3 Rapid 150,10,10|3 Rapid 150,10,2|3 Linear 150,10,-5|3 Rapid 150,10,2|4 Rapid 150,10,10",
                string.Join("|", job.MoveList.Select(m => m.Line + " " + m.Type + " " + InterpreterTests.Point(m.P))));
            // The second arc runs from (130,10) to (140,20) with I0 J10, so its centre is (130,20)
            // and its radius 10.
            Assert.Equal("130,20,10 10", InterpreterTests.Point(job.MoveList[4].C) + " " + job.MoveList[4].R);
            // Rapids are expected at 10000, the subprogram's moves keep F100, and the drill feed
            // is the cycle's F50.
            Assert.Equal(new[] { 10000.0, 100, 100, 100, 100, 10000, 10000, 50, 10000, 10000 }, job.MoveList.Select(m => m.F));
            Assert.Equal(new[] { 2 }, job.ToolList.Select(t => t.Nb));

            // A job with no text still processes and yields no moves.
            ncJob empty = new ncJob();
            empty.Process(machine);
            Assert.Empty(empty.MoveList);
        }

        [Fact]
        public void ProcessAsyncRaisesItsEventsAndStopsWhenKilled()
        {
            // No synchronization context is set, so nothing here relies on a UI message loop;
            // completion is polled with SpinUntil instead.
            SynchronizationContext.SetSynchronizationContext(null);
            ncMachine machine = new ncMachine(new WizardParams());
            List<string> events = new List<string>();
            ncJob job = Observed(new ncJob { Text = "G0 X1\r\nG1 X2\r\nG1 X3" }, events);
            job.ProcessAsync(machine);
            Assert.True(SpinWait.SpinUntil(() => events.Contains("end"), 10000));
            // Progress events may repeat, so only their distinct order is compared.
            Assert.Equal(new[] { "start", "parsing", "computing", "end" }, events.Distinct());
            Assert.Equal(3, job.MoveList.Count);

            events.Clear();
            ncJob killed = Observed(new ncJob { Text = job.Text }, events);
            // Setting State to Killed on the first parsing report stops the run before computing,
            // so neither computing nor end is raised and no moves are kept.
            killed.ReportProgressParsing += (s, e) => killed.State = ncJob.LoadState.Killed;
            killed.ProcessAsync(machine);
            Assert.True(SpinWait.SpinUntil(() => events.Contains("killed"), 10000));
            Assert.Equal(new[] { "start", "parsing", "killed" }, events);
            Assert.Empty(killed.MoveList);

            events.Clear();
            ncJob failed = Observed(new ncJob { Text = job.Text }, events);
            // A machine without a lexer makes processing fail; the run must still finish,
            // reporting killed as its last event.
            failed.ProcessAsync(new ncMachine { Lexer = null });
            Assert.True(SpinWait.SpinUntil(() => events.Contains("killed") || events.Contains("end"), 10000));
            Assert.Equal("killed", events.Last());
        }

        /// <summary>
        /// Wires every job event to append a fixed tag to the shared list, so a test can compare
        /// the order in which events were raised.
        /// </summary>
        static ncJob Observed(ncJob job, List<string> events)
        {
            job.StartProcessing += (s, e) => events.Add("start");
            job.ReportProgressParsing += (s, e) => events.Add("parsing");
            job.ReportProgressComputing += (s, e) => events.Add("computing");
            job.EndProcessing += (s, e) => events.Add("end");
            job.ProcessKilled += (s, e) => events.Add("killed");
            return job;
        }
    }
}
