/*
 * Shows the standard folder, open and save dialogs and returns the chosen paths as plain strings,
 * turning a cancelled dialog or a thrown exception into a null or empty result instead of letting
 * it escape.
 */
using Ookii.Dialogs.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace Common
{
    public class FileDialogHelper : IFileDialogs
    {
        /// <summary>
        /// Uses the dialog filter format of a label, a bar, then semicolon-separated patterns, and
        /// can be passed as the filter of ChooseFiles.
        /// </summary>
        public static string ImageFilter = "All Graphics Types|*.bmp;*.jpg;*.jpeg;*.png;*.tif;*.tiff";

        public string ChooseDirectory(string initialDirectory = null)
        {
            try
            {
                var dlg = new VistaFolderBrowserDialog();

                bool? result;

                try
                {
                    if (initialDirectory != null)
                    {
                        // A trailing backslash is added only when absent, e.g. C:\Data becomes
                        // C:\Data\.
                        dlg.SelectedPath = initialDirectory.EndsWith("\\") ? initialDirectory : initialDirectory + "\\";
                    }

                    result = dlg.ShowDialog();
                }
                catch (Exception e)
                {
                    // If showing with the initial path throws, the dialog is reset to its defaults
                    // and shown once more; a throw from that second attempt reaches the outer
                    // catch and gives null.
                    dlg.Reset();
                    result = dlg.ShowDialog();
                }

                if (result.HasValue && result.Value)
                {
                    return dlg.SelectedPath;
                }
            }
            catch (Exception e)
            {
                return null;
            }

            return null;
        }

        public List<string> ChooseFiles(bool multiSelect = true, string filter = null)
        {
            try
            {
                var dlg = new VistaOpenFileDialog {Filter = filter, Multiselect = multiSelect};

                var result = dlg.ShowDialog();

                if (result.HasValue && result.Value)
                {
                    // With single selection only FileName is used, so the list holds exactly one
                    // path.
                    return (!multiSelect ? new[] {dlg.FileName} : dlg.FileNames).ToList();
                }
            }
            catch (Exception e)
            {
                // A failure yields an empty list, while a cancelled dialog falls through to null,
                // so callers must handle both.
                return new List<string>();
            }

            return null;
        }

        public string ChooseFileToSave(string defDir, string extension = null)
        {
            try
            {
                var dlg = new Microsoft.Win32.SaveFileDialog();

                if (extension != null)
                {
                    dlg.DefaultExt = extension;
                }

                var result = dlg.ShowDialog();

                if (result.HasValue && result.Value)
                {
                    return dlg.FileName;
                }
            }
            catch (Exception e)
            {
            }

            return null;
        }
    }
}
