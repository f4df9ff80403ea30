/*
 * Defines view-model types built on ObservableObject and IViewModel, where each view model exposes
 * its model both typed and as object, receives it through SetModel, and has an ApplyChanges step.
 * ViewModelBasic keeps the model in a plain field. SomeClientViewModel composes two child view
 * models, one for each model field of SomeClient, and forwards ApplyChanges to both.
 */
namespace Common.MVVM.ViewModels
{
    using System.Runtime.CompilerServices;

    public class SomeModel
    {
    }

    public class SomeModel1 : SomeModel
    {
    }

    public abstract class ViewModelBasic<T> : ObservableObject, IViewModel<T>, IViewModel
    {
        private T m_Model;

        /// <summary>
        /// The explicit implementation lets callers that hold only the non-generic IViewModel read
        /// the model as object.
        /// </summary>
        object IViewModel.Model => Model;

        public T Model
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return m_Model; }
            // The setter only stores the value and raises no property-change notification.
            [MethodImpl(MethodImplOptions.NoInlining)] set { m_Model = value; }
        }

        public abstract void ApplyChanges();
        public abstract void SetModel(T model);
    }

    public class ViewModelBaseNew : ObservableObject
    {
    }

    public partial class SomeViewModel : ViewModelBaseNew, IViewModel<SomeModel>, IViewModel
    {
        object IViewModel.Model => Model;

        public SomeModel Model { get; private set; }

        public virtual void ApplyChanges()
        {
            throw new System.NotImplementedException();
        }

        public void SetModel(SomeModel model)
        {
            Model = model;
            throw new System.NotImplementedException();
        }
    }

    public class SomeViewModel1 : SomeViewModel, IViewModel<SomeModel1>, IViewModel
    {
        public SomeViewModel1(SomeModel1 model) : base(model)
        {

        }

        public SomeModel1 Model { get; private set; }

        public override void ApplyChanges()
        {
            base.ApplyChanges();
            throw new System.NotImplementedException();
        }

        public void SetModel(SomeModel1 model)
        {
            Model = model;
            base.SetModel(model);
            throw new System.NotImplementedException();
        }
    }

    public class SomeClient
    {
        public SomeModel SomeModel;
        public SomeModel1 SomeModel1;
    }

    public class SomeClientViewModel : IViewModel<SomeClient>, IViewModel
    {
        public SomeViewModel SomeViewModel;
        public SomeViewModel1 SomeViewModel1;

        object IViewModel.Model => Model;

        private readonly SomeClient _model;

        public SomeClient Model => _model;

        public void ApplyChanges()
        {
            SomeViewModel.ApplyChanges();
            // Calls the children in order; if SetModel has not run first, both are null and this
            // throws NullReferenceException.
            SomeViewModel1.ApplyChanges();
        }

        public void SetModel(SomeClient model)
        {
            // Replaces both children with new view models over the client's two model fields; a
            // null model throws NullReferenceException.
            SomeViewModel = new SomeViewModel(model.SomeModel);
            SomeViewModel1 = new SomeViewModel1(model.SomeModel1);
        }
    }
}
