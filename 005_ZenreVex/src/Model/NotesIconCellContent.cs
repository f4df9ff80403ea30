using System;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Cell showing the notes icon of the player; it holds no settings of its own.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class NotesIconCellContent : ProtoObject
    {
    }
}
