using System;
using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// The colour markers users can put on players. The first marker with IsReg is the automatic
    /// marker for regulars, the first without it the one for fish.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigColorMarkersViewModel))]
    public class ConfigColorMarkers : SingleFileObject<ConfigColorMarkers>, IHasDefault<ConfigColorMarkers>
    {
        private static ConfigColorMarkers _instance;

        public static ConfigColorMarkers I => _instance ?? (_instance = new ConfigColorMarkers().Load());

        [ProtoMember(1)]
        public List<ColorMarker> ColorMarkers = new List<ColorMarker>();

        /// <summary>
        /// The ids are fixed, so markers saved on players keep pointing at the default markers.
        /// </summary>
        public ConfigColorMarkers Default()
        {
            return new ConfigColorMarkers
            {
                ColorMarkers = new List<ColorMarker>
                {
                    new ColorMarker { Id = new Guid("3c7f1d52-4b1e-4f0a-9d6e-1a2b3c4d5e01"), Color = "#FF4CAF50", Description = "Reg", IsReg = true },
                    new ColorMarker { Id = new Guid("3c7f1d52-4b1e-4f0a-9d6e-1a2b3c4d5e02"), Color = "#FFE53935", Description = "Fish", IsReg = false }
                }
            };
        }
    }
}
