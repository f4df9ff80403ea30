/*
 * Mirrors the four ConfigLogging flags as bindable properties. SetModel copies them in from a
 * model, the setters raise PropertyChanged for the UI, and GetModel writes them back into a model.
 * Both copy methods must list the same fields, or a setting would be shown but not saved, or saved
 * but not shown.
 */
using Common;

namespace ZenreVex.Config
{
    public class ConfigLogginViewModel : ConfigViewModelBase<ConfigLogging>
    {
        private bool enableHudLogging;
        private bool enableAutoImportLogging;
        private bool enableDatabaseLogging;
        private bool isPokerMasterLoggingEnabled;

        public bool EnableHudLogging
        {
            get { return enableHudLogging; }
            set
            {
                enableHudLogging = value;
                // Raised on every assignment, even when the value does not change.
                RaisePropertyChanged(nameof(EnableHudLogging));
            }
        }

        public bool EnableAutoImportLogging
        {
            get { return enableAutoImportLogging; }
            set
            {
                enableAutoImportLogging = value;
                RaisePropertyChanged(nameof(EnableAutoImportLogging));
            }
        }

        public bool EnableDatabaseLogging
        {
            get { return enableDatabaseLogging; }
            set
            {
                enableDatabaseLogging = value;
                RaisePropertyChanged(nameof(EnableDatabaseLogging));
            }
        }

        public bool IsPokerMasterLoggingEnabled
        {
            get { return isPokerMasterLoggingEnabled;}
            set { isPokerMasterLoggingEnabled = value;
                RaisePropertyChanged(nameof(IsPokerMasterLoggingEnabled));
            }
        }

        public ConfigLogginViewModel(ConfigLogging model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
            // Runs whatever setModel is, so the properties are filled from the model even when
            // false is passed to the base.
            SetModel(model);
        }

        public override void SetModel(ConfigLogging model)
        {
            EnableHudLogging = model.EnableHudLogging;
            EnableAutoImportLogging = model.EnableAutoImportLogging;
            EnableDatabaseLogging = model.EnableDatabaseLogging;
            IsPokerMasterLoggingEnabled = model.IsPokerMasterLoggingEnabled;
        }

        public override ConfigLogging GetModel(ConfigLogging model)
        {
            // Writes into the caller's instance and returns that same object.
            model.EnableHudLogging = EnableHudLogging;
            model.EnableAutoImportLogging = EnableAutoImportLogging;
            model.EnableDatabaseLogging = EnableDatabaseLogging;
            model.IsPokerMasterLoggingEnabled = IsPokerMasterLoggingEnabled;
            return model;
        }
    }
}
