namespace Common
{
    /// <summary>
    /// View model over a model of type T. SetModel copies the model's values into the view model;
    /// GetModel(model) writes the view model's values back onto the given model and returns it.
    /// </summary>
    public abstract class ViewModelBase<T> : ViewModelBase
    {
        protected ViewModelBase()
        {
        }

        /// <summary>
        /// Keeps the model and the parent, then fills the view model from the model unless setModel
        /// is false.
        /// </summary>
        protected ViewModelBase(T model, bool setModel = true, object parent = null)
        {
            Model = model;
            Parent = parent;

            if (setModel)
                SetModel(model);
        }

        /// <summary>
        /// The model the view model was built from; GetModel() writes into this instance.
        /// </summary>
        public T Model { get; set; }

        public abstract void SetModel(T model);

        public abstract T GetModel(T model);

        /// <summary>
        /// Writes the current values onto Model and returns it.
        /// </summary>
        public T GetModel()
        {
            return GetModel(Model);
        }
    }
}
