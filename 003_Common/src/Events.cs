/*
 * Event argument types: one wraps a single value, one pairs an object with its clone, and one
 * marks a created object as cloned or not. The last two do not derive from EventArgs.
 */
using System;

namespace Common
{
  public class SingleValueEventArgs<T> : EventArgs
  {
    /// <summary>
    /// Initializes a new instance of SingleValueEventArgs
    /// </summary>
    /// <param name="newValue"></param>
    public SingleValueEventArgs(T newValue)
    {
      this.NewValue = newValue;
    }

    private T _NewValue;

    /// <summary>
    /// Gets or sets the NewValue
    /// </summary>
    public T NewValue
    {
      get { return this._NewValue; }
      set { this._NewValue = value; }
    }
  }

  public class ClonedEventArgs<T>
  {
    public T ObjectToClone;

    public T Clon;
    public ClonedEventArgs(T objectToClone, T clon)
    {
      this.ObjectToClone = objectToClone;
      this.Clon = clon;
    }
  }

  public class ObjectCreatedEventArgs<T>
  {
    public T CreatedObject;

    /// <summary>
    /// True when CreatedObject came from cloning rather than from plain creation.
    /// </summary>
    public bool IsCloned;

    public ObjectCreatedEventArgs(T newObj, bool isCloned)
    {
      this.CreatedObject = newObj;
      this.IsCloned = isCloned;
    }
  }
}
