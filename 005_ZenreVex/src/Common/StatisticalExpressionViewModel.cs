/*
 * Edits a StatisticalExpression as display text in which stored filter ids are swapped for filter
 * names, while GetModel and verification turn names back into ids with
 * StatisticalExpression.ParseNames. Any change to Value clears IsVerified. VerifyCommand
 * test-evaluates the text and sets Error and IsVerified according to ShouldBeBoolean and
 * ShouldBeDouble.
 */
using System.Windows.Input;
using Common;
using Common.Helpers;
using Gurock.SmartInspect;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    public class StatisticalExpressionViewModel : ViewModelBase<StatisticalExpression>
    {
        public bool ShouldBeBoolean;
        public bool ShouldBeDouble;

        public StatisticalExpressionViewModel(StatisticalExpression model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        public override void SetModel(StatisticalExpression model)
        {
            Value = model.Value;

            foreach (var filterId in model.FiltersIds)
            {
                // The id's text is replaced everywhere it occurs as a substring. When no filter is
                // found for an id, the id stays as it is.
                Value = Value.Replace(filterId.ToString(), filterId.GetFilter()?.Name ?? filterId.ToString());
            }
        }

        public override StatisticalExpression GetModel(StatisticalExpression model)
        {
            var result = StatisticalExpression.ParseNames(this.Value);
            model.Value = result.Value;
            model.FiltersIds = result.FiltersIds;
            return model;
        }

        public string Value
        {
            get
            {
                return valueText;
            }
            set
            {
                // Only a real change resets verification, so assigning the same text keeps a
                // passed check.
                if (valueText != value)
                {
                    valueText = value;
                    IsVerified = false;
                    RaisePropertyChanged("Value");
                }
            }
        }

        public bool IsVerified
        {
            get
            {
                return isVerified;
            }
            set
            {
                isVerified = value;

                // Passing verification clears the old message. Setting false leaves Error as the
                // caller set it, which is why VerifyExecute assigns Error first.
                if (value)
                    Error = null;

                RaisePropertyChanged("IsVerified");
            }
        }

        public string Error
        {
            get
            {
                return error;
            }
            set
            {
                error = value;
                RaisePropertyChanged("Error");
            }
        }

        public ICommand VerifyCommand
        {
            // Each read creates a new RelayCommand.
            get { return new RelayCommand(VerifyExecute); }
        }

        public ICommand OpenHelpCommand
        {
            get { return new RelayCommand(OpenHelpExecute); }
        }

        public void OpenHelpExecute()
        {
            string url = ZenreVex.Config.ConfigLanguage.I.Language == Languages.English
                ? "http://help.example/Help/Index/ExpressionSyntax"
                : "http://help.example/Help/Index/ExpressionSyntax";
            UrlHelper.OpenUrl(url, LogSessions.Main);
        }

        void VerifyExecute()
        {
            // Blank or whitespace text counts as valid without being evaluated.
            if (string.IsNullOrWhiteSpace(Value))
            {
                IsVerified = true;
                return;
            }

            try
            {
                var result = StatisticalExpression.ParseNames(this.Value);
                var testResult = ExpressionHelper.TestEvaluate(result);

                double testResultDouble = 0;
                if (ShouldBeBoolean && !(testResult is bool))
                {
                    Error = Properties.Config.ExpressionResultShouldBeBool;
                    IsVerified = false;
                    return;
                }

                // The result is checked through its text. For example, 3.5 gives "3.5" and passes,
                // while a boolean gives "True" and fails.
                if (ShouldBeDouble && !double.TryParse(testResult.ToString(), out testResultDouble))
                {
                    Error = Properties.Config.ExpressionResultShouldBeNumeric; ;
                    IsVerified = false;
                    return;
                }
                IsVerified = true;
            }
            catch (System.Exception ex)
            {
                // Exceptions from parsing or test evaluation become the displayed error text.
                Error = ex.Message;
                IsVerified = false;
            }
        }

        string valueText;
        bool isVerified;
        string error;
    }
}
