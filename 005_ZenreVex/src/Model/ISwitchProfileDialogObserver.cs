namespace ZenreVex.Model
{
    /// <summary>
    /// Told what the user picked in the profile switch dialog: another profile for the current
    /// game type, or another game type together with its profile.
    /// </summary>
    public interface ISwitchProfileDialogObserver
    {
        void OnProfileSwitched(GameTypeOption gameType, int profileId);

        void OnGameTypeSwitched(GameTypeOption gameType, int profileId);
    }
}
