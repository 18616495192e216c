using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace BeldeNia
{
    /// <summary>
    /// G-code lexer: ordered entries, each a pattern with the links to the commands found in its matches.
    /// A line is cut in tokens: every entry searches the line in list order; the text found by an entry that
    /// does not keep it (KeepIfFound false) is blanked (NUL) for the entries after it, unless ForceLineEntry, where
    /// every entry searches the whole line (so an entry for a whole statement, such as a macro call, sees the
    /// words that earlier entries found). The tokens are then taken from left to right: the first to start,
    /// then the longest, then the first in the list; tokens overlapping a taken one are dropped.
    /// </summary> 
    public class ncLexer
    {
        public List<ncLexerEntry> LexerEntries;
        public bool ForceLineEntry;

        public ncLexer()
        {
            LexerEntries = new List<ncLexerEntry>();
            ForceLineEntry = false;
        }

        //Tokens of a line in line order: entry index and match
        internal List<KeyValuePair<int, Match>> GetLineMatches(string line)
        {
            List<KeyValuePair<int, Match>> found = new List<KeyValuePair<int, Match>>();
            char[] seen = line.ToCharArray();
            string text = line;
            for (int i = 0; i < LexerEntries.Count; i++)
            {
                ncLexerEntry le = LexerEntries[i];
                if (le.regpattern == null) continue;
                bool blank = !le.KeepIfFound && !ForceLineEntry;
                foreach (Match m in le.regpattern.Matches(text))
                {
                    if (m.Length == 0) continue;
                    found.Add(new KeyValuePair<int, Match>(i, m));
                    if (blank)
                    {
                        for (int c = m.Index; c < m.Index + m.Length; c++) seen[c] = '\0';
                    }
                }
                if (blank) text = new string(seen);
            }

            List<KeyValuePair<int, Match>> tokens = new List<KeyValuePair<int, Match>>();
            int next = 0;
            foreach (KeyValuePair<int, Match> t in found.OrderBy(t => t.Value.Index).ThenByDescending(t => t.Value.Length).ThenBy(t => t.Key))
            {
                if (t.Value.Index < next) continue;
                tokens.Add(t);
                next = t.Value.Index + t.Value.Length;
            }
            return tokens;
        }

        /// <summary>Commands of a line for the parser, in line order: the links of each token's entry
        /// (ncLexerEntry.CheckLinks) are added, the text found in txt and its command at the same index in links
        /// </summary> 
        public void GetLineLinks(string line, ref List<string> txt, ref List<ncLexerLink.CmdType> links)
        {
            foreach (KeyValuePair<int, Match> t in GetLineMatches(line))
            {
                LexerEntries[t.Key].CheckLinks(t.Value, ref txt, ref links);
            }
        }

        /// <summary>Styles of a line: one row per piece of the line in line order, {start, length, entry index}
        /// with entry index -1 where no entry matched
        /// </summary> 
        public int[,] GetLineStyleTable(string line)
        {
            List<int[]> rows = new List<int[]>();
            int k = 0;
            foreach (KeyValuePair<int, Match> t in GetLineMatches(line))
            {
                if (t.Value.Index > k) rows.Add(new int[] { k, t.Value.Index - k, -1 });
                rows.Add(new int[] { t.Value.Index, t.Value.Length, t.Key });
                k = t.Value.Index + t.Value.Length;
            }
            if (k < line.Length) rows.Add(new int[] { k, line.Length - k, -1 });

            int[,] table = new int[rows.Count, 3];
            for (int i = 0; i < rows.Count; i++)
            {
                for (int j = 0; j < 3; j++) table[i, j] = rows[i][j];
            }
            return table;
        }

        /// <summary>Make a deep copy of the object 
        /// </summary> 
        public ncLexer Clone()
        {
            ncLexer nl = (ncLexer)this.MemberwiseClone();
            nl.LexerEntries = new List<ncLexerEntry>();
            foreach (ncLexerEntry le in LexerEntries) nl.LexerEntries.Add(le.Clone());
            return nl;
        }
    }
}
