/*
 * Drives a LexerGUI window: it picks the BLOCK NUMBER entry in the tree, types a new pattern and
 * colour into the property grid, reads the preview's colour at a word, then duplicates the entry
 * and reads the result back with GetLexer. The lexer comes from a machine built with default
 * WizardParams, and after the window is disposed its entry still has its old pattern and grey
 * colour, so the window edits a copy.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BeldeNia;
using Xunit;
using ZalbeNor.Forms;

namespace Forms.Tests
{
    // LexerGUI as a user drives it: an entry picked in the tree, then values typed in the property grid.
    // Mono's Windows Forms run one window test at a time: the window tests share a collection.
    [Collection("Windows Forms")]
    public class LexerGUITests
    {
        // Types the text into a grid entry: Mono's GridEntry.SetValue, which the grid's text box calls
        static void Type(PropertyGrid grid, string label, string text)
        {
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null) root = root.Parent;
            // Searches the items of every category for the label, so the label must be unique
            // across categories; Single throws otherwise.
            GridItem item = root.GridItems.Cast<GridItem>().SelectMany(c => c.GridItems.Cast<GridItem>()).Single(i => i.Label == label);
            grid.SelectedGridItem = item;
            object[] args = { text, null };
            // The second argument receives the error text, which becomes the assertion message
            // when SetValue returns false.
            Assert.True((bool)item.GetType().GetMethod("SetValue").Invoke(item, args), (string)args[1]);
        }

        static int ColourAt(RichTextBox preview, string word)
        {
            // Reads the colour of the first character of the word's first occurrence, so the word
            // must appear in the preview text.
            preview.Select(preview.Text.IndexOf(word), 1);
            return preview.SelectionColor.ToArgb();
        }

        [Fact]
        public void AnEntryEditRecoloursThePreviewAndReachesGetLexerWhileTheCallersLexerStays()
        {
            ncLexer lexer = new ncMachine(new ncMachine.WizardParams()).Lexer;
            int n = lexer.LexerEntries.FindIndex(e => e.CmdName == "BLOCK NUMBER");
            using (LexerGUI gui = new LexerGUI(lexer, "N30 G0 X10.\nN40 G1 Z-2.\n"))
            {
                gui.Show();
                TreeView tree = gui.Controls.OfType<TreeView>().Single();
                PropertyGrid grid = gui.Controls.OfType<PropertyGrid>().Single();
                RichTextBox preview = gui.Controls.OfType<RichTextBox>().Single();
                // Tree node n is expected to be lexer entry n, found by name above.
                tree.SelectedNode = tree.Nodes[n];
                Assert.Equal(Color.FromArgb(140, 140, 140).ToArgb(), ColourAt(preview, "N40"));

                // The new pattern needs G1 after the N word, with the lookahead refusing G10 and
                // the like, so N40 G1 matches and N30 G0 no longer does, leaving N30 black.
                Type(grid, "REGEX PATTERN", @"N[0-9]+\s*G0*1(?![0-9])");
                Type(grid, "COLOR", "0, 160, 0");
                Assert.Equal(Color.FromArgb(0, 160, 0).ToArgb(), ColourAt(preview, "N40"));
                Assert.Equal(Color.Black.ToArgb(), ColourAt(preview, "N30"));

                // The copy is expected right after the selected entry, at n + 1, carrying the
                // edited pattern and as many links as the entry it copies.
                gui.duplicateEntryButton.PerformClick();
                ncLexer edited = gui.GetLexer();
                Assert.Equal(lexer.LexerEntries.Count + 1, edited.LexerEntries.Count);
                Assert.Equal(new[] { "BLOCK NUMBER", "BLOCK NUMBER" }, edited.LexerEntries.Skip(n).Take(2).Select(e => e.CmdName));
                Assert.Equal(@"N[0-9]+\s*G0*1(?![0-9])", edited.LexerEntries[n + 1].Pattern);
                Assert.Equal(lexer.LexerEntries[n].Links.Count, edited.LexerEntries[n].Links.Count);
            }
            Assert.Equal(@"(?i)(?<![A-Z])N\s*[0-9]+", lexer.LexerEntries[n].Pattern);
            Assert.Equal(Color.FromArgb(140, 140, 140).ToArgb(), lexer.LexerEntries[n].Color.ToArgb());
        }
    }
}
