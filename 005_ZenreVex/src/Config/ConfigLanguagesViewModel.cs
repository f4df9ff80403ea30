/*
 * Binds the language choice to the UI. Loading from the model is silent, while a change the user
 * makes saves right away and asks for a restart.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Config
{
    public class ConfigLanguagesViewModel : ConfigViewModelBase<ConfigLanguage>
    {
        private bool isInstantiated;
        private Languages language;

        public ConfigLanguagesViewModel(ConfigLanguage model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        public override void SetModel(ConfigLanguage model)
        {
            // The flag stays set during loading, so assigning Language here shows no dialog and
            // does not save.
            isInstantiated = true;
            Language = model.CustomLanguage ?? LanguageHelper.GetDefaultLanguage();
            isInstantiated = false;
        }

        public override ConfigLanguage GetModel(ConfigLanguage model)
        {
            // The default is stored as null, so the setting keeps following the helper's default
            // rather than pinning the current one.
            if (Language == LanguageHelper.GetDefaultLanguage())
                model.CustomLanguage = null;
            else
                model.CustomLanguage = Language;


            return model;
        }

        public List<Languages> AvailableLanguages
        {
            get
            {
                // A new list is built on each read.
                return new List<Languages>
                {
                    Languages.English,
                    Languages.Русский
                };
            }
        }

        public Languages Language
        {
            get { return language; }
            set
            {
                // Setting the same value does nothing, so no dialog and no save.
                if (language == value)
                    return;

                language = value;
                RaisePropertyChanged("Language");

                if (!isInstantiated)
                {
                    Workflow.Get<IMessageDialogService>().ShowOkDialog("Restart application to apply language");
                    // Saves right away instead of waiting for a separate apply step.
                    GetModel().Save();
                }
            }
        }
    }
}
