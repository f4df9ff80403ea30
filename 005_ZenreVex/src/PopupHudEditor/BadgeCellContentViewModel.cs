using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell showing a badge: which badge, its alignment and the popup it opens.
    /// </summary>
    public class BadgeCellContentViewModel : MultiEntityCellContentViewModel<BadgeCellContent, Badge>
    {
        private string _badgeName;

        public BadgeCellContentViewModel(BadgeCellContent model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        public string BadgeName
        {
            get { return _badgeName; }
            set
            {
                _badgeName = value;
                RaisePropertyChanged(nameof(BadgeName));
            }
        }

        public override void SetModel(BadgeCellContent model)
        {
            EntityId = model.BadgeId;
            HorizontalAlignment = model.HorizontalAlignment;
            VerticalAlignment = model.VerticalAlignment;
            IsPopupAssigned = model.IsPopupAssigned;
        }

        public override BadgeCellContent GetModel(BadgeCellContent model)
        {
            model.BadgeId = EntityId;
            model.HorizontalAlignment = HorizontalAlignment;
            model.VerticalAlignment = VerticalAlignment;
            GetPopupModel(model);
            return model;
        }

        protected override void SetEntityName(string name)
        {
            BadgeName = name;
        }

        public override string ToString()
        {
            return BadgeName ?? EntityId.ToString();
        }
    }
}
