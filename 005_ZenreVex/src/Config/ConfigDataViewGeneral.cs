/*
 * Holds the general data-view settings as a protobuf contract marked for automatic view
 * generation. ConfigAutoView gives the bools toggles, OppsFontSize the font-size list and the
 * other numbers text boxes. A shared instance is loaded on first use.
 */
#region

using Common;
using ProtoBuf;

#endregion

namespace ZenreVex.Config
{
    [System.Serializable]
    [ProtoContract]
    [AutoView]
    [global::Common.ViewModel(typeof (ConfigDataViewGeneralViewModel))]
    [Config]
    public class ConfigDataViewGeneral : SingleFileObject<ConfigDataViewGeneral>
    {
        private static ConfigDataViewGeneral instance;
        


        public static ConfigDataViewGeneral I
        {
            get
            {
                // The first access loads the settings and caches the result, and later accesses
                // return the cached object.
                return instance ?? (instance = new ConfigDataViewGeneral().Load());
            }
        }


        /// <summary>
        /// The numbers are the serialised identity, so renaming a field keeps stored data readable
        /// while renumbering does not. IsRequired makes protobuf-net write the value even when it
        /// equals the default.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public double MaxValueToDisplayOneDecimal;

        [ProtoMember(3, IsRequired = true)]
        public bool Display99InsteadOf100;

        [ProtoMember(4)]
        public double OppsFontSize;

        /// <summary>
        /// A colour string; ConfigAutoView gives it a colour picker for its "Brush" suffix.
        /// </summary>
        [ProtoMember(5)]
        public string OppsForegroundBrush;


        [ProtoMember(6, IsRequired = true)]
        public int MaxOppsToShowOpps;


        [ProtoMember(7)]
        public bool IsOpportunitiesInScopes;

        [ProtoMember(8, IsRequired = true)]
        public double StatOpacityInCaseOfSmallSample;

        [ProtoMember(9, IsRequired = true)]
        public int MaxOppsToEnableStatOpacity;

        private double bagdesSize;

        /// <summary>
        /// This is a property, not a field, so ConfigAutoView, which reflects only fields, shows no
        /// row for it.
        /// </summary>
        [ProtoMember(10)]
        public double BadgesSize {
            get { return bagdesSize; }
            set { bagdesSize = value; }
        }


        /// <summary>
        /// Reading this static shortcut goes through I, so the first read triggers the load.
        /// </summary>
        public static double BagesSizeStatic {
            get { return I.BadgesSize; }
        }
    }
}
