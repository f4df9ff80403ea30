/*
 * Adds the default Omaha game types to the configured game types and saves the configuration,
 * unless at least one Omaha type is already configured.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Model;

namespace ZenreVex
{
    public class Update3_2_1_208 : IUpdateStartupHandler
    {
        public string Version
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return "3.2.1.208"; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnUpdatedFirstRun()
        {
            // If we already have omaha game types
            if (ConfigGameTypes.I.GameTypes.Any(x => x.GameType.IsOmaha))
                return;

            // A fresh ConfigGameTypes supplies the defaults. Each added type gets an id generated
            // against the current ids, including the ones added in earlier passes, so the new ids
            // stay distinct.
            foreach (var gameType in new ConfigGameTypes().Default().GameTypes.Where(x => x.GameType.IsOmaha))
            {
                // Overriding Id to avoid collisions on older versions
                gameType.Id = IdHelper.GenerateUniqueShortId(ConfigGameTypes.I.GameTypes.ToList(x => x.Id));
                ConfigGameTypes.I.GameTypes.Add(gameType);
            }
            
            ConfigGameTypes.I.Save();
        }
    }
}
