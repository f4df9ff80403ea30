namespace CalsaLiaLive.Traffic
{
    /// <summary>
    /// Key that decrypts the packet bodies of one live session.
    /// </summary>
    public class TrafficKey
    {
        public byte[] KeyBytes;
    }
}
