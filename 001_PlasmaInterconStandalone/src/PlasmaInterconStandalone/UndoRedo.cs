using System.Collections.Generic;

namespace PlasmaInterconStandalone
{
    public static class UndoRedo
    {
        // set while an undo or redo puts an old value back, so the menus don't record it again
        public static bool undoing;

        /// <summary>
        /// The UID of an event built from a menu: the menu's own UID when it edits an existing event,
        /// else the next free one, counted in the header's MaxUID.
        /// </summary>
        public static int ValidateUID(List<Data> data, int uid)
        {
            if (uid > 0 || data.Count == 0)
            {
                return uid;
            }
            data[0].MaxUID++;
            return data[0].MaxUID;
        }
    }
}
