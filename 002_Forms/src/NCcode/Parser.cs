using System;
using System.Collections.Generic;
using BeldeNia;

namespace NCcode
{
    /// <summary>
    /// First pass of a job: cuts the program text in lines and gets the commands of each line from the machine's
    /// lexer, for the interpreter (ncFcts.createMoveList)
    /// </summary> 
    public class Parser
    {
        public delegate void ReportProgressEventHandler(object source, ReportProgressEventArgs e);
        public event ReportProgressEventHandler ReportProgress;
        public ncFcts.MoveList MoveList = new ncFcts.MoveList();

        public class ReportProgressEventArgs : System.EventArgs
        {
            public int progress;
            public bool kill;//Set by the handler to stop
            internal ReportProgressEventArgs(int progress)
            { this.progress = progress; }
        }

        public void process(string text, ncLexer lexer)
        {
            // A new list at every call, so empty text or a kill leaves only this run's lines,
            // never those of the last job.
            MoveList = new ncFcts.MoveList();
            if (string.IsNullOrEmpty(text)) return;
            // All three line endings cut, so "a\r\nb" gives two lines, not three; a final line
            // break gives one last empty line, which is still lexed.
            string[] lines = text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
            int reported = -1;
            for (int i = 0; i < lines.Length; i++)
            {
                // Runs 0..99 and never reaches 100; the event is raised only when the percentage
                // rises, so at most 100 times.
                int progress = 100 * i / lines.Length;
                if (progress > reported)
                {
                    reported = progress;
                    ReportProgressEventArgs e = new ReportProgressEventArgs(progress);
                    ReportProgress?.Invoke(this, e);
                    // Stops with the lines already lexed kept.
                    if (e.kill) return;
                }
                List<string> txt = new List<string>();
                List<ncLexerLink.CmdType> links = new List<ncLexerLink.CmdType>();
                lexer.GetLineLinks(lines[i], ref txt, ref links);
                // Texts and Links grow together, so entry i of each belongs to line i.
                MoveList.Texts.Add(txt);
                MoveList.Links.Add(links);
            }
        }
    }
}
