using System.ComponentModel;
using System.Windows.Forms;

namespace ZalbeNor.Forms
{
    partial class LexerGUI
    {
        /// <summary>
        /// Variable nécessaire au concepteur.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur Windows Form

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LexerGUI));
            this.discardButton = new System.Windows.Forms.Button();
            this.saveButton = new System.Windows.Forms.Button();
            this.topStrip = new System.Windows.Forms.ToolStrip();
            this.moveUpButton = new System.Windows.Forms.ToolStripButton();
            this.moveDownButton = new System.Windows.Forms.ToolStripButton();
            this.toFirstButton = new System.Windows.Forms.ToolStripButton();
            this.toLastButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.addEntryButton = new System.Windows.Forms.ToolStripButton();
            this.removeEntryButton = new System.Windows.Forms.ToolStripButton();
            this.duplicateEntryButton = new System.Windows.Forms.ToolStripButton();
            this.treeView = new System.Windows.Forms.TreeView();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.richTextBox = new System.Windows.Forms.RichTextBox();
            this.topStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // discardButton
            // 
            this.discardButton.Location = new System.Drawing.Point(92, 355);
            this.discardButton.Name = "discardButton";
            this.discardButton.Size = new System.Drawing.Size(75, 23);
            this.discardButton.TabIndex = 26;
            this.discardButton.Text = "Discard";
            this.discardButton.UseVisualStyleBackColor = true;
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(12, 355);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(75, 23);
            this.saveButton.TabIndex = 25;
            this.saveButton.Text = "Save";
            this.saveButton.UseVisualStyleBackColor = true;
            // 
            // topStrip
            // 
            this.topStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.moveUpButton,
            this.moveDownButton,
            this.toFirstButton,
            this.toLastButton,
            this.toolStripSeparator1,
            this.addEntryButton,
            this.removeEntryButton,
            this.duplicateEntryButton});
            this.topStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.topStrip.Location = new System.Drawing.Point(0, 0);
            this.topStrip.Name = "topStrip";
            this.topStrip.Size = new System.Drawing.Size(600, 23);
            this.topStrip.TabIndex = 27;
            this.topStrip.Text = "toolStrip1";
            // 
            // moveUpButton
            // 
            this.moveUpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.moveUpButton.Image = ((System.Drawing.Image)(resources.GetObject("moveUpButton.Image")));
            this.moveUpButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.moveUpButton.Name = "moveUpButton";
            this.moveUpButton.Size = new System.Drawing.Size(59, 19);
            this.moveUpButton.Text = "Move Up";
            // 
            // moveDownButton
            // 
            this.moveDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.moveDownButton.Image = ((System.Drawing.Image)(resources.GetObject("moveDownButton.Image")));
            this.moveDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.moveDownButton.Name = "moveDownButton";
            this.moveDownButton.Size = new System.Drawing.Size(74, 19);
            this.moveDownButton.Text = "Move down";
            // 
            // toFirstButton
            // 
            this.toFirstButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toFirstButton.Image = ((System.Drawing.Image)(resources.GetObject("toFirstButton.Image")));
            this.toFirstButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toFirstButton.Name = "toFirstButton";
            this.toFirstButton.Size = new System.Drawing.Size(46, 19);
            this.toFirstButton.Text = "To first";
            // 
            // toLastButton
            // 
            this.toLastButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toLastButton.Image = ((System.Drawing.Image)(resources.GetObject("toLastButton.Image")));
            this.toLastButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toLastButton.Name = "toLastButton";
            this.toLastButton.Size = new System.Drawing.Size(44, 19);
            this.toLastButton.Text = "To last";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 23);
            // 
            // addEntryButton
            // 
            this.addEntryButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.addEntryButton.Image = ((System.Drawing.Image)(resources.GetObject("addEntryButton.Image")));
            this.addEntryButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addEntryButton.Name = "addEntryButton";
            this.addEntryButton.Size = new System.Drawing.Size(63, 19);
            this.addEntryButton.Text = "Add entry";
            // 
            // removeEntryButton
            // 
            this.removeEntryButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.removeEntryButton.Image = ((System.Drawing.Image)(resources.GetObject("removeEntryButton.Image")));
            this.removeEntryButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.removeEntryButton.Name = "removeEntryButton";
            this.removeEntryButton.Size = new System.Drawing.Size(84, 19);
            this.removeEntryButton.Text = "Remove entry";
            // 
            // duplicateEntryButton
            // 
            this.duplicateEntryButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.duplicateEntryButton.Image = ((System.Drawing.Image)(resources.GetObject("duplicateEntryButton.Image")));
            this.duplicateEntryButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.duplicateEntryButton.Name = "duplicateEntryButton";
            this.duplicateEntryButton.Size = new System.Drawing.Size(91, 19);
            this.duplicateEntryButton.Text = "Duplicate entry";
            // 
            // treeView
            // 
            this.treeView.Location = new System.Drawing.Point(12, 26);
            this.treeView.Name = "treeView";
            this.treeView.ShowLines = false;
            this.treeView.Size = new System.Drawing.Size(220, 323);
            this.treeView.TabIndex = 28;
            // 
            // propertyGrid
            // 
            // CategorySplitterColor and DisabledItemForeColor (Black) are not set: Mono's PropertyGrid has neither
            this.propertyGrid.HelpVisible = false;
            this.propertyGrid.LineColor = System.Drawing.Color.WhiteSmoke;
            this.propertyGrid.Location = new System.Drawing.Point(238, 26);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGrid.Size = new System.Drawing.Size(350, 128);
            this.propertyGrid.TabIndex = 29;
            this.propertyGrid.ToolbarVisible = false;
            // 
            // richTextBox
            // 
            this.richTextBox.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.richTextBox.Location = new System.Drawing.Point(238, 160);
            this.richTextBox.Name = "richTextBox";
            this.richTextBox.ReadOnly = true;
            this.richTextBox.Size = new System.Drawing.Size(350, 189);
            this.richTextBox.TabIndex = 30;
            this.richTextBox.Text = "";
            this.richTextBox.WordWrap = false;
            // 
            // LexerGUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 390);
            this.Controls.Add(this.richTextBox);
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(this.treeView);
            this.Controls.Add(this.topStrip);
            this.Controls.Add(this.discardButton);
            this.Controls.Add(this.saveButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "LexerGUI";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "LexerGUI";
            this.topStrip.ResumeLayout(false);
            this.topStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public Button discardButton;
        public Button saveButton;
        private ToolStrip topStrip;
        private ToolStripSeparator toolStripSeparator1;
        private TreeView treeView;
        private PropertyGrid propertyGrid;
        private RichTextBox richTextBox;
        public ToolStripButton moveUpButton;
        public ToolStripButton moveDownButton;
        public ToolStripButton toFirstButton;
        public ToolStripButton toLastButton;
        public ToolStripButton addEntryButton;
        public ToolStripButton removeEntryButton;
        public ToolStripButton duplicateEntryButton;
    }
}
