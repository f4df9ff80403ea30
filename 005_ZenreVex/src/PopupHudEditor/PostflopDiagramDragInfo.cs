using System;
using System.Windows;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A postflop diagram being put into a stats table: the diagram, the number of cells it takes
    /// and the cell it is dropped on (its top left cell, moved back inside the table when the
    /// diagram would stick out).
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class PostflopDiagramDragInfo : IDependsOnDropTarget
    {
        [ProtoMember(1)]
        public PostflopDiagramCellContent Diagram = new PostflopDiagramCellContent();

        [ProtoMember(2)]
        public int Columns = 1;

        [ProtoMember(3)]
        public int Rows = 1;

        [ProtoMember(4)]
        public int DropColumn;

        [ProtoMember(5)]
        public int DropRow;

        /// <summary>
        /// Dragged over a cell, the diagram takes that cell as its drop cell; the table holding the
        /// cell then receives it.
        /// </summary>
        public void OnDragOver(FrameworkElement dropTarget)
        {
            if (dropTarget.DataContext is StatsTableCellViewModel cell)
            {
                DropColumn = cell.Column;
                DropRow = cell.Row;
            }
        }
    }
}
