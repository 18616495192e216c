/*
 * Edits a machine definition in a borderless form, one page at a time in a PropertyGrid, while
 * holding a clone as the working copy. Each toolbar button builds a fresh editor object from the
 * current copy, adjusts its attributes and selects it into the grid. When a value changes, the
 * handler picks the editor by the type of the grid's selected object and writes it back through
 * that editor's conversion method, replacing the copy. Pages opened later therefore start from the
 * edited state, and GetDef returns that state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.ComponentModel;
using static ZalbeNor.CustomAttributes;
using BeldeNia;
using static BeldeNia.ncMove;



namespace ZalbeNor
{
    public class DefGUI : Form
    {
        /// <summary>
        /// Working copy being edited. The PropertyValueChanged handler replaces it with each
        /// conversion result, so any reference taken earlier can go stale.
        /// </summary>
        ncMachineDef def;

        /// <summary>
        /// Editor last built for each page. The change handler reads the one whose type matches the
        /// grid's selected object, so each field must be the instance that is currently displayed.
        /// </summary>
        private OffsetsEdit offsetsEdit;
        private ConversionsEdit conversionsEdit;
        private StockEdit stockEdit;
        private HomeEdit homeEdit;
        private MainEdit mainEdit;
        private PartEdit partEdit;

        private ToolStrip topStrip;
        public PropertyGrid propertyGrid;
        private ToolStripButton offsetsButton;
        private ToolStripButton conversionsButton;
        private ToolStripButton stockButton;
        private ToolStripButton mainButton;
        private ToolStripButton homeButton;
        private ToolStripButton partButton;
        public Button saveButton;
        public Button discardButton;
        private IContainer components = null;

        public DefGUI(ncMachineDef def)
        {
            // The clone keeps edits off the caller's object until GetDef is read.
            this.def = def.Clone();
            InitializeComponent();
            IniEventsForm();

            // The dialog opens on the Main page.
            mainEdit = new MainEdit(def);

            UpdateAttributes(mainEdit);
            propertyGrid.SelectedObject = mainEdit;         
        }

        public ncMachineDef GetDef()
        {
            // Returns the copy as it stands after the last change handled in the grid.
            return def;
        }

        private void IniEventsForm()
        {
            // Each click builds a new editor, so a page always reflects the current working copy
            // rather than stale values.
            mainButton.Click += (s, ea) =>
            {
                mainEdit = new MainEdit(def);
                UpdateAttributes(mainEdit);
                propertyGrid.SelectedObject = mainEdit;
            };

            homeButton.Click += (s, ea) =>
            {
                homeEdit = new HomeEdit(def);
                // Home, Conversions and Offsets also get rotation-attribute adjustments driven by
                // the kinematic mode and coordinate definition.
                UpdateRotAttributes(homeEdit, def.Mode, def.CoordDef);
                UpdateAttributes(homeEdit);

                propertyGrid.SelectedObject = homeEdit;
            };

            stockButton.Click += (s, ea) =>
            {
                stockEdit = new StockEdit(def);
                StockEditUpdateAttributes(stockEdit);
                UpdateAttributes(stockEdit);
                propertyGrid.SelectedObject = stockEdit;
            };

            offsetsButton.Click += (s, ea) => IniOffsetEdit();

            conversionsButton.Click += (s, ea) =>
            {
                conversionsEdit = new ConversionsEdit(def);
                UpdateRotAttributes(conversionsEdit , def.Mode, def.CoordDef);
                UpdateAttributes(conversionsEdit);

                propertyGrid.SelectedObject = conversionsEdit;
            };

            partButton.Click += (s, ea) =>
            {
                partEdit = new PartEdit(def);
                UpdateAttributes(partEdit);

                propertyGrid.SelectedObject = partEdit;
            };

            propertyGrid.PropertyValueChanged += (s, ea) =>
            {
                // Only one branch can match, because the selected object has a single type. The
                // Stock and Offsets branches replace it with an object of that same type.
                if (propertyGrid.SelectedObject.GetType() == typeof(MainEdit))
                {                   
                    def = mainEdit.ncMachineDefConvert(def);
                }

                if (propertyGrid.SelectedObject.GetType() == typeof(HomeEdit))
                {
                    def = homeEdit.ncMachineDefConvert(def);                
                    
                }

                if (propertyGrid.SelectedObject.GetType() == typeof(StockEdit))
                {
                    def = stockEdit.ncMachineDefConvert(def);

                    // After converting, the Stock editor is rebuilt from the new copy and
                    // reselected, so its attributes reflect the values just changed.
                    stockEdit = new StockEdit(def);
                    StockEditUpdateAttributes(stockEdit);
                    UpdateAttributes(stockEdit);
                    propertyGrid.SelectedObject = stockEdit;
                }

                if (propertyGrid.SelectedObject.GetType() == typeof(OffsetsEdit))
                {
                    // Offset properties are named by table name plus a suffix, as built in
                    // IniOffsetEdit. For example, changing "G54_Z" sets XYZ.Z of the table named
                    // "G54". The cast unboxes, so the value must be a double.
                    for (int i = 0; i < def.OffsetTables.Count; i++)
                    {
                        if (ea.ChangedItem.PropertyDescriptor.Name == def.OffsetTables[i].Name + "_X")
                        {
                            def.OffsetTables[i].XYZ.X = (double)ea.ChangedItem.Value;
                        }
                        else if (ea.ChangedItem.PropertyDescriptor.Name == def.OffsetTables[i].Name + "_Y")
                        {
                            def.OffsetTables[i].XYZ.Y = (double)ea.ChangedItem.Value;
                        }
                        else if (ea.ChangedItem.PropertyDescriptor.Name == def.OffsetTables[i].Name + "_Z")
                        {
                            def.OffsetTables[i].XYZ.Z = (double)ea.ChangedItem.Value;
                        }
                        else if (ea.ChangedItem.PropertyDescriptor.Name == def.OffsetTables[i].Name + "_Rot1")
                        {
                            def.OffsetTables[i].ABC.X = (double)ea.ChangedItem.Value;

                        }
                        else if (ea.ChangedItem.PropertyDescriptor.Name == def.OffsetTables[i].Name + "_Rot2")
                        {
                            def.OffsetTables[i].ABC.Y = (double)ea.ChangedItem.Value;
                        }
                        else if (ea.ChangedItem.PropertyDescriptor.Name == "ActiveOffset")
                        {
                            // Changing the active offset alters which tables get properties, so
                            // the page is rebuilt. The early return skips the conversion below,
                            // which would otherwise run on the replaced editor.
                            def = offsetsEdit.ncMachineDefConvert(def);
                            IniOffsetEdit();
                            return;
                        }
                    }

                    def = offsetsEdit.ncMachineDefConvert(def);

                    
                }



                if (propertyGrid.SelectedObject.GetType() == typeof(ConversionsEdit))
                {
                    def = conversionsEdit.ncMachineDefConvert(def);
                }

                if (propertyGrid.SelectedObject.GetType() == typeof(PartEdit))
                {
                    def = partEdit.ncMachineDefConvert(def);
                }
            };
        }

        private void IniOffsetEdit()
        {
            // Offset properties are added dynamically, one category per active table, and inactive
            // tables get none.
            offsetsEdit = new OffsetsEdit(def);
            for (int i = 0; i < def.OffsetTables.Count; i++)
            {
                if (def.OffsetTables[i].Active)
                {
                    offsetsEdit.Add(new CustomProperty(def.OffsetTables[i].Name, def.OffsetTables[i].Name + "_X", "X", def.OffsetTables[i].XYZ.X));
                    offsetsEdit.Add(new CustomProperty(def.OffsetTables[i].Name, def.OffsetTables[i].Name + "_Y", "Y", def.OffsetTables[i].XYZ.Y));
                    offsetsEdit.Add(new CustomProperty(def.OffsetTables[i].Name, def.OffsetTables[i].Name + "_Z", "Z", def.OffsetTables[i].XYZ.Z));
                    // Rot1 is left out for FourAxisHead, for Bevel and for direction-vector
                    // definitions. Rot2 is also left out for FourAxisTable, so only the remaining
                    // modes show both rotations.
                    if (def.Mode != KinMode.FourAxisHead && def.Mode != KinMode.Bevel && def.CoordDef != KinDefinition.DirVector)
                    {
                        offsetsEdit.Add(new CustomProperty(def.OffsetTables[i].Name, def.OffsetTables[i].Name + "_Rot1", "ROT1", def.OffsetTables[i].ABC.X));

                        if (def.Mode != KinMode.FourAxisTable && def.Mode != KinMode.FourAxisHead)
                        {
                            offsetsEdit.Add(new CustomProperty(def.OffsetTables[i].Name, def.OffsetTables[i].Name + "_Rot2", "ROT2", def.OffsetTables[i].ABC.Y));
                        }
                    }
                }
            }

            // All table names are passed here, not just the active ones.
            OffstetsEditUpdateAttributes(offsetsEdit, def.Mode, def.CoordDef, def.OffsetTables.Select(x => x.Name).ToList());
            UpdateRotAttributes(offsetsEdit, def.Mode, def.CoordDef);
            UpdateAttributes(offsetsEdit);
            propertyGrid.SelectedObject = offsetsEdit;
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the designer components container, if one was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The Part button is disabled and hidden, so its page cannot be reached
        /// from the toolbar. Save and Discard are public and get no Click handler in this class.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DefGUI));
            this.topStrip = new System.Windows.Forms.ToolStrip();
            this.mainButton = new System.Windows.Forms.ToolStripButton();
            this.offsetsButton = new System.Windows.Forms.ToolStripButton();
            this.stockButton = new System.Windows.Forms.ToolStripButton();
            this.homeButton = new System.Windows.Forms.ToolStripButton();
            this.conversionsButton = new System.Windows.Forms.ToolStripButton();
            this.partButton = new System.Windows.Forms.ToolStripButton();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.saveButton = new System.Windows.Forms.Button();
            this.discardButton = new System.Windows.Forms.Button();
            this.topStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // topStrip
            // 
            this.topStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mainButton,
            this.offsetsButton,
            this.stockButton,
            this.homeButton,
            this.conversionsButton,
            this.partButton});
            this.topStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.topStrip.Location = new System.Drawing.Point(0, 0);
            this.topStrip.Name = "topStrip";
            this.topStrip.Size = new System.Drawing.Size(390, 22);
            this.topStrip.TabIndex = 2;
            this.topStrip.Text = "toolStrip2";
            // 
            // mainButton
            // 
            this.mainButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.mainButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mainButton.Name = "mainButton";
            this.mainButton.Size = new System.Drawing.Size(38, 19);
            this.mainButton.Text = "Main";
            // 
            // offsetsButton
            // 
            this.offsetsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.offsetsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.offsetsButton.Name = "offsetsButton";
            this.offsetsButton.Size = new System.Drawing.Size(48, 19);
            this.offsetsButton.Text = "Offsets";
            // 
            // stockButton
            // 
            this.stockButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.stockButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.stockButton.Name = "stockButton";
            this.stockButton.Size = new System.Drawing.Size(40, 19);
            this.stockButton.Text = "Stock";
            // 
            // homeButton
            // 
            this.homeButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.homeButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.homeButton.Name = "homeButton";
            this.homeButton.Size = new System.Drawing.Size(44, 19);
            this.homeButton.Text = "Home";
            // 
            // conversionsButton
            // 
            this.conversionsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.conversionsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.conversionsButton.Name = "conversionsButton";
            this.conversionsButton.Size = new System.Drawing.Size(76, 19);
            this.conversionsButton.Text = "Conversions";
            // 
            // partButton
            // 
            this.partButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.partButton.Enabled = false;
            this.partButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.partButton.Name = "partButton";
            this.partButton.Size = new System.Drawing.Size(32, 19);
            this.partButton.Text = "Part";
            this.partButton.Visible = false;
            // 
            // propertyGrid
            // 
            // CategorySplitterColor and DisabledItemForeColor (Black) are not set: Mono's PropertyGrid has neither
            this.propertyGrid.HelpVisible = false;
            this.propertyGrid.LineColor = System.Drawing.Color.WhiteSmoke;
            this.propertyGrid.Location = new System.Drawing.Point(10, 25);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGrid.Size = new System.Drawing.Size(370, 324);
            this.propertyGrid.TabIndex = 20;
            this.propertyGrid.ToolbarVisible = false;
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(10, 355);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(75, 23);
            this.saveButton.TabIndex = 21;
            this.saveButton.Text = "Save";
            this.saveButton.UseVisualStyleBackColor = true;
            // 
            // discardButton
            // 
            this.discardButton.Location = new System.Drawing.Point(90, 355);
            this.discardButton.Name = "discardButton";
            this.discardButton.Size = new System.Drawing.Size(75, 23);
            this.discardButton.TabIndex = 22;
            this.discardButton.Text = "Discard";
            this.discardButton.UseVisualStyleBackColor = true;
            // 
            // DefGUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(390, 390);
            this.Controls.Add(this.discardButton);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(this.topStrip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DefGUI";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DefGUI";
            this.topStrip.ResumeLayout(false);
            this.topStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
