using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Import.Providers.HandsFromFiles;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.ParseAndProcess.Helpers;

namespace ZenreVex.Import
{
    /// <summary>
    /// The first step of a manual import: reads hand histories (from files or as text), light
    /// parses them and stores the new ones in handhistory, with the players' base counts.
    /// Statistics are built afterwards by Build Stats. A hand that cannot be read is skipped and
    /// counted as an error; a hand already stored is counted as a duplicate.
    /// </summary>
    public class LightManualImportHelper : IDisposable
    {
        private readonly LightImportObserver _observer;
        private readonly CancellationToken _cancellationToken;
        private readonly DateTime _minDatePlayed;
        private readonly SaveHandLightServiceCopyIn _saveService;
        private readonly PlayersBaseStatsRepository _baseStats = PlayersBaseStatsRepository.Instance;
        private readonly HashSet<string> _importedInThisRun = new HashSet<string>();
        private DateTime _minDateImported = DateTime.MaxValue;
        private DateTime _maxDateImported = DateTime.MinValue;

        public LightManualImportHelper(LightImportObserver observer, CancellationToken cancellationToken, DateTime minDatePlayed)
        {
            _observer = observer;
            _cancellationToken = cancellationToken;
            _minDatePlayed = minDatePlayed;
            // An import number of 0 never equals the current one, so the hands wait for Build
            // Stats.
            _saveService = new SaveHandLightServiceCopyIn(0);
        }

        /// <summary>
        /// Imports every hand of the files, and the tournament summaries among them. Returns the
        /// number of hands stored.
        /// </summary>
        public int ImportFromFiles(IEnumerable<string> files)
        {
            int imported = 0;
            foreach (string file in files)
            {
                if (_cancellationToken.IsCancellationRequested)
                    break;

                try
                {
                    if (TournamentSummaryParseHelper.IsTournamentSummary(FileHelper.GetJustFileName(file)))
                    {
                        ImportTournamentSummary(file);
                    }
                    else
                    {
                        foreach (HhStrokes hhStrokes in HandsFromFilesProvider.GetHandHistoriesFromFile(file))
                        {
                            if (_cancellationToken.IsCancellationRequested)
                                break;

                            if (ImportHand(hhStrokes.Hh, hhStrokes.Strokes))
                                imported++;
                        }
                    }

                    if (!_cancellationToken.IsCancellationRequested)
                        ImportedFilesService.MarkFileAsImported(file);
                }
                catch (Exception ex)
                {
                    LogSessions.Import.LogExceptionUnique($"in LightManualImportHelper.ImportFromFiles, file {file}", ex);
                }

                _observer.OnFileProcessed(file);
            }

            return imported;
        }

        /// <summary>
        /// Imports hand histories given as text. Returns the number of hands stored.
        /// </summary>
        public int ImportFromHandHistory(IEnumerable<string> handHistories)
        {
            int imported = 0;
            foreach (string handHistory in handHistories)
            {
                if (_cancellationToken.IsCancellationRequested)
                    break;

                var hh = new StringBuilder(handHistory);
                if (ImportHand(hh, hh.GetStrokes()))
                    imported++;
            }

            return imported;
        }

        private bool ImportHand(StringBuilder hh, List<string> strokes)
        {
            HandLightParseResult light = ParseLightHelper.ParseLightOrCatch(hh, strokes);
            if (light == null)
            {
                _observer.OnError(hh.ToString());
                return false;
            }

            if (light.DatePlayed.HasValue && light.DatePlayed.Value < _minDatePlayed)
                return false;

            string key = (int)light.Room + ":" + light.GameNumber;
            if (_importedInThisRun.Contains(key) || DatabaseService.DatabaseContainsHand(light.GameNumber, light.Room))
            {
                _observer.OnDuplicate(light);
                return false;
            }

            _saveService.AddHandToCache(light);
            _importedInThisRun.Add(key);
            light.PlayersParseData?.ForEach(x => _baseStats.UpdateBaseStats(x, light.Room));

            if (light.DatePlayed.HasValue)
            {
                if (light.DatePlayed.Value < _minDateImported)
                    _minDateImported = light.DatePlayed.Value;
                if (light.DatePlayed.Value > _maxDateImported)
                    _maxDateImported = light.DatePlayed.Value;
            }

            _observer.OnHandImported(light);
            return true;
        }

        private void ImportTournamentSummary(string file)
        {
            string text = File.ReadAllText(file);
            TournamentSummaryParseData summary = TournamentSummaryParseHelper.ParseOrCatch(text);
            if (summary == null)
            {
                _observer.OnError(text);
                return;
            }

            if (new TournamentSummaryDuplicatesService().IsImported(summary.TournamentId, summary.Room))
                return;

            // As with hands, import number 0 leaves the summary for Build Stats.
            using (var db = new SaveTournamentSummaryCopyIn(0))
                db.Write(new TournamentSummarySaveData(summary, text));

            Workflow.Get<UnbuiltTournamentSummariesProvider>().IncrementSummariesCount(1);
        }

        /// <summary>
        /// Commits the stored hands, the players' base counts and the range of dates played, then
        /// ends the observer: stopped when the import was cancelled, completed otherwise.
        /// </summary>
        public void Dispose()
        {
            _saveService.Dispose();
            _baseStats.FlushChanges();

            if (_minDateImported != DateTime.MaxValue && DatabaseService.MinDatePlayed > _minDateImported)
                DatabaseService.MinDatePlayed = _minDateImported;
            if (_maxDateImported != DateTime.MinValue && DatabaseService.MaxDatePlayed < _maxDateImported)
                DatabaseService.MaxDatePlayed = _maxDateImported;

            if (_cancellationToken.IsCancellationRequested)
                _observer.OnStopped();
            else
                _observer.OnCompleted();
        }
    }
}
