using System.Collections.Generic;
using Xunit;
using PlasmaInterconStandalone;

namespace PlasmaInterconStandalone.Tests
{
    // The undo journal that the menus' fields feed (MainWindow.editor). The window puts a value back through the event's
    // menu; here a table of (UID, field) stands for the program's events, with the same answer: the value replaced, or
    // null when the event is gone.
    public class UndoJournalTests
    {
        private readonly Dictionary<(int uid, string field), double> program = new Dictionary<(int uid, string field), double>();

        private double? PutValueBack((Editor.StateType type, string propertyName, double oldValue, int uid) state)
        {
            // An event missing from the table answers null, as the window does for an event that
            // is gone.
            if (!program.TryGetValue((state.uid, state.propertyName), out double replaced))
            {
                return null;
            }
            program[(state.uid, state.propertyName)] = state.oldValue;
            return replaced;
        }

        // A line's end X changed from 5 to 10, then to 12: undo goes back step by step, redo forward again.
        [Fact]
        public void UndoPutsTheOldValuesBackAndRedoTheNewOnes()
        {
            Editor editor = new Editor();
            editor.SaveLineState("LineEndXScreen", 5, 7);
            editor.SaveLineState("LineEndXScreen", 10, 7);
            // The current 12 was never saved. The last redo can only reach it through the value
            // PutValueBack returns on undo.
            program[(7, "LineEndXScreen")] = 12;

            Assert.True(editor.Undo(PutValueBack));
            Assert.Equal(10, program[(7, "LineEndXScreen")]);
            Assert.True(editor.Undo(PutValueBack));
            Assert.Equal(5, program[(7, "LineEndXScreen")]);
            Assert.False(editor.Undo(PutValueBack));

            Assert.True(editor.Redo(PutValueBack));
            Assert.Equal(10, program[(7, "LineEndXScreen")]);
            Assert.True(editor.Redo(PutValueBack));
            Assert.Equal(12, program[(7, "LineEndXScreen")]);
            Assert.False(editor.Redo(PutValueBack));
        }

        // A change of an event that is gone is passed over; a new edit after an undo ends what could be redone;
        // a loaded program starts a new journal.
        [Fact]
        public void GoneEventsArePassedOverAndANewEditEndsTheRedo()
        {
            Editor editor = new Editor();
            editor.SaveArcState("ArcRadScreen", 2, 3);
            // Event 9 is never put in the table, so its change finds the event gone.
            editor.SaveRepeatState("NumCopiesScreen", 4, 9);
            program[(3, "ArcRadScreen")] = 6;

            Assert.True(editor.Undo(PutValueBack));
            Assert.Equal(2, program[(3, "ArcRadScreen")]);
            // One undo passed over the gone change and applied the arc's, leaving nothing.
            Assert.Equal(0, editor.undoStates.Count);

            editor.SaveArcState("ArcRadScreen", 2, 3);
            // The new edit after the undo leaves nothing to redo.
            Assert.False(editor.Redo(PutValueBack));

            editor.Clear();
            Assert.False(editor.Undo(PutValueBack));
        }
    }
}
