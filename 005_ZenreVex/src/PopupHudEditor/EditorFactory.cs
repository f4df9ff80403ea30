using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Builds the editor view model of a stored content (of a table cell or of a page item) from
    /// the content's type.
    /// </summary>
    public static class EditorFactory
    {
        public static ViewModelBase GetViewModel<T>(T model, UndoRedoManager undoRedoManager, object parent) where T : ProtoObject
        {
            switch ((ProtoObject)model)
            {
                case CashWinRateCellContent content:
                    return new CashWinRateContentViewModel(content, undoRedoManager, parent, true);
                case TextCellContent content:
                    return new TextCellContentViewModel(content, undoRedoManager, parent, true);
                case StatCellContent<Filter> content:
                    return new FilterCellContentViewModel(content, undoRedoManager, parent);
                case StatCellContent<ExpressionStat> content:
                    return new ExpressionStatCellContentViewModel(content, undoRedoManager, parent);
                case BadgeCellContent content:
                    return new BadgeCellContentViewModel(content, true, parent);
                case HandsCounterCellContent content:
                    return new HandsCounterCellContentViewModel(content, undoRedoManager, parent);
                case NicknameCellContent content:
                    return new NicknameCellContentViewModel(content, undoRedoManager, parent, true);
                case BlindsVsStealCellContent content:
                    return new BlindsVsStealCellContentViewModel(content, undoRedoManager, parent, true);
                case EffStacksizeVsHeroCellContent content:
                    return new EffStacksizeVsHeroCellContentViewModel(content, undoRedoManager, parent, true);
                case EffStacksizeCellContent content:
                    return new EffStacksizeCellContentViewModel(content, undoRedoManager, parent, true);
                case StacksizeCellContent content:
                    return new StacksizeCellContentViewModel(content, undoRedoManager, parent, true);
                case NotesIconCellContent content:
                    return new NotesIconCellContentViewModel(content, parent);
                case PostflopDiagramCellContent content:
                    return new PostflopDiagramCellContentViewModel(content, parent as StatsTableCellViewModel, undoRedoManager, true);
                case StatsTable content:
                    return new StatsTableViewModel(content, undoRedoManager, parent);
                case Popup content:
                    return new PopupViewModel(content, parent);
                case HandsContainer content:
                    return new HandsContainerViewModel(content, undoRedoManager, parent);
                case NotesContainer content:
                    return new NotesContainerViewModel(content, parent);
                case PreflopDiagramOptions content:
                    return new PreflopDiagramViewModel(content, undoRedoManager, parent);
                default:
                    throw new NotSupportedException("No editor for the content " + model?.GetType().Name);
            }
        }
    }
}
