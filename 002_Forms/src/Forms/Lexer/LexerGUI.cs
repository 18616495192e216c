/*
 * Edits a working copy of a lexer's entries and their links, and previews the result by recoloring
 * a sample text. The tree view mirrors the lexer by position: each top-level node is an entry and
 * each child node is one of that entry's links, so every add, remove or move changes the list and
 * the tree at the same index. Selecting a node stores its position in entryID/linkID and shows a
 * cloned editable wrapper in the property grid. Grid edits are converted back and written into the
 * lexer at those positions. StyleText then rebuilds the preview, and GetLexer hands the edited
 * copy back to the caller.
 */
using BeldeNia;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Linq;
using static ZalbeNor.CustomAttributes;
using System.IO;

namespace ZalbeNor.Forms
{
    public partial class LexerGUI : Form
    {
        #region Attributes

        /// <summary>
        /// Working copy, taken from the Clone of the constructor argument; all edits in this form
        /// go to it rather than to the object passed in.
        /// </summary>
        private ncLexer lexer;

        /// <summary>
        /// Position of the selected entry, or -1 when nothing is selected. The buttons, the grid
        /// handler and StyleText all read it.
        /// </summary>
        private int entryID = -1;
        /// <summary>
        /// Position of the selected link inside the selected entry, or -1 when an entry node rather
        /// than a link node is selected.
        /// </summary>
        private int linkID = -1;
        /// <summary>
        /// Last values converted from the property grid; they are written into the lexer by the
        /// PropertyValueChanged handler.
        /// </summary>
        private ncLexerEntry entry;
        private ncLexerLink link;

        /// <summary>
        /// Wrappers shown in the property grid. They are built from clones, so grid edits reach the
        /// lexer only through the PropertyValueChanged handler.
        /// </summary>
        private EntryEdit entryEdit;
        private LinkEdit linkEdit;

        private string sample;
        /// <summary>
        /// Standard edit-control messages, used to read the top visible line before the preview is
        /// rebuilt and to scroll back by that many lines afterwards.
        /// </summary>
        const Int32 EM_GETFIRSTVISIBLELINE = 0x00CE;
        const Int32 EM_LINESCROLL = 0x00B6;

        #endregion
        #region Form

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern Int32 SendMessage(IntPtr hWnd, Int32 msg, Int32 wParam, Int32 lParam);



        /// <summary>
        /// Controls must exist before events are hooked and the tree is filled. The sample is
        /// assigned before StyleText, which reads it.
        /// </summary>
        public LexerGUI(ncLexer lexer, string sample)
        {
            this.lexer = lexer.Clone();

            InitializeComponent();
            IniEventsForm();
            CustomTreeViewExtensions.SetTreeViewTheme(treeView.Handle);
            // Filled by LoadLexer with one color square per entry.
            treeView.ImageList = new ImageList();
            LoadLexer();
            this.sample = sample;

            StyleText();
        }

        public ncLexer GetLexer()
        {
            return this.lexer;
        }

        #endregion
        #region Events

        /// <summary>
        /// Rebuilds the tree from scratch. Each entry adds one image, and both the entry node and
        /// its link nodes point to that image (Count - 1). At load time, image index therefore
        /// equals entry position, but add and duplicate later append images at the end, so other
        /// code reads a node's ImageIndex instead of assuming it equals entryID.
        /// </summary>
        private void LoadLexer()
        {

            this.treeView.Nodes.Clear();
            this.treeView.ImageList.Images.Clear();
            foreach (ncLexerEntry entry in this.lexer.LexerEntries)
            {
                TreeNode node = new TreeNode(entry.CmdName);
                this.treeView.ImageList.Images.Add(DrawColorSquare(entry.Color,this.treeView.ImageList.ImageSize.Width,0.15));

                foreach (ncLexerLink link in entry.Links)
                {
                    TreeNode subNode = new TreeNode(link.Cmd.ToString());
                    subNode.ImageIndex = this.treeView.ImageList.Images.Count-  1;
                    subNode.SelectedImageIndex = this.treeView.ImageList.Images.Count -  1;
                    node.Nodes.Add(subNode);
                }
                node.ImageIndex = this.treeView.ImageList.Images.Count - 1;
                node.SelectedImageIndex = this.treeView.ImageList.Images.Count - 1;

                this.treeView.Nodes.Add(node);
            }
        }

