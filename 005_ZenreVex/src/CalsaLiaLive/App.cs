namespace CalsaLiaLive
{
    /// <summary>
    /// Settings of the live part of the application. IsVerbose makes live entities write their
    /// full state into the logs.
    /// </summary>
    public class App
    {
        public static readonly App A = new App();

        public bool IsVerbose;
    }
}
