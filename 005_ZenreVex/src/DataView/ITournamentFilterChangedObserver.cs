namespace ZenreVex.DataView
{
    public interface ITournamentFilterChangedObserver
    {
        void OnTournamentFilterChanged(TournamentInfoFilter filter);
    }
}
