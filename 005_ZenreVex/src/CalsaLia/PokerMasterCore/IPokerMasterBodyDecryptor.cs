namespace CalsaLia.PokerMasterCore
{
    /// <summary>
    /// Decrypts the body of a PokerMaster packet with the session's key. Null when the body can't
    /// be decrypted.
    /// </summary>
    public interface IPokerMasterBodyDecryptor
    {
        byte[] Decrypt(byte[] body, byte[] key);
    }
}
