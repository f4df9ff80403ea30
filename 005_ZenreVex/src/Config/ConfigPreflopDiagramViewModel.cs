/*
 * Holds editable copies of the preflop diagram settings for binding and moves them between a
 * ConfigPreflopDiagram model and observable properties. SetModel reads the fields it mirrors and
 * wraps the call ranges, the raise ranges and the action profit ranges in new list view models.
 * GetModel writes them back into the model it receives and returns that same object. Every
 * property setter calls RaisePropertyChanged with its own name, even when the value does not
 * change, and the preview view listens for these notifications to redraw. IsPreviewInDoubleMode is
 * the one property that neither method touches.
 */
using Common;

using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    public class ConfigPreflopDiagramViewModel : ConfigViewModelBase<ConfigPreflopDiagram>
    {
        /// <summary>
        /// Forwards all three arguments to the base constructor; setModel and parent default to
        /// true and null.
        /// </summary>
        public ConfigPreflopDiagramViewModel(ConfigPreflopDiagram model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        private bool m_displayAlternativeRangeInHUD;
        private bool m_displayAlternativeRangeInPopups;
        private bool m_displayAlternativeRangeInStatInfo;
        private bool m_separateAlternativeRangeInStatInfo;
        /// <summary>
        /// Wrap the model's raise and call color range lists; each SetModel call replaces them with
        /// new wrapper objects.
        /// </summary>
        private ListViewModel<ColorRange, ColorRangeViewModel> m_raiseColorRanges;
        private ListViewModel<ColorRange, ColorRangeViewModel> m_callColorRanges;

        /// <summary>
        /// View-only flag: SetModel and GetModel never read or write it, so it is not stored in the
        /// model.
        /// </summary>
        private bool m_isPreviewInDoubleMode;
        private PreflopRangeGroupsListViewModel m_actionProfitRanges;

        private bool m_excludeIfFacedRaiseOrBetInRangeResearch;
        private bool m_excludeIfFacedRaiseOrBetInHudPopups;


        /// <summary>
        /// Copies each mirrored field from the model. The three list properties get new objects, so
        /// anything still holding the earlier list objects keeps the old instances.
        /// </summary>
        public override void SetModel(ConfigPreflopDiagram model)
        {
            DisplayAlternativeRangeInHUD = model.DisplayAlternativeRangeInHUD;

            DisplayAlternativeRangeInPopups = model.DisplayAlternativeRangeInPopups;
            DisplayAlternativeRangeInStatInfo = model.DisplayAlternativeRangeInStatInfo;
            SeparateAlternativeRangeInStatInfo = model.SeparateAlternativeRangeInStatInfo;

            // Each list gets its own new UndoRedoManager instance, and the third argument is null.
            RaiseColorRanges = new ListViewModel<ColorRange, ColorRangeViewModel>(model.RaiseColorRanges, new UndoRedoManager(), null);

            CallColorRanges = new ListViewModel<ColorRange, ColorRangeViewModel>(model.CallColorRanges, new UndoRedoManager(), null);

            ActionProfitRanges = new PreflopRangeGroupsListViewModel(model.ActionProfitRanges);

            ExcludeIfFacedRaiseOrBetInHudPopups = model.ExcludeIfFacedRaiseOrBetInHudPopups;
            ExcludeIfFacedRaiseOrBetInRangeResearch = model.ExcludeIfFacedRaiseOrBetInRangeResearch;
        }

        /// <summary>
        /// Writes into the passed model and returns it instead of creating a new one;
        /// IsPreviewInDoubleMode is not written.
        /// </summary>
        public override ConfigPreflopDiagram GetModel(ConfigPreflopDiagram model)
        {
            // Each list is read back through its list view model's GetModel.
            model.CallColorRanges = CallColorRanges.GetModel();

            model.ActionProfitRanges = ActionProfitRanges.GetModel();

            model.DisplayAlternativeRangeInHUD = DisplayAlternativeRangeInHUD;

            model.ExcludeIfFacedRaiseOrBetInHudPopups = ExcludeIfFacedRaiseOrBetInHudPopups;
            model.ExcludeIfFacedRaiseOrBetInRangeResearch = ExcludeIfFacedRaiseOrBetInRangeResearch;

            model.DisplayAlternativeRangeInPopups = DisplayAlternativeRangeInPopups;
            model.DisplayAlternativeRangeInStatInfo = DisplayAlternativeRangeInStatInfo;
            model.SeparateAlternativeRangeInStatInfo = SeparateAlternativeRangeInStatInfo;

            model.RaiseColorRanges = RaiseColorRanges.GetModel();


            return model;
        }


        /// <summary>
        /// Like every setter here, it assigns and notifies without comparing against the old value,
        /// so setting the same value again still sends a notification and redraws any subscribed
        /// preview.
        /// </summary>
        public bool DisplayAlternativeRangeInHUD
        {
            get
            {
                return m_displayAlternativeRangeInHUD;
            }

            set
            {
                m_displayAlternativeRangeInHUD = value;
                RaisePropertyChanged("DisplayAlternativeRangeInHUD");
            }
        }

        public bool DisplayAlternativeRangeInPopups
        {
            get
            {
                return m_displayAlternativeRangeInPopups;
            }

            set
            {
                m_displayAlternativeRangeInPopups = value;
                RaisePropertyChanged("DisplayAlternativeRangeInPopups");
            }
        }

        public bool DisplayAlternativeRangeInStatInfo
        {
            get
            {
                return m_displayAlternativeRangeInStatInfo;
            }

            set
            {
                m_displayAlternativeRangeInStatInfo = value;
                RaisePropertyChanged("DisplayAlternativeRangeInStatInfo");
            }
        }

        public bool SeparateAlternativeRangeInStatInfo
        {
            get
            {
                return m_separateAlternativeRangeInStatInfo;
            }

            set
            {
                m_separateAlternativeRangeInStatInfo = value;
                RaisePropertyChanged("SeparateAlternativeRangeInStatInfo");
            }
        }

        /// <summary>
        /// The string passed to RaisePropertyChanged must match the property name exactly for
        /// listeners keyed on the name to react.
        /// </summary>
        public ListViewModel<ColorRange, ColorRangeViewModel> RaiseColorRanges
        {
            get
            {
                return m_raiseColorRanges;
            }

            set
            {
                m_raiseColorRanges = value;
                RaisePropertyChanged("RaiseColorRanges");
            }
        }

        public ListViewModel<ColorRange, ColorRangeViewModel> CallColorRanges
        {
            get
            {
                return m_callColorRanges;
            }

            set
            {
                m_callColorRanges = value;
                RaisePropertyChanged("CallColorRanges");
            }
        }

        /// <summary>
        /// Setting it notifies like the other properties, so a subscribed preview redraws when it
        /// is toggled.
        /// </summary>
        public bool IsPreviewInDoubleMode
        {
            get
            {
                return m_isPreviewInDoubleMode;
            }

            set
            {
                m_isPreviewInDoubleMode = value;
                RaisePropertyChanged("IsPreviewInDoubleMode");
            }
        }

        /// <summary>
        /// Wraps model.ActionProfitRanges and is written back through its own GetModel.
        /// </summary>
        public PreflopRangeGroupsListViewModel ActionProfitRanges
        {
            get
            {
                return m_actionProfitRanges;
            }

            set
            {
                m_actionProfitRanges = value;
                RaisePropertyChanged("ActionProfitRanges");
            }
        }

        /// <summary>
        /// This flag and ExcludeIfFacedRaiseOrBetInHudPopups are copied to and from the model as
        /// separate fields.
        /// </summary>
        public bool ExcludeIfFacedRaiseOrBetInRangeResearch
        {
            get
            {
                return m_excludeIfFacedRaiseOrBetInRangeResearch;
            }

            set
            {
                m_excludeIfFacedRaiseOrBetInRangeResearch = value;
                RaisePropertyChanged("ExcludeIfFacedRaiseOrBetInRangeResearch");
            }
        }

        public bool ExcludeIfFacedRaiseOrBetInHudPopups
        {
            get
            {
                return m_excludeIfFacedRaiseOrBetInHudPopups;
            }

            set
            {
                m_excludeIfFacedRaiseOrBetInHudPopups = value;
                RaisePropertyChanged("ExcludeIfFacedRaiseOrBetInHudPopups");
            }
        }
    }
}
