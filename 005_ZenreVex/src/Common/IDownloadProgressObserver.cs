namespace ZenreVex.Common
{
    /// <summary>
    /// Told about the steps of a file download.
    /// </summary>
    public interface IDownloadProgressObserver
    {
        void OnDownloadStarted();

        void OnDownloadSizeKnown(int size);

        void OnBytesReceived(int count);

        void OnDownloadCompleted();
    }
}
