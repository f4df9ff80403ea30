using System;
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;
using ZenreVex.Database.Providers;

namespace ZenreVex.Database
{
    /// <summary>
    /// Registers the database services in the workflow and starts loading the players and
    /// tournaments in the background. Runs after the model module, whose repositories the caches
    /// read.
    /// </summary>
    public class DatabaseModule
    {
        public void Initialize()
        {
            LogSessions.Main.EnterMethod("DatabaseModule.Initialize");

            Workflow.RegisterInstance<IDatabaseDialogService>(new DatabaseDialogServiceService());

            var regHelper = new RegHelper();
            Workflow.RegisterInstance<IRegHelper>(regHelper);
            Workflow.RegisterInstance<IColorMarkersProvider>(new ColorMarkersProvider(regHelper));

            Workflow.RegisterInstance(new ProcessedSummariesProvider());
            Workflow.RegisterInstance(new PsdCache());
            Workflow.RegisterInstance(new AliasPsdCache());
            Workflow.RegisterInstance(new BadgesCache());

            Workflow.RegisterInstance(new PlayerNotesProvider());
            Workflow.RegisterInstance(new AliasNotesProvider());
            Workflow.RegisterInstance(new QuickNotesService());

            var tournamentInfoRepository = new TournamentInfoRepository();
            Workflow.RegisterInstance(tournamentInfoRepository);
            Workflow.RegisterInstance(new TournamentSummaryRepository());

            var baseStatsRepository = new PlayersBaseStatsRepository();
            Workflow.RegisterInstance(baseStatsRepository);
            var playersRepository = new PlayersRepository();
            Workflow.RegisterInstance(playersRepository);

            LoadInBackground("TournamentInfoRepository", tournamentInfoRepository.Load);
            LoadInBackground("PlayersBaseStatsRepository", baseStatsRepository.Load);
            LoadInBackground("PlayersRepository", playersRepository.Load);

            LogSessions.Main.LeaveMethod("DatabaseModule.Initialize");
        }

        private static void LoadInBackground(string name, Action load)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    load();
                }
                catch (Exception e)
                {
                    LogSessions.Database.LogException($"Failed to load {name}", e);
                }
            });
        }
    }
}
