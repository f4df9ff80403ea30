/*
 * View model for a preflop diagram's options. It adds a size step to the filter link inherited
 * from FilterContainerViewModel. SizeId and Edge are kept as a pair: SetModel reads both from the
 * allowed-size table, while SetSize and the increment and decrement commands set them together and
 * store the chosen id in ConfigPreflopDiagram.I.LastCreatedDiagramSizeId. GetModel writes SizeId
 * before the base adds the filter id.
 */
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Model;
using System.Windows.Input;

namespace ZenreVex.PopupHudEditor
{
    public class PreflopDiagramViewModel : FilterContainerViewModel<PreflopDiagramOptions>
    {
        private readonly UndoRedoManager _undoRedoManager;
        private int _sizeId;
        private double _edge;
        public ICommand IncrementSizeCommand { get; set; }
        public ICommand DecrementSizeCommand { get; set; }

        public PreflopDiagramViewModel(PreflopDiagramOptions model, UndoRedoManager undoRedoManager, object parent)
            : base(model, undoRedoManager, parent)
        {
            _undoRedoManager = undoRedoManager;
            IncrementSizeCommand = new RelayCommand(IncrementSizeExecute);
            DecrementSizeCommand = new RelayCommand(DecrementSizeExecute);
        }

        public override PreflopDiagramOptions GetModel(PreflopDiagramOptions model)
        {
            model.SizeId = SizeId;
            return base.GetModel(model);
        }

        public override void SetModel(PreflopDiagramOptions model)
        {
            SizeId = model.SizeId;
            // Edge is looked up from the id because the model stores only SizeId.
            Edge = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(model.SizeId).Edge;
            base.SetModel(model);
        }

        public int SizeId
        {
            get { return _sizeId; }
            set
            {
                _sizeId = value;
                RaisePropertyChanged(nameof(SizeId));
            }
        }

        public double Edge
        {
            get { return _edge; }
            set
            {
                _edge = value;
                RaisePropertyChanged(nameof(Edge));
            }
        }

        public void SetSize(PreflopDiagramSize size)
        {
            SizeId = size.Id;
            Edge = size.Edge;
            ConfigPreflopDiagram.I.LastCreatedDiagramSizeId = size.Id;
        }

        public void IncrementSizeExecute()
        {
            // Takes the first entry in Sizes whose edge exceeds Edge. With edges 100, 150, 200 and
            // Edge 150 it picks 200. When no edge is larger, nothing changes.
            foreach (var size in PreflopDiagramAllowedSizes.Sizes)
            {
                if (size.Edge > Edge)
                {
                    SizeId = size.Id;
                    Edge = size.Edge;
                    ConfigPreflopDiagram.I.LastCreatedDiagramSizeId = size.Id;
                    break;
                }
            }
        }

        public void DecrementSizeExecute()
        {
            // Scans from the end for the last entry whose edge is below Edge. With edges 100, 150,
            // 200 and Edge 150, index stops at 0 and picks 100. When none is smaller, index ends
            // at -1 and nothing changes.
            var index = PreflopDiagramAllowedSizes.Sizes.Count - 1;

            while (index >= 0)
            {
                var size = PreflopDiagramAllowedSizes.Sizes[index];
                if (size.Edge < Edge)
                    break;
                index--;
            }

            if (index >= 0)
                SetSize(PreflopDiagramAllowedSizes.Sizes[index]);
        }
    }
}
