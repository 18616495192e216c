/*
 * Reads an NC program, turns its text into a move list using a machine's lexer and definition, and
 * then derives the tool list, kinematics and axis values for those moves. ProcessInternal runs the
 * pipeline: parse, build moves, optional line filter, tools, kinematics, axes, and reverse
 * kinematics. Process runs it on the calling thread, and ProcessAsync runs it on a
 * BackgroundWorker. The State field is shared between the caller and the worker. Setting it to
 * Killed makes the two progress handlers set the kill flag on the parser's or the move list's
 * progress args.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

namespace BeldeNia
{
    public class ncJob
    {
        /// <summary>
        /// Killed is set either from outside to stop a run, or by ProcessAsync when the worker ends
        /// with an error.
        /// </summary>
        public enum LoadState { Queued, Parsing, Computing, Completed, Killed }
        public delegate void ReportProgressParsingEventHandler(object source, ReportProgressParsingEventArgs e);
        public delegate void ReportProgressComputingEventHandler(object source, ReportProgressComputingEventArgs e);

        public string FileName = String.Empty;
        public string Text = String.Empty;
        public LoadState State = LoadState.Queued;
        public List<ncMove> MoveList = new List<ncMove>();
        public List<ncTool> ToolList = new List<ncTool>();
        public List<ncPart> PartList = new List<ncPart>();
        public ncStock Stock = new ncStock();

        public event System.EventHandler StartProcessing;
        public event System.EventHandler EndProcessing;
        public event System.EventHandler ProcessKilled;
        public event ReportProgressParsingEventHandler ReportProgressParsing;
        public event ReportProgressComputingEventHandler ReportProgressComputing;

        public class ReportProgressParsingEventArgs : System.EventArgs
        {
            public int progress;
            internal ReportProgressParsingEventArgs(int progress)
            { this.progress = progress; }
        }

        public class ReportProgressComputingEventArgs : System.EventArgs
        {
            public int progress;
            internal ReportProgressComputingEventArgs(int progress)
            { this.progress = progress; }
        }

        #region INITIALIZATION
        public ncJob()
        {
        }

        public ncJob(string filename)
        {
            // If the file is missing, FileName and Text stay empty and no exception is thrown.
            if (File.Exists(filename))
            {
                FileName = filename;
                // FileShare.ReadWrite lets the file be read while another process still has it
                // open for writing.
                using (var fs = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (StreamReader reader = new StreamReader(fs))
                    {
                        Text = reader.ReadToEnd();
                        // Line endings are made uniform in three steps, and the order matters.
                        // CRLF is first reduced to LF so the final step does not double it, lone
                        // CR becomes LF, and then every LF becomes CRLF. For example,
                        // "a\r\nb\rc\n" becomes "a\r\nb\r\nc\r\n".
                        Text = Text.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "\r\n");
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Runs on the calling thread and blocks until done. It does not set State to Completed, so
        /// State is left as the pipeline left it.
        /// </summary>
        public void Process(ncMachine machine, bool events = true, int startLine = -1, int endLine = -1)
        {
            if (events) StartProcessing?.Invoke(this, new System.EventArgs());

            // process file to generate movelist
            ProcessInternal(machine, true, startLine, endLine);

            if (events) EndProcessing?.Invoke(this, new System.EventArgs());
        }

        /// <summary>
        /// A null machine makes this a silent no-op with no events. StartProcessing is raised on
        /// the worker thread, while RunWorkerCompleted is raised through the synchronization
        /// context that was current when RunWorkerAsync was called.
        /// </summary>
        public void ProcessAsync(ncMachine machine, bool events = true, int startLine = -1, int endLine = -1)
        {
            if (machine != null)
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += new DoWorkEventHandler((object obj, DoWorkEventArgs arg) =>
                {
                    if (events) StartProcessing?.Invoke(this, new System.EventArgs());
                    ProcessInternal(machine, true, startLine, endLine);
                });
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler((object obj, RunWorkerCompletedEventArgs arg) =>
                {
                    // An exception thrown inside ProcessInternal arrives here as arg.Error and is
                    // reported as a kill rather than a completion.
                    if (arg.Error != null) State = LoadState.Killed;
                    if (State == LoadState.Killed)
                    { if (events) ProcessKilled?.Invoke(this, new System.EventArgs()); }
                    else
                    {
                        State = LoadState.Completed;
                        if (events) EndProcessing?.Invoke(this, new System.EventArgs());
                    }
                });
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Reruns only the post-parse steps on the existing MoveList, so edits to moves or tools
        /// can be reapplied without reparsing the text.
        /// </summary>
        public void ProcessMoves(ncMachine machine, bool events = true)
        {
            ToolList = new List<ncTool>();
            State = LoadState.Computing;
            ToolList = ncFcts.GetToolList(ref MoveList);
            ncFcts.UpdateTools(ref MoveList, ToolList);
            // Kinematics are computed only for modes outside these four; the listed modes go
            // straight to the axis update.
            if (machine.Definition.Mode != ncMove.KinMode.Standard &&
                machine.Definition.Mode != ncMove.KinMode.Bevel &&
                machine.Definition.Mode != ncMove.KinMode.FourAxisHead &&
                machine.Definition.Mode != ncMove.KinMode.FiveAxisHeadHead)
                ncFcts.ComputeKinematics(ref MoveList, machine.Kin);
            ncFcts.UpdateAxes(ref MoveList);
            // CoordDef selects the reverse step: DirVector and TableTCP use ReverseKin with Rot
            // and Ori, HeadRCP uses HeadRCP with Ori, and any other value skips it.
            if (machine.Definition.CoordDef == ncMove.KinDefinition.DirVector || machine.Definition.CoordDef == ncMove.KinDefinition.TableTCP)
                machine.Kin.ReverseKin(ref MoveList, machine.Kin.Rot, machine.Kin.Ori);
            else if (machine.Definition.CoordDef == ncMove.KinDefinition.HeadRCP)
                machine.Kin.HeadRCP(ref MoveList, machine.Kin.Ori);
            EndProcessing?.Invoke(this, new System.EventArgs());
        }

        void ProcessInternal(ncMachine machine, bool reportProgress = true, int startLine = -1, int endLine = -1)
        {
            // reset movelist
            MoveList = new List<ncMove>();
            ToolList = new List<ncTool>();

            // definitions
            NCcode.Parser instL = new NCcode.Parser();

            // parse file to create move list
            State = LoadState.Parsing;
            // Subscribing before process() runs is what lets parse progress, and the kill check,
            // reach this job.
            if (reportProgress) instL.ReportProgress += new NCcode.Parser.ReportProgressEventHandler(this.InstInterpreter_ReportProgressParsing);
            instL.process(Text, machine.Lexer);
            // The handler is attached to the parser's move list before createMoveList consumes it,
            // so computing progress and kill requests apply during move creation. Stock is passed
            // by ref and may be replaced there.
            if (reportProgress) instL.MoveList.ReportProgress += new ncFcts.MoveList.ReportProgressEventHandler(this.ListInterpreter_ReportProgressComputing);
            MoveList = ncFcts.createMoveList(instL.MoveList, machine.Definition, ref Stock);

            // filter movelist
            if (startLine >= 0 && endLine >= 0)
            {
                for (int i = 0; i < MoveList.Count; i++)
                    if (MoveList[i].Line < startLine || MoveList[i].Line > endLine)
                    {
                        MoveList.RemoveAt(i);
                        i--;
                    }
            }

            // update tool and axes info
            ToolList = ncFcts.GetToolList(ref MoveList);
            // The tool list is built after filtering, so it reflects only the moves that were
            // kept.
            ncFcts.UpdateTools(ref MoveList, ToolList);
            if (machine.Definition.Mode != ncMove.KinMode.Standard &&
                machine.Definition.Mode != ncMove.KinMode.Bevel &&
                machine.Definition.Mode != ncMove.KinMode.FourAxisHead &&
                machine.Definition.Mode != ncMove.KinMode.FiveAxisHeadHead)
                ncFcts.ComputeKinematics(ref MoveList, machine.Kin);
            ncFcts.UpdateAxes(ref MoveList);

            // reverse kinematics
            if (machine.Definition.CoordDef == ncMove.KinDefinition.DirVector || machine.Definition.CoordDef == ncMove.KinDefinition.TableTCP)
                machine.Kin.ReverseKin(ref MoveList, machine.Kin.Rot, machine.Kin.Ori);
            else if (machine.Definition.CoordDef == ncMove.KinDefinition.HeadRCP)
                machine.Kin.HeadRCP(ref MoveList, machine.Kin.Ori);
        }

        /// <summary>
        /// Rebuilds the tools from the current MoveList without touching kinematics or axes,
        /// passing the optional list through to GetToolList.
        /// </summary>
        public void UpdateToolList(List<ncTool> toolList=null)
        {
            ToolList = ncFcts.GetToolList(ref MoveList, toolList);
            ncFcts.UpdateTools(ref MoveList, ToolList);
        }

        // event handlers
        void InstInterpreter_ReportProgressParsing(object sender, NCcode.Parser.ReportProgressEventArgs e)
        {
            // Setting e.kill asks the parser to stop. No progress is forwarded once the job is
            // killed.
            if (State == LoadState.Killed)
                e.kill = true;
            else
                ReportProgressParsing?.Invoke(this, new ReportProgressParsingEventArgs(e.progress));
        }
        void ListInterpreter_ReportProgressComputing(object sender, ncFcts.MoveList.ReportProgressEventArgs e)
        {
            if (State == LoadState.Killed)
                e.kill = true;
            else
            {
                // The first computing progress report moves State from Parsing to Computing.
                State = LoadState.Computing;
                ReportProgressComputing?.Invoke(this, new ReportProgressComputingEventArgs(e.progress));
            }
        }
    }
}
