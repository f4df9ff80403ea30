using System;
using Common;
using ProtoBuf;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Layout of the filter editor kept between runs.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigFilterEditorWindow : SingleFileObject<ConfigFilterEditorWindow>
    {
        private static ConfigFilterEditorWindow _instance;

        public static ConfigFilterEditorWindow I => _instance ?? (_instance = new ConfigFilterEditorWindow().Load());

        [ProtoMember(1)]
        public double ActionDetailsPanelWidth;
    }
}
