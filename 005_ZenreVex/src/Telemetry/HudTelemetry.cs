using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Telemetry
{
    /// <summary>
    /// Properties about the user's HUD setup, sent with the application closing event: how many
    /// HUD and popup profiles are stored and how many of them the user made himself.
    /// </summary>
    public static class HudTelemetry
    {
        public static Dictionary<string, string> GetProperties()
        {
            var hudProfiles = Workflow.Get<Repository<HudProfile>>().ListObjects;
            var popupProfiles = Workflow.Get<Repository<PopupProfile>>().ListObjects;

            return new Dictionary<string, string>
            {
                { "Hud profiles count", hudProfiles.Count.ToString(CultureInfo.InvariantCulture) },
                { "Custom hud profiles count", hudProfiles.Count(x => !x.IsBase).ToString(CultureInfo.InvariantCulture) },
                { "Popup profiles count", popupProfiles.Count.ToString(CultureInfo.InvariantCulture) },
                { "Custom popup profiles count", popupProfiles.Count(x => !x.IsBase).ToString(CultureInfo.InvariantCulture) },
            };
        }
    }
}
