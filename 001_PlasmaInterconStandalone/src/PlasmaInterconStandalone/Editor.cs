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

        private void SaveState(StateType type, string propertyName, double oldValue, int uid)
        {
            undoStates.Push((type, propertyName, oldValue, uid));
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
        }
    }
}
