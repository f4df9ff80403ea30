namespace ZenreVex.ParseAndProcess.Helpers
{
    /// <summary>
    /// imported handHistory looks like real handHistory (not imported)
    /// based on presence of required blanks for example
    /// </summary>
    public interface IVerifyHand
    {
        /// <summary>
        /// Checks the hand and gives no result back.
        /// </summary>
        void Verify(Hand hand);
    }
}
