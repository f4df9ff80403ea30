using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Picks the popup a cell opens: a whole popup profile or one stat page of a profile, by id.
    /// </summary>
    public class AssignedPopupDialogViewModel : ObservableObject
    {
        private int _assigenPopupId;

        public AssignedPopupDialogViewModel(int assignedPopupId)
        {
            _assigenPopupId = assignedPopupId;
        }

        /// <summary>
        /// Id of the chosen popup profile or stat page; 0 when none is chosen.
        /// </summary>
        public int AssigenPopupId
        {
            get { return _assigenPopupId; }
            set
            {
                _assigenPopupId = value;
                RaisePropertyChanged(nameof(AssigenPopupId));
                RaisePropertyChanged(nameof(SelectedPopup));
            }
        }

        /// <summary>
        /// The popup profiles and, after each, its stat pages.
        /// </summary>
        public List<MultiEntity> AvailablePopups =>
            Workflow.Get<Repository<PopupProfile>>().ListObjects
                .SelectMany(x => new MultiEntity[] { x }.Concat(x.Popup?.StatPages ?? Enumerable.Empty<StatPage>()))
                .ToList();

        public MultiEntity SelectedPopup
        {
            get { return AvailablePopups.FirstOrDefault(x => x.Id == AssigenPopupId); }
            set { AssigenPopupId = value?.Id ?? 0; }
        }
    }
}
