namespace ZenreVex.DataView
{
    public interface IHandPlotViewStateObserver
    {
        void OnPlayerHighlighted(string nickname);
    }
}
