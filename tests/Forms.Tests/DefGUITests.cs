/*
 * Drives a DefGUI window the way a user would: it clicks a tab button on the form's one ToolStrip,
 * then finds a property-grid entry by category and label and types a value into it through the
 * entry's reflected SetValue method. Definition builds the starting definition, and each test
 * checks that GetDef returns the edits while the definition passed to the constructor keeps its
 * values after the window is disposed. Items climbs from the grid's selected entry, so the helpers
 * need the window shown and a tab opened first.
 */
using System.Linq;
using System.Windows.Forms;
using BeldeNia;
using Xunit;
using ZalbeNor;

namespace Forms.Tests
{
    // DefGUI as a user drives it: a tab button, then a value typed in the property grid.
    [Collection("Windows Forms")]
    public class DefGUITests
    {
        /// <summary>
        /// Two tables, G54 active, so the Offsets test can switch the active one; G55's X of 7 is
        /// the value that test expects to see once G55 is shown.
        /// </summary>
        static ncMachineDef Definition()
        {
            ncMachineDef def = new ncMachineDef();
            def.OffsetTables.Add(new ncOffset("G54") { Active = true });
            def.OffsetTables.Add(new ncOffset("G55"));
            def.OffsetTables[1].XYZ.X = 7;
            return def;
        }

        static void Tab(DefGUI gui, string tab)
        {
            // Single throws if the form has more than one ToolStrip or no button with exactly this
            // text, so a renamed tab fails the test here rather than later.
            gui.Controls.OfType<ToolStrip>().Single().Items.Cast<ToolStripItem>().Single(b => b.Text == tab).PerformClick();
        }

        static GridItem[] Items(DefGUI gui, string category)
        {
            // The grid exposes its tree only through an entry, so the walk starts at the selection
            // and climbs to the root; categories are then matched on their trimmed label.
            GridItem root = gui.propertyGrid.SelectedGridItem;
            while (root.Parent != null) root = root.Parent;
            GridItem cat = root.GridItems.Cast<GridItem>().SingleOrDefault(c => c.Label.Trim() == category);
            // A category that is not shown gives an empty array instead of an error, which is how
            // the tests assert that a category holds nothing, such as G55 while G54 is active.
            return cat == null ? new GridItem[0] : cat.GridItems.Cast<GridItem>().ToArray();
        }

        static GridItem Item(DefGUI gui, string category, string label)
        {
            // Throws if the label is missing from the category or appears twice in it.
            return Items(gui, category).Single(i => i.Label == label);
        }

        // Types the text into a grid entry: Mono's GridEntry.SetValue, which the grid's text box calls
        static void Type(DefGUI gui, string category, string label, string text)
        {
            // The entry is selected before SetValue runs; the second argument receives the error
            // text, which becomes the assertion message when SetValue returns false.
            GridItem item = Item(gui, category, label);
            gui.propertyGrid.SelectedGridItem = item;
            object[] args = { text, null };
            Assert.True((bool)item.GetType().GetMethod("SetValue").Invoke(item, args), (string)args[1]);
        }

        static string[] Labels(DefGUI gui, string category)
        {
            // Sorted, so the tests compare label sets without depending on the grid's display
            // order.
            return Items(gui, category).Select(i => i.Label).OrderBy(l => l).ToArray();
        }

        [Fact]
        public void EditsReachGetDefWhileTheCallersDefinitionStays()
        {
            ncMachineDef def = Definition();
            using (DefGUI gui = new DefGUI(def))
            {
                gui.Show();
                Assert.Equal(ncMove.KinMode.Standard, Item(gui, "MAIN", "MODE").Value);
                Tab(gui, "Conversions");
                Assert.Equal(1.0, Item(gui, "XYZ", "X").Value);
                // Typed on Conversions and then left for Home: the assertions below expect GetDef
                // to hold edits from every tab visited, not only the open one.
                Type(gui, "XYZ", "X", "25.4");
                Tab(gui, "Home");
                Type(gui, "XYZ", "Z", "150");

                Assert.Equal(25.4, gui.GetDef().ConversionFactorX);
                Assert.Equal(150, gui.GetDef().HomePosXYZ.Z);
            }
            // After disposal the caller's factor is still 1 and home Z still 0, so the window
            // edits a copy.
            Assert.Equal(1, def.ConversionFactorX);
            Assert.Equal(0, def.HomePosXYZ.Z);
        }

        [Fact]
        public void OffsetsShowTheActiveTableAndEditItInTheCopy()
        {
            ncMachineDef def = Definition();
            // With this mode the test expects the G54 category to list ROT1 beside X, Y and Z.
            def.Mode = ncMove.KinMode.FourAxisTable;
            using (DefGUI gui = new DefGUI(def))
            {
                gui.Show();
                Tab(gui, "Offsets");
                Assert.Equal(new[] { "ROT1", "X", "Y", "Z" }, Labels(gui, "G54"));
                Assert.Empty(Items(gui, "G55"));
                Type(gui, "G54", "X", "12.5");
                // Switching the active table rebuilds the tab: G55 then shows its X of 7 and G54
                // vanishes, while the 12.5 typed earlier stays in table 0 of the copy.
                Type(gui, "ACTIVE OFFSET", "ACTIVE OFFSET", "G55");

                Assert.Equal(7.0, Item(gui, "G55", "X").Value);
                Assert.Empty(Items(gui, "G54"));
                Assert.Equal(12.5, gui.GetDef().OffsetTables[0].XYZ.X);
                Assert.Equal(new[] { false, true }, gui.GetDef().OffsetTables.Select(o => o.Active));
            }
            Assert.Equal(0, def.OffsetTables[0].XYZ.X);
            Assert.True(def.OffsetTables[0].Active);
        }

        [Fact]
        public void StockTabIsRebuiltForTheNewTypeAndKeepsMinBelowMax()
        {
            ncMachineDef def = Definition();
            using (DefGUI gui = new DefGUI(def))
            {
                gui.Show();
                Tab(gui, "Stock");
                Assert.Empty(Items(gui, "MAX"));
                // The default stock type shows no MAX entries; CylinderZ rebuilds the tab so that
                // MAX lists only Xmax and Zmax.
                Type(gui, "TYPE", "Type", "CylinderZ");
                Assert.Equal(new[] { "Xmax", "Zmax" }, Labels(gui, "MAX"));
                Type(gui, "MAX", "Xmax", "40");
                // Zmax is still 0 when Zmin 80 is typed; the edit is accepted and the expected
                // result is Min.Z 0 and Max.Z 80, so the two end up ordered with the minimum below
                // the maximum.
                Type(gui, "MIN", "Zmin", "80");

                ncStock stock = gui.GetDef().DefaultStock;
                Assert.Equal(ncStock.StockType.CylinderZ, stock.Type);
                Assert.Equal(new[] { 0.0, 80.0, 40.0 }, new[] { stock.Min.Z, stock.Max.Z, stock.Max.X });
            }
            Assert.Equal(ncStock.StockType.None, def.DefaultStock.Type);
        }
    }
}
