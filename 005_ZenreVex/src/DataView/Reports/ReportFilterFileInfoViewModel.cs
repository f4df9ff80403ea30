/*
 * Wraps a ReportFilterFileInfo for binding, exposing its file name and a selection flag that both
 * raise change notifications.
 */
using Common;

namespace ZenreVex.DataView.Reports
{
    public class ReportFilterFileInfoViewModel : ObservableObject
    {
        private ReportFilterFileInfo model;
        private string fileName;
        private bool isSelected;

        public ReportFilterFileInfoViewModel(ReportFilterFileInfo model)
        {
            // Construction goes through OnModelChanged, so a null model throws
            // NullReferenceException when its FileName is read.
            OnModelChanged(model);
        }

        public ReportFilterFileInfo Model
        {
            get { return model; }
            set { model = value; }
        }

        public string FileName
        {
            get { return fileName; }
            set
            {
                fileName = value;
                RaisePropertyChanged(nameof(FileName));
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public void OnModelChanged(ReportFilterFileInfo model)
        {
            // FileName is a copy that only OnModelChanged refreshes from the model, and setting
            // Model raises no notification.
            FileName = model.FileName;
            Model = model;
        }
    }
}
