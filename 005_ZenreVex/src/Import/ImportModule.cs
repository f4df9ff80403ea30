using System;
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Import
{
    public class ImportModule
    {
        /// <summary>
        /// Registers the import services and starts auto import. The worker's start reads the
        /// folders and imports what is new, so it runs off the UI thread.
        /// </summary>
        public void Initialize()
        {
            Workflow.RegisterInstance<IUnbuiltHandsProvider>(new UnbuiltHandsProvider());
            Workflow.RegisterInstance(new UnbuiltTournamentSummariesProvider());
            Workflow.RegisterInstance<ILastHandsProvider>(new LastHandsProvider());
            Workflow.RegisterInstance<IHandsOnTableProvider>(new HandsOnTableProvider());

            var autoImportWorker = new AutoImportWorker();
            Workflow.RegisterInstance(autoImportWorker);

            Task.Factory.StartNew(() =>
            {
                try
                {
                    autoImportWorker.Start();
                }
                catch (Exception ex)
                {
                    LogSessions.AutoImport.LogException("Failed to start auto import", ex);
                }
            }, TaskCreationOptions.LongRunning);
        }
    }
}
