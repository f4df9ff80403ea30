using System.Text;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Live
{
    /// <summary>
    /// Imports a finished live hand into the database right away, the way auto import brings in
    /// hands read from files.
    /// </summary>
    public class LiveAutoImportService
    {
        private readonly AutoImportHelper _autoImportHelper;

        public LiveAutoImportService(AutoImportHelper autoImportHelper)
        {
            _autoImportHelper = autoImportHelper;
        }

        /// <summary>
        /// hh is the hand's history text; it is what gets stored and parsed again. Returns the
        /// number of hands imported, 0 when the hand is already in the database.
        /// </summary>
        public int ImportLiveHand(string hh, Hand hand)
        {
            return _autoImportHelper.ImportNewHands(new[] { HandLightParseResult.FromLiveHand(hand, new StringBuilder(hh)) });
        }
    }
}
