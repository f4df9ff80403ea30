/*
 * Wraps an ExpressionStat for editing. SetModel builds a nested expression editor that requires a
 * numeric result, and GetModel writes that editor's parsed expression back after the base class
 * copies its own fields.
 */
using ZenreVex.Model;

namespace ZenreVex.Common
{
    public class ExpressionStatViewModel : MultiEntityViewModel<ExpressionStat>
    {
        public ExpressionStatViewModel(ExpressionStat model)
            : base(model)
        {
        }

        public override void SetModel(ExpressionStat model)
        {
            base.SetModel(model);

            // ShouldBeDouble makes VerifyCommand reject any expression whose test result does not
            // parse as a double.
            Expression = new StatisticalExpressionViewModel(model.Expression) { ShouldBeDouble = true };
        }

        public override ExpressionStat GetModel(ExpressionStat model)
        {
            base.GetModel(model);
            model.Expression = Expression.GetModel();
            return model;
        }

        public StatisticalExpressionViewModel Expression
        {
            get { return expression; }
            set
            {
                this.expression = value;
                RaisePropertyChanged("Expression");
            }
        }

        private StatisticalExpressionViewModel expression;
    }
}
