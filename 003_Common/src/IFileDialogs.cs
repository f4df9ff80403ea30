using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Folder and file choosers; a null result means the user cancelled.
    /// </summary>
    public interface IFileDialogs
    {
        string ChooseDirectory(string initialDirectory = null);

        List<string> ChooseFiles(bool multiSelect = true, string filter = null);

        string ChooseFileToSave(string defDir, string extension = null);
    }
}