        /// <summary>
        /// Draws a filled square inset by a margin. For Size 16 and ratio 0.15, Margin = (int)2.4 =
        /// 2, so a 12x12 square is painted at (2,2) and the border stays transparent.
        /// </summary>
        private Bitmap DrawColorSquare(Color BackColor, int Size, double MarginRatio )
        {
            Bitmap TempBitmap = new Bitmap(Size, Size);
            using (Graphics TempGraphics = Graphics.FromImage(TempBitmap))
            {
                int Margin = (int)(MarginRatio * TempBitmap.Width);
                using (SolidBrush TempBrush = new SolidBrush(BackColor))
                {
                    TempGraphics.FillRectangle(TempBrush, Margin, Margin, TempBitmap.Width - (2 * Margin), TempBitmap.Height - (2 * Margin));
                }
            }
            return TempBitmap;
        }

        private void IniEventsForm()
        {

            // A node with no parent is an entry, so linkID becomes -1. Otherwise the parent's
            // index is the entry and the node's own index is the link. StyleText runs afterwards
            // so the highlight follows the selection.
            this.treeView.AfterSelect += (s, ea) =>
            {
                if (ea.Node.Parent == null)
                {
                    this.entryID = ea.Node.Index;
                    this.linkID = -1;
                    this.entryEdit = new EntryEdit(this.lexer.LexerEntries[this.entryID].Clone());
                    CustomAttributes.UpdateAttributes(this.entryEdit);
                    this.propertyGrid.SelectedObject = this.entryEdit;
                }
                else
                {
                    this.entryID = ea.Node.Parent.Index;
                    this.linkID = ea.Node.Index;
                    this.linkEdit = new LinkEdit(this.lexer.LexerEntries[this.entryID].Links[this.linkID].Clone());
                    CustomAttributes.UpdateAttributes(this.linkEdit);
                    this.propertyGrid.SelectedObject = this.linkEdit;
                }

                StyleText();
            };

            // Converts whichever wrapper the grid shows, then uses linkID to decide whether an
            // entry or a link is being replaced.
            this.propertyGrid.PropertyValueChanged += (s, ea) =>
            {
                if (this.propertyGrid.SelectedObject.GetType() == typeof(EntryEdit))
                {
                    entry = this.entryEdit.ncLexerEntryConvert();
                }
                else if (this.propertyGrid.SelectedObject.GetType() == typeof(LinkEdit))
                {
                    link = this.linkEdit.ncLexerLinkConvert();
                }

                if (linkID == -1) // changing entries
                {
                    // The entry's link list is saved and reattached after the replacement, so
                    // editing an entry's fields keeps its existing links.
                    List<ncLexerLink> links = this.lexer.LexerEntries[this.entryID].Links;
                    this.lexer.LexerEntries[this.entryID] = entry;
                    this.lexer.LexerEntries[this.entryID].Links = links;
                    // The image is replaced in place at the node's own ImageIndex, so the entry
                    // node and all of its link nodes, which share that image, take the new color.
                    this.treeView.ImageList.Images[this.treeView.Nodes[this.entryID].ImageIndex] = DrawColorSquare(this.lexer.LexerEntries[this.entryID].Color, this.treeView.ImageList.ImageSize.Width, 0.15);
                    this.treeView.Nodes[this.entryID].Text = this.lexer.LexerEntries[this.entryID].CmdName;

                    // LinkNb from the grid is compared with the current link count. Extra links
                    // are removed from the end, and missing ones are appended.
                    int nbLinksInNode = this.lexer.LexerEntries[this.entryID].Links.Count;

                    if (this.entryEdit.LinkNb < nbLinksInNode) // Remove links
                    {
                        for (int k = 0; k < (nbLinksInNode - this.entryEdit.LinkNb); k++)
                        {
                            // The tree node is removed first, at an index computed from the list
                            // count before the list shrinks, so both removals hit the same
                            // position. For example, with 3 links and LinkNb 1, the loop runs
                            // twice and removes index 2, then index 1.
                            this.treeView.Nodes[this.entryID].Nodes.RemoveAt(this.lexer.LexerEntries[this.entryID].Links.Count - 1);
                            this.lexer.LexerEntries[this.entryID].Links.RemoveAt(this.lexer.LexerEntries[this.entryID].Links.Count - 1);
                        }
                    }
                    else if (this.entryEdit.LinkNb > nbLinksInNode) // Add links
                    {
                        for (int k = 0; k < (this.entryEdit.LinkNb - nbLinksInNode); k++)
                        {
                            // A new link gets a tree node labelled with CmdType.None, matching the
                            // text LoadLexer would show for it, and reuses the parent entry's
                            // image.
                            this.lexer.LexerEntries[this.entryID].Links.Add(new ncLexerLink("", ncLexerLink.CmdType.None, true, 0));

                            ncLexerLink.CmdType linkcmd = ncLexerLink.CmdType.None;
                            TreeNode subNode = new TreeNode(linkcmd.ToString());
                            subNode.ImageIndex = this.treeView.Nodes[this.entryID].ImageIndex;
                            subNode.SelectedImageIndex = this.treeView.Nodes[this.entryID].SelectedImageIndex;
                            this.treeView.Nodes[this.entryID].Nodes.Add(subNode);
                        }
                    }
                }
                else // Changing links
                {
                    // Only the link and its node text change here; the entry and its color stay as
                    // they were.
                    this.lexer.LexerEntries[this.entryID].Links[this.linkID] = this.link;
                    this.treeView.Nodes[this.entryID].Nodes[this.linkID].Text = this.lexer.LexerEntries[this.entryID].Links[this.linkID].Cmd.ToString();
                }

                StyleText();

            };

            // Acts only when something is selected. linkID decides whether the entry moves within
            // the lexer or the link moves within its entry, and the bound check keeps the first
            // item from moving up.
            this.moveUpButton.Click += (s, ea) =>
            {
                if (this.entryID != -1)
                {
                    if (this.linkID == -1)
                    {
                        if (this.entryID > 0)
                        {
                            MoveEntry(entryID - 1);
                        }
                    }
                    else
                    {
                        if (this.linkID > 0)
                        {
                            MoveLink(this.linkID - 1);
                        }
                    }
                }
            };

            // Mirror of move-up: the last entry, or the last link of the entry, cannot move
            // further down.
            this.moveDownButton.Click += (s, ea) =>
            {
                if (this.entryID != -1)
                {
                    if (this.linkID == -1)
                    {
                        if (this.entryID < this.lexer.LexerEntries.Count -1)
                        {
                            MoveEntry(entryID + 1);
                        }
                    }
                    else
                    {
                        if ( this.linkID < this.lexer.LexerEntries[entryID].Links.Count - 1 )
                        {
                            MoveLink(this.linkID + 1);
                        }
                    }
                }
            };

            // Moves the selected entry or link to position 0 unless it is already there.
            this.toFirstButton.Click += (s, ea) =>
            {
                if (this.entryID != -1)
                {
                    if (this.linkID == -1)
                    {
                        if (this.entryID > 0)
                        {
                            MoveEntry(0);
                        }
                    }
                    else
                    {
                        if (this.linkID > 0)
                        {
                            MoveLink(0);
                        }
                    }
                }
            };

            // The target Count - 1 is computed before the move removes the item. Inserting at that
            // index after removal appends, which places the item last.
            this.toLastButton.Click += (s, ea) =>
            {
                if (this.entryID != -1)
                {
                    if (this.linkID == -1)
                    {
                        if (this.entryID < this.lexer.LexerEntries.Count - 1)
                        {
                            MoveEntry(this.lexer.LexerEntries.Count - 1);
                        }
                    }
                    else
                    {
                        if (this.linkID < this.lexer.LexerEntries[entryID].Links.Count -1)
                        {
                            MoveLink(lexer.LexerEntries[entryID].Links.Count - 1);
                        }
                    }
                }
            };

            // Inserts after the selected entry, or at position 0 when nothing is selected (entryID
            // -1 + 1 = 0). One child node labelled None is put under the new tree node. Setting
            // SelectedNode raises AfterSelect, which updates entryID and the grid for the new
            // node.
            this.addEntryButton.Click += (s, ea) =>
            {
                ncLexerEntry entry = new ncLexerEntry(Color.Black, "NEW_ENTRY", "PATTERN", "", ncLexerLink.CmdType.None, true, 0);
                this.lexer.LexerEntries.Insert(this.entryID + 1, entry);

                this.treeView.ImageList.Images.Add(DrawColorSquare(entry.Color, this.treeView.ImageList.ImageSize.Width, 0.15));
                TreeNode node = new TreeNode(entry.CmdName);
                node.ImageIndex = this.treeView.ImageList.Images.Count - 1;
                node.SelectedImageIndex = this.treeView.ImageList.Images.Count - 1;

                ncLexerLink.CmdType linkcmd = ncLexerLink.CmdType.None;
                TreeNode subNode = new TreeNode(linkcmd.ToString());
                subNode.ImageIndex = this.treeView.ImageList.Images.Count - 1;
                subNode.SelectedImageIndex = this.treeView.ImageList.Images.Count - 1;
                node.Nodes.Add(subNode);

                this.treeView.Nodes.Insert(this.entryID + 1, node);

                this.treeView.SelectedNode = this.treeView.Nodes[this.entryID + 1] ;
            };

            // The list and the tree lose the same index. Only when the lexer becomes empty are the
            // grid cleared, the tree reloaded, the preview restyled and both positions reset to
            // -1.
            this.removeEntryButton.Click += (s, ea) =>
            {
                if (this.entryID != -1)
                {                    
                    this.lexer.LexerEntries.RemoveAt(this.entryID);
                    this.treeView.Nodes.RemoveAt(this.entryID);

                    if (this.lexer.LexerEntries.Count == 0)
                    {
                        this.propertyGrid.SelectedObject = null;
                        LoadLexer();
                        StyleText();
                        entryID = -1;
                        linkID = -1;
                    }
                }
            };

            // The copy goes right after the original. It gets its own freshly appended image and
            // one child node per link, so later color edits on it do not recolor the original.
            duplicateEntryButton.Click += (s, ea) =>
            {
                if ( this.entryID != -1)
                {
                    ncLexerEntry entry = this.lexer.LexerEntries[this.entryID].Clone();
                    this.lexer.LexerEntries.Insert(this.entryID + 1, entry);

                    this.treeView.ImageList.Images.Add(DrawColorSquare(entry.Color, this.treeView.ImageList.ImageSize.Width, 0.15));
                    TreeNode node = new TreeNode(entry.CmdName);
                    node.ImageIndex = this.treeView.ImageList.Images.Count - 1;
                    node.SelectedImageIndex = this.treeView.ImageList.Images.Count - 1;

                    foreach (ncLexerLink link in entry.Links)
                    {
                        TreeNode subNode = new TreeNode(link.Cmd.ToString());
                        subNode.ImageIndex = this.treeView.ImageList.Images.Count - 1;
                        subNode.SelectedImageIndex = this.treeView.ImageList.Images.Count - 1;
                        node.Nodes.Add(subNode);
                    }

                    this.treeView.Nodes.Insert(this.entryID + 1, node);

                    this.treeView.SelectedNode = this.treeView.Nodes[this.entryID + 1];
                }
            };


        }

