/*
 * Declares Prism aggregator events for the saving, cloning, creation and deletion of
 * multi-entities. Each event carries the entity itself, except the clone event, whose payload
 * pairs the source with its copy. Only the saved event constrains T to MultiEntity.
 */
namespace ZenreVex.Common
{
    using Microsoft.Practices.Prism.Events;

    public class MultiEntitySaved<T> : CompositePresentationEvent<T>
        where T : MultiEntity
    {
    }

    public class MultiEntityCloned<T> : CompositePresentationEvent<MultiEntityClonedEventArgs<T>>
    {
    } 

    public class MultiEntityCreated<T> : CompositePresentationEvent<T>
    {
    }

    public class MultiEntityDeleted<T> : CompositePresentationEvent<T>
    {
    }

    public class MultiEntityClonedEventArgs<T>
    {
        #region Fields

        public T Source;

        public T Clon;

        #endregion

        #region Constructors and Destructors

        public MultiEntityClonedEventArgs()
        {
        }

        public MultiEntityClonedEventArgs(T source, T clon)
        {
            this.Source = source;
            this.Clon = clon;
        }

        #endregion
    }
}
