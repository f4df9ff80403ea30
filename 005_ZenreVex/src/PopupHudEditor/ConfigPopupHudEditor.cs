using System;
using System.Collections.Generic;
using Common;
using ProtoBuf;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// State of the popup and HUD editors kept between runs: panel sizes, last chosen profiles,
    /// recent backgrounds and the hand history used for the preview.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigPopupHudEditor : SingleFileObject<ConfigPopupHudEditor>
    {
        private static ConfigPopupHudEditor _instance;

        public static ConfigPopupHudEditor I => _instance ?? (_instance = new ConfigPopupHudEditor().Load());

        [ProtoMember(1)]
        public double FiltersTreeWidth;

        [ProtoMember(2)]
        public double PropertiesPanelWidth;

        [ProtoMember(3)]
        public bool IsFiltersPanelCollapsed;

        [ProtoMember(4)]
        public bool IsPropertiesPanelCollapsed;

        [ProtoMember(5)]
        public int LastSelectedHudProfileId;

        [ProtoMember(6)]
        public int LastSelectedPopupProfileId;

        [ProtoMember(7)]
        public string PreviewedHandHistory;

        /// <summary>
        /// Most recent first.
        /// </summary>
        [ProtoMember(8)]
        public List<string> LastSelectedBackgrounds = new List<string>();

        /// <summary>
        /// The postflop diagram put into a cell by the editor's insert command.
        /// </summary>
        [ProtoMember(9)]
        public PostflopDiagramDragInfo LastPostflopDiagramInfo = new PostflopDiagramDragInfo();
    }
}
