/*
 * Pairs a note's text with the numeric id of a label, with no behaviour.
 */
using ProtoBuf;

namespace ZenreVex.DataView
{
    public class HandNotes
    {
        #region Constructors

        #endregion

        #region Time&SpaceHacks

        public string NoteText;
        public int HandLabelId;

        #endregion
    }
}
