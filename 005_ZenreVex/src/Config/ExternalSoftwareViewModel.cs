using System.Windows.Input;
using Common;
using Common.Helpers;

namespace ZenreVex.Config
{
    /// <summary>
    /// A converter or helper program a room needs, with the link it is downloaded from.
    /// </summary>
    public class ExternalSoftwareViewModel : ObservableObject
    {
        public ExternalSoftwareViewModel(string name, string downloadLink)
        {
            Name = name;
            DownloadLink = downloadLink;
        }

        public string Name { get; }

        public string DownloadLink { get; }

        public ICommand OpenDownloadLinkCommand => new RelayCommand(() => UrlHelper.OpenUrl(DownloadLink));
    }
}