        /// <summary>
        /// The item is removed first, so newID counts positions in the shortened list. For example,
        /// moving entry 1 to newID 0 removes index 1 and inserts at index 0. The same
        /// remove-then-insert is done on the tree node, so the nodes stay aligned with the entries.
        /// Selecting the node at newID raises AfterSelect, which sets entryID to the new position.
        /// </summary>
        private void MoveEntry(int newID)
        {
            ncLexerEntry entry = this.lexer.LexerEntries[this.entryID].Clone();

            this.lexer.LexerEntries.RemoveAt(entryID);
            this.lexer.LexerEntries.Insert(newID, entry);

            TreeNode node = this.treeView.Nodes[this.entryID];

            this.treeView.Nodes.RemoveAt(this.entryID);
            this.treeView.Nodes.Insert(newID, node);

            this.treeView.SelectedNode = this.treeView.Nodes[newID];
        }

        /// <summary>
        /// Same remove-then-insert as MoveEntry, applied to the selected link and its node within
        /// the selected entry.
        /// </summary>
        private void MoveLink(int newID)
        {
            ncLexerLink link = this.lexer.LexerEntries[entryID].Links[linkID].Clone();

            this.lexer.LexerEntries[entryID].Links.RemoveAt(linkID);
            this.lexer.LexerEntries[entryID].Links.Insert(newID, link);

            TreeNode node = this.treeView.Nodes[this.entryID].Nodes[this.linkID];

            this.treeView.Nodes[this.entryID].Nodes.RemoveAt(this.linkID);
            this.treeView.Nodes[this.entryID].Nodes.Insert(newID, node);

            this.treeView.SelectedNode = this.treeView.Nodes[this.entryID].Nodes[newID];
        }

