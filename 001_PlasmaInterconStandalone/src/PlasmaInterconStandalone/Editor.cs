using System;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// The undo journal behind MainWindow.editor: the menus record here the value a field had
    /// before an edit, for the event with that UID.
    /// </summary>
    public class Editor
    {
        public enum StateType
        {
            Arc,
            Circ,
            Group,
            LeadInOut,
            Line,
            Mirror,
            Nest,
            Rapid,
            Rec,
            Repeat,
            Rotate
        }

        internal StackList<(StateType type, string propertyName, double oldValue, int uid)> undoStates =
            new StackList<(StateType type, string propertyName, double oldValue, int uid)>();
        // the values an undo replaced, for redo; a new edit starts it again
        internal StackList<(StateType type, string propertyName, double oldValue, int uid)> redoStates =
            new StackList<(StateType type, string propertyName, double oldValue, int uid)>();

        private void SaveState(StateType type, string propertyName, double oldValue, int uid)
        {
            undoStates.Push((type, propertyName, oldValue, uid));
            redoStates.Clear();
        }

        // Undo and Redo take the last change off one journal and hand it to apply, which puts the recorded value back
        // and returns the value it replaced (null when that event is gone: the next change is tried); the replaced
        // value goes on the other journal. False when there is nothing to put back.
        public bool Undo(Func<(StateType type, string propertyName, double oldValue, int uid), double?> apply) => Move(undoStates, redoStates, apply);
        public bool Redo(Func<(StateType type, string propertyName, double oldValue, int uid), double?> apply) => Move(redoStates, undoStates, apply);

        private static bool Move(StackList<(StateType type, string propertyName, double oldValue, int uid)> from,
            StackList<(StateType type, string propertyName, double oldValue, int uid)> to,
            Func<(StateType type, string propertyName, double oldValue, int uid), double?> apply)
        {
            while (from.Count > 0)
            {
                var state = from.Pop();
                double? replaced = apply(state);
                if (replaced.HasValue)
                {
                    to.Push((state.type, state.propertyName, replaced.Value, state.uid));
                    return true;
                }
            }
            return false;
        }

        public void SaveArcState(string propertyName, double oldValue, int uid) => SaveState(StateType.Arc, propertyName, oldValue, uid);
        public void SaveCircState(string propertyName, double oldValue, int uid) => SaveState(StateType.Circ, propertyName, oldValue, uid);
        public void SaveGroupState(string propertyName, double oldValue, int uid) => SaveState(StateType.Group, propertyName, oldValue, uid);
        public void SaveLeadInOutState(string propertyName, double oldValue, int uid) => SaveState(StateType.LeadInOut, propertyName, oldValue, uid);
        public void SaveLineState(string propertyName, double oldValue, int uid) => SaveState(StateType.Line, propertyName, oldValue, uid);
        public void SaveMirrorState(string propertyName, double oldValue, int uid) => SaveState(StateType.Mirror, propertyName, oldValue, uid);
        public void SaveNestState(string propertyName, double oldValue, int uid) => SaveState(StateType.Nest, propertyName, oldValue, uid);
        public void SaveRapidState(string propertyName, double oldValue, int uid) => SaveState(StateType.Rapid, propertyName, oldValue, uid);
        public void SaveRecState(string propertyName, double oldValue, int uid) => SaveState(StateType.Rec, propertyName, oldValue, uid);
        public void SaveRepeatState(string propertyName, double oldValue, int uid) => SaveState(StateType.Repeat, propertyName, oldValue, uid);
        public void SaveRotateState(string propertyName, double oldValue, int uid) => SaveState(StateType.Rotate, propertyName, oldValue, uid);

        // a loaded program starts a new journal
        public void Clear()
        {
            undoStates.Clear();
            redoStates.Clear();
        }
    }
}
