/*
 * Holds a 3x3 grid of alignment flags, one for each vertical and horizontal pair, and turns flag
 * changes into alignment events for a dialog. Each flag setter raises PropertyChanged, which the
 * class handles itself: when at least one flag is set it raises PreviewAlignmentChanged, stores
 * the alignment derived from the flags, then raises AlignmentChanged. Align clears the flags and
 * sets the one for a given pair, which takes the same path once the handler is attached. Both
 * constructors attach the handler last, so the initial flag raises no events.
 */
using Common;
using System;
using System.Windows;

namespace ZenreVex.Common
{
    public class AlignmentDialogViewModel : ObservableObject
    {
        //-------------------------------------------------
        public event Action<AlignmentDialogViewModel, AlignmentDialogChangedEventArgs> AlignmentChanged;
        /// <summary>
        /// Raised first, while the stored alignment properties still hold their previous values.
        /// </summary>
        public event Action<AlignmentDialogViewModel, AlignmentDialogChangedEventArgs> PreviewAlignmentChanged;
        //-------------------------------------------------
        public bool IsTopLeft
        {
            get { return _isTopLeft; }
            set
            {
                _isTopLeft = value;
                RaisePropertyChanged("IsTopLeft");
            }
        }
        public bool IsTopCenter
        {
            get { return _isTopCenter; }
            set
            {
                _isTopCenter = value;
                RaisePropertyChanged("IsTopCenter");
            }
        }
        public bool IsTopRight
        {
            get { return _isTopRigth; }
            set
            {
                _isTopRigth = value;
                RaisePropertyChanged("IsTopRight");
            }
        }
        public bool IsCenterLeft
        {
            get { return _isCenterLeft; }
            set
            {
                _isCenterLeft = value;
                RaisePropertyChanged("IsCenterLeft");
            }
        }
        public bool IsCenterCenter
        {
            get { return _isCenterCenter; }
            set
            {
                _isCenterCenter = value;
                RaisePropertyChanged("IsCenterCenter");
            }
        }
        public bool IsCenterRight
        {
            get { return _isCenterRigth; }
            set
            {
                _isCenterRigth = value;
                RaisePropertyChanged("IsCenterRight");
            }
        }
        public bool IsBottomLeft
        {
            get { return _isBottomLeft; }
            set
            {
                _isBottomLeft = value;
                RaisePropertyChanged("IsBottomLeft");
            }
        }
        public bool IsBottomCenter
        {
            get { return _isBottomСenter; }
            set
            {
                _isBottomСenter = value;
                RaisePropertyChanged("IsBottomCenter");
            }
        }
        public bool IsBottomRight
        {
            get { return _isBottomRigth; }
            set
            {
                _isBottomRigth = value;
                RaisePropertyChanged("IsBottomRight");
            }
        }
        //-------------------------------------------------
        private bool _isTopLeft = false;
        private bool _isTopCenter = false;
        private bool _isTopRigth = false;
        private bool _isCenterLeft = false;
        private bool _isCenterCenter = false;
        private bool _isCenterRigth = false;
        private bool _isBottomLeft = false;
        private bool _isBottomСenter = false;
        private bool _isBottomRigth = false;
        //-------------------------------------------------
        /// <summary>
        /// Starts with no flag set.
        /// </summary>
        public AlignmentDialogViewModel()
        {
            // VerticalAlignment and HorizontalAlignment keep their enum defaults, Top and Left,
            // until a flag is set, although the flags alone would derive Stretch.
            PropertyChanged += AlignmentDialogViewModel_PropertyChanged;
        }

        /// <summary>
        /// Starts with the flag of the given alignment set; from then on each flag the user sets
        /// raises the preview and changed events.
        /// </summary>
        public AlignmentDialogViewModel(VerticalAlignment vertical, HorizontalAlignment horizontal)
        {
            Align(vertical, horizontal);
            // Assigned directly after Align, so a pair with no matching flag, such as Stretch on
            // either axis, is still stored as given.
            VerticalAlignment = vertical;
            HorizontalAlignment = horizontal;
            PropertyChanged += AlignmentDialogViewModel_PropertyChanged;
        }