        /// <summary>
        /// Rebuilds the preview line by line from the sample. The style table gives one row per
        /// segment: column 1 is its length and column 2 is an entry index (negative means
        /// unstyled). Segments are consumed in order, with k tracking the offset into the line.
        /// </summary>
        private void StyleText()
        {
            // Colors are collected by entry position, so a style index maps straight to its
            // entry's color.
            List<Color> colors = new List<Color>();
            foreach (ncLexerEntry entry in this.lexer.LexerEntries)
            {
                colors.Add(entry.Color);
            }
            // With no entries, nothing is redrawn and the box keeps its current text.
            if (colors.Any())
            {
                // The top visible line is saved before the text is cleared, so the view can be
                // scrolled back after the rebuild.
                var firstVisibleLine = SendMessage(richTextBox.Handle, EM_GETFIRSTVISIBLELINE, 0, 0);

                this.richTextBox.Text = "";
                using (StringReader txt = new StringReader(this.sample ))
                {
                    string line;
                    while ((line = txt.ReadLine()) != null)
                    {
                        int[,] styleTable = lexer.GetLineStyleTable(line);
                        int k = 0;
                        for (int i = 0; i < styleTable.GetLength(0); i++)
                        {
                            int[] cursorPositionMatch = new int[2] { 0, 0 };

                            // Collapsing the selection to the end makes the colors set next apply
                            // to the text appended next.
                            this.richTextBox.SelectionStart = this.richTextBox.TextLength;
                            this.richTextBox.SelectionLength = 0;
                            if (styleTable[i, 2] >= 0)
                            {
                                this.richTextBox.SelectionColor = colors[styleTable[i, 2]];
                                // Segments of the selected entry get a yellow background. If a
                                // link is also selected, its GetMatch runs on the segment text
                                // alone and returns an offset and a length inside that segment.
                                if (styleTable[i, 2] == this.entryID && this.entryID != -1)
                                {
                                    this.richTextBox.SelectionBackColor = Color.Yellow;
                                    if (this.linkID != -1)
                                    {
                                        int[] cursorPosition = lexer.LexerEntries[this.entryID].Links[linkID].GetMatch(line.Substring(k, styleTable[i,1]));
                                        if ( cursorPosition[1] > 0)
                                        {
                                            cursorPositionMatch[0] = cursorPosition[0];
                                            cursorPositionMatch[1] = cursorPosition[1];
                                        }
                                    }
                                }
                                else
                                {
                                    this.richTextBox.SelectionBackColor = this.richTextBox.BackColor;
                                }
                            }
                            else
                            {
                                this.richTextBox.SelectionColor = Color.Black;
                            }
                            // A match with a positive length splits the segment into three
                            // appends. For a segment of length 10 and match {3, 4}, 3 chars are
                            // drawn on yellow, 4 on light blue, then 3 on yellow. k still advances
                            // by the full segment length.
                            if (cursorPositionMatch[1] > 0)
                            {
                                this.richTextBox.AppendText(line.Substring(k, cursorPositionMatch[0]));
                                this.richTextBox.SelectionBackColor = Color.LightBlue;
                                this.richTextBox.AppendText(line.Substring(k + cursorPositionMatch[0], cursorPositionMatch[1]));
                                this.richTextBox.SelectionBackColor = Color.Yellow;
                                this.richTextBox.AppendText(line.Substring(k + cursorPositionMatch[0] + cursorPositionMatch[1], styleTable[i, 1] - cursorPositionMatch[0] - cursorPositionMatch[1]));
                                k += styleTable[i, 1];
                            }
                            else
                            {
                                this.richTextBox.AppendText(line.Substring(k, styleTable[i, 1]));
                                k += styleTable[i, 1];

                            }
                        }
                        // The line break is appended in black at the end, so the next line starts
                        // after it.
                        this.richTextBox.SelectionStart = this.richTextBox.TextLength;
                        this.richTextBox.SelectionLength = 0;
                        this.richTextBox.SelectionColor = Color.Black;
                        this.richTextBox.AppendText("\r\n");

                    }
                }
                // EM_LINESCROLL scrolls by the given number of lines relative to the current
                // position, using the line count saved before the rebuild.
                SendMessage(richTextBox.Handle, EM_LINESCROLL, 0, firstVisibleLine);
                this.richTextBox.Invalidate();
            }
        }
        #endregion



    }
}
