using System.Linq;
using Common;

namespace ZenreVex.Common
{
    public static class ViewModelBaseExtensions
    {
        /// <summary>
        /// The model of a view model known only as ViewModelBase: the result of its
        /// ViewModelBase&lt;T&gt;.GetModel(), as a ProtoObject (null when the model is not one).
        /// </summary>
        public static ProtoObject GetModelBase(this ViewModelBase viewModel)
        {
            var getModel = viewModel?.GetType().GetMethods()
                .FirstOrDefault(x => x.Name == nameof(ViewModelBase<object>.GetModel) && x.GetParameters().Length == 0);

            return getModel?.Invoke(viewModel, null) as ProtoObject;
        }
    }
}
