namespace Common
{
    public interface IConverter<TIn, TOut>
    {
        TOut Convert(TIn obj);
    }
}
