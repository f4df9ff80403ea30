using Common;
using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Static registry from a model type to a view model constructor. It is kept in three separate
    /// tables by the number of extra parameters.
    /// </summary>
    public class ViewModelFactory
    {
        private static Dictionary<Type, object> m_TypeModelDictionary;
        private static Dictionary<Type, object> m_TypeModel1ParamDictionary;
        private static Dictionary<Type, object> m_TypeModel2ParamDictionary;
        static ViewModelFactory()
        {
            m_TypeModelDictionary = new Dictionary<Type, object>();
            m_TypeModel1ParamDictionary = new Dictionary<Type, object>();
            m_TypeModel2ParamDictionary = new Dictionary<Type, object>();
        }

        #region Register ViewModel
        /// <summary>
        /// ViewModel constructor must accept 1 parameter being the model object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="viewModelContructor"></param>
        public static void RegisterViewModel<T>(Func<T, ViewModelBase<T>> viewModelContructor)
        {
            // Registering again for the same model type replaces the previous constructor.
            m_TypeModelDictionary.AddOrSet(typeof(T), viewModelContructor);
        }

        /// <summary>
        /// ViewModel constructor must accept 2 parameter the first parameter being the model object and the second being registered type 1
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="viewModelContructor"></param>
        public static void RegisterViewModel<T, TParam1>(Func<T, TParam1, ViewModelBase<T>> viewModelContructor)
        {
            m_TypeModel1ParamDictionary.AddOrSet(typeof(T), viewModelContructor);
        }

        /// <summary>
        /// ViewModel constructor must accept 3 parameter the first parameter being the model object, the second and third being registered type 1&amp;2
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="viewModelContructor"></param>
        public static void RegisterViewModel<T, TParam1, TParam2>(Func<T, TParam1, TParam2, ViewModelBase<T>> viewModelContructor)
        {
            m_TypeModel2ParamDictionary.AddOrSet(typeof(T), viewModelContructor);
        }
        #endregion

        /// <summary>
        /// Looks up by the static type T, not the runtime type of the model. So a model passed as a
        /// base type needs a registration for that base type.
        /// </summary>
        public static ViewModelBase<T> GetViewModel<T>(T model)
        {
            return m_TypeModelDictionary.GetValue(typeof(T)).Cast<Func<T, ViewModelBase<T>>>().Invoke(model);
        }

        /// <summary>
        /// Only the model type is the key. TParam1 must match the registered delegate type exactly,
        /// or the cast fails.
        /// </summary>
        public static ViewModelBase<T> GetViewModel<T, TParam1>(T model, TParam1 param1)
        {
            return m_TypeModel1ParamDictionary.GetValue(typeof(T)).Cast<Func<T, TParam1, ViewModelBase<T>>>().Invoke(model, param1);
        }

        /// <summary>
        /// The two-parameter table is separate, so a model type may have constructors in all three
        /// tables at once.
        /// </summary>
        public static ViewModelBase<T> GetViewModel<T, TParam1, TParam2>(T model, TParam1 param1, TParam2 param2)
        {
            return m_TypeModel2ParamDictionary.GetValue(typeof(T)).Cast<Func<T, TParam1, TParam2, ViewModelBase<T>>>().Invoke(model, param1, param2);
        }
    }
}
