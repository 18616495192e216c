/*
 * Hosts ncView in a real Windows Forms window and drives it as an application would: start it,
 * load a short program, then navigate, query, export and reload machines. Loading completes
 * through the FileLoaded event, so each load waits on that event while pumping window messages.
 * Tests use the helpers in the order Started, then Loaded, with Pump underneath both.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using BeldeNia;
using GarnoRen;
using Xunit;

namespace Forms.Tests
{
    // The viewer control as a host drives it: in a window, started, a program loaded.
    [Collection("Windows Forms")]
    public class NcViewTests
    {
        /// <summary>
        /// Five lines, 0 to 4: a rapid to Z5, a plunge at F100, a cut to X40 at F600, a clockwise
        /// arc to (60,20) around (40,20), and M30.
        /// </summary>
        const string Gcode = "G90 G0 X0 Y0 Z5\nG1 Z-1 F100\nG1 X40 F600\nG2 X60 Y20 I0 J20\nM30";

        /// <summary>
        /// The host is shown before Start, and a fixed 200 ms pump, whose condition is never true,
        /// lets start-up messages run before the program loads.
        /// </summary>
        static ncView Started(Form host, string key = "")
        {
            ncView view = new ncView { Dock = DockStyle.Fill };
            host.Controls.Add(view);
            host.Show();
            view.Start(key);
            Pump(() => false, 200);
            Loaded(view, () => view.LoadFile(Gcode));
            return view;
        }

        // Runs the action, then pumps the window's messages until the viewer raises FileLoaded
        static void Loaded(ncView view, Action load)
        {
            bool loaded = false;
            EventHandler handler = (s, e) => loaded = true;
            view.FileLoaded += handler;
            load();
            Pump(() => loaded, 10000);
            // Removing the handler keeps later loads on the same view from setting this call's
            // flag.
            view.FileLoaded -= handler;
            Assert.True(loaded);
        }

        /// <summary>
        /// Polls done every 10 ms while processing window messages and gives up after ms
        /// milliseconds without failing; callers assert on the result afterwards.
        /// </summary>
        static void Pump(Func<bool> done, int ms)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void GotoLineSelectsTheMoveOfThatLineAndGetValueReadsIt()
        {
            using (Form host = new Form())
            {
                ncView view = Started(host);
                int selectedLine = -2;
                view.SelectionChanged += (s, e) => selectedLine = e.Line;
                // Five moves give a highest id of 4, and CurrentId -1 means nothing is selected
                // yet.
                Assert.Equal(4, view.JobMaxId);
                Assert.Equal(-1, view.CurrentId);

                view.GotoLine(3);
                Assert.Equal(3, selectedLine);
                Assert.Equal(3, view.CurrentLine);
                // TYPE reports one below the MoveType enum value, so the arc reads as CircularCW -
                // 1.
                Assert.Equal((int)ncMove.MoveType.CircularCW - 1, view.GetValue(ncView.ValueType.TYPE));
                // Target (60,20), origin (40,0), centre (40,20) and radius 20: the centre is the
                // start plus I0 J20.
                Assert.Equal(new object[] { 60.0, 20.0, 40.0, 0.0, 40.0, 20.0, 20.0 }, new[] {
                    view.GetValue(ncView.ValueType.TARGET_X), view.GetValue(ncView.ValueType.TARGET_Y),
                    view.GetValue(ncView.ValueType.ORIGIN_X), view.GetValue(ncView.ValueType.ORIGIN_Y),
                    view.GetValue(ncView.ValueType.ARC_CENTER_X), view.GetValue(ncView.ValueType.ARC_CENTER_Y),
                    view.GetValue(ncView.ValueType.ARC_RADIUS) });

                view.Previous();
                Assert.Equal(2, view.CurrentLine);
                Assert.Equal(40.0, view.GetValue(ncView.ValueType.CURRENT_X));
            }
        }

        [Fact]
        public void GcodeExportWritesTheComputedMoves()
        {
            using (Form host = new Form())
            {
                ncView view = Started(host);
                // The export writes a T0 tool change first, spells out every axis on each move and
                // adds K0 to the arc; M30 is not written.
                Assert.Equal("T0 M06\r\nG00 X0 Y0 Z5\r\nG01 X0 Y0 Z-1 F100\r\nG01 X40 Y0 Z-1 F600\r\nG02 X60 Y20 Z-1 I0 J20 K0\r\n",
                    view.GetStringExportGCODE());
            }
        }

        [Fact]
        public void AnExportedMachineEditedLoadsBackAndABrokenOneGivesTheDefault()
        {
            string file = Path.GetTempFileName();
            try
            {
                using (Form host = new Form())
                {
                    ncView view = Started(host);
                    // The machine goes out as XML, is edited through the same serializer and is
                    // written back with ConversionFactorX set to 2.
                    view.ExportCurrentMachine(file);
                    XmlSerializer serializer = new XmlSerializer(typeof(ncMachine));
                    ncMachine machine;
                    using (StreamReader reader = new StreamReader(file)) machine = (ncMachine)serializer.Deserialize(reader);
                    machine.Definition.ConversionFactorX = 2;
                    using (StreamWriter writer = new StreamWriter(file)) serializer.Serialize(writer, machine);

                    Loaded(view, () => view.LoadMachine(file));
                    view.GotoLine(2);
                    Assert.Equal(80.0, view.GetValue(ncView.ValueType.TARGET_X));

                    // A truncated file cannot be deserialized, and the view falls back to the
                    // default machine, so X reads 40 again.
                    File.WriteAllText(file, "<ncMachine><Definition>");
                    Loaded(view, () => view.LoadMachine(file));
                    view.GotoLine(2);
                    Assert.Equal(40.0, view.GetValue(ncView.ValueType.TARGET_X));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void CheckLicenseRefusesWhateverTheKeyAndBackground()
        {
            using (Form host = new Form())
            {
                // Start is given an arbitrary key; CheckLicense returns 1 with it, and again after
                // the bottom background colour changes.
                ncView view = Started(host, "0123-4567-89AB-CDEF");
                Color bottom = view.BackGroundColorBot;
                try
                {
                    Assert.Equal(1, view.CheckLicense());
                    view.BackGroundColorBot = Color.FromArgb(255, 128, 128);
                    Assert.Equal(1, view.CheckLicense());
                }
                finally
                {
                    // The original colour is restored even if an assertion fails.
                    view.BackGroundColorBot = bottom;
                }
            }
        }
    }
}