        /// <summary>
        /// Returns this so calls can be chained; once the handler is attached, setting the matching
        /// flag raises both events, while a pair with no matching flag raises none and leaves the
        /// stored properties unchanged.
        /// </summary>
        public AlignmentDialogViewModel Align(VerticalAlignment vertical, HorizontalAlignment horizontal)
        {
            AlignTo(vertical, horizontal);
            return this;
        }
        public VerticalAlignment VerticalAlignment { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        //-------------------------------------------------
        private bool _isInitializing = false;
        private bool _showPreviewRaised = false;
        private bool _updatedEventRaised = false;
        //-------------------------------------------------
        private void SetAll(bool value)
        {
            _isTopLeft = value;

            _isTopCenter = value;
            _isTopRigth = value;

            _isCenterLeft = value;
            _isCenterCenter = value;
            _isCenterRigth = value;

            _isBottomLeft = value;
            _isBottomСenter = value;
            _isBottomRigth = value;
        }
        /// <summary>
        /// True when any flag is set; with none set the handler skips every event, so clearing the
        /// last flag raises nothing.
        /// </summary>
        private bool ShowPreview()
        {
            return IsTopLeft 
                || IsTopCenter 
                || IsTopRight 
                || IsCenterLeft 
                || IsCenterCenter 
                || IsCenterRight 
                || IsBottomLeft 
                || IsBottomCenter 
                || IsBottomRight;
        }
        private void AlignTo(VerticalAlignment vertical, HorizontalAlignment horizontal)
        {
            _isInitializing = true;
            // Clearing first leaves exactly one flag true when the pair maps into the grid;
            // Stretch on either axis leaves all nine false.
            SetAll(false);

            if (horizontal == HorizontalAlignment.Left)
            {
                switch (vertical)
                {
                    case VerticalAlignment.Top:
                        IsTopLeft = true;
                        break;
                    case VerticalAlignment.Center:
                        IsCenterLeft = true;
                        break;
                    case VerticalAlignment.Bottom:
                        IsBottomLeft = true;
                        break;
                    default:
                        break;
                }
            }


            if(horizontal == HorizontalAlignment.Center)
            {
                switch (vertical)
                {
                    case VerticalAlignment.Top:
                        IsTopCenter = true;
                        break;
                    case VerticalAlignment.Center:
                        IsCenterCenter = true;
                        break;
                    case VerticalAlignment.Bottom:
                        IsBottomCenter = true;
                        break;
                    default:
                        break;
                }
            }

            if (horizontal == HorizontalAlignment.Right)
            {
                switch (vertical)
                {
                    case VerticalAlignment.Top:
                        IsTopRight = true;
                        break;
                    case VerticalAlignment.Center:
                        IsCenterRight = true;
                        break;
                    case VerticalAlignment.Bottom:
                        IsBottomRight = true;
                        break;
                    default:
                        break;
                }
            }
            _isInitializing = false;
        }
        /// <summary>
        /// Checks columns in the order Left, Center, Right and returns the first with a set flag;
        /// with IsTopRight and IsCenterLeft both set it returns Left, and with none set it returns
        /// Stretch.
        /// </summary>
        private HorizontalAlignment CalculateHorizontalAlign()
        {
            if (IsTopLeft || IsCenterLeft || IsBottomLeft)
                return HorizontalAlignment.Left;

            if (IsTopCenter || IsCenterCenter || IsBottomCenter)
                return HorizontalAlignment.Center;

            if (IsTopRight || IsCenterRight || IsBottomRight)
                return HorizontalAlignment.Right;

            return HorizontalAlignment.Stretch;
        }
        /// <summary>
        /// Checks rows in the order Top, Center, Bottom; for IsTopRight and IsCenterLeft it returns
        /// Top, so that pair yields Top and Left though neither flag is top-left.
        /// </summary>
        private VerticalAlignment CalculateVerticalAlign()
        {
            if (IsTopLeft || IsTopCenter || IsTopRight)
                return VerticalAlignment.Top;

            if (IsCenterLeft || IsCenterCenter || IsCenterRight)
                return VerticalAlignment.Center;

            if (IsBottomLeft || IsBottomCenter || IsBottomRight)
                return VerticalAlignment.Bottom;

            return VerticalAlignment.Stretch;
        }
        //-------------------------------------------------
        private void AlignmentDialogViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Every flag property name contains Is, so any flag change, including one set to
            // false, gets through; the handler runs synchronously inside the setter.
            if (e.PropertyName.Contains("Is"))
            {
                if (ShowPreview())
                {
                    SendShowPreviewEvent();
                    // Updated between the two events, so PreviewAlignmentChanged handlers read the
                    // old stored alignment and AlignmentChanged handlers read the new one.
                    VerticalAlignment = CalculateVerticalAlign();
                    HorizontalAlignment = CalculateHorizontalAlign();
                    SendUpdatedEvent();
                }
            }
        }
        private void SendShowPreviewEvent()
        {
            // Re-entry guard: if a preview handler sets a flag, the nested pass skips this event
            // but still updates the stored alignment and raises AlignmentChanged before the outer
            // pass raises it again.
            if (_showPreviewRaised)
                return;

            _showPreviewRaised = true;
            // The args are computed from the flags, not from the stored properties.
            PreviewAlignmentChanged?.Invoke(this, new AlignmentDialogChangedEventArgs(CalculateVerticalAlign(), CalculateHorizontalAlign()));
            _showPreviewRaised = false;
        }
        private void SendUpdatedEvent()
        {
            // Re-entry guard: a flag set from an AlignmentChanged handler still raises
            // PreviewAlignmentChanged and updates the stored alignment, but the nested
            // AlignmentChanged is skipped.
            if (_updatedEventRaised)
                return;

            _updatedEventRaised = true;
            AlignmentChanged?.Invoke(this, new AlignmentDialogChangedEventArgs(CalculateVerticalAlign(), CalculateHorizontalAlign()));
            _updatedEventRaised = false;
        }
    }
}
