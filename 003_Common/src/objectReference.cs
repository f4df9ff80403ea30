namespace Common
{
    public class ObjectReference<T>
    {
        public T Value;
        public ObjectReference(T value)
        {
            Value = value;
        }
    }
}
