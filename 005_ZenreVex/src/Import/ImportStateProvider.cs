/*
 * Tracks whether a manual import is running: BeforeFilesImport sets the flag and AfterFilesImport
 * clears it.
 */
namespace ZenreVex.Import
{
	public class ImportStateProvider
	{
		public bool IsManualImportRunning { get; set; }

		private void BeforeFilesImport(object eventObject)
		{
			IsManualImportRunning = true;
		}
		private void AfterFilesImport(object eventObject)
		{
			IsManualImportRunning = false;
		}

	}
}
