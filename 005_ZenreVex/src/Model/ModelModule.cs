using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Import;
using ProtoBuf.Meta;

namespace ZenreVex.Model
{
    /// <summary>
    /// Sets up the model: the protobuf subtypes not declared by attributes, and the repositories
    /// and providers of the workflow.
    /// </summary>
    public class ModelModule
    {
        private static readonly object ProtoMetadataLock = new object();
        private static bool isProtoMetadataLoaded;

        public void Initialize()
        {
            LoadProtoMetadata();

            Workflow.RegisterInstance(FilterIdRepository.I);
            Workflow.RegisterInstance<IProfileForGametypeProvider>(new ProfilesForGametypeProvider());

            var quickNotesRepository = new QuickNotesRepository();
            quickNotesRepository.LoadAll();
            Workflow.RegisterInstance(quickNotesRepository);

            Workflow.RegisterInstance(new FilterCheckProxyProvider());
            Workflow.RegisterInstance(new FilterGroupProxyProvider());
            Workflow.RegisterInstance(new HudProfileProxyProvider());
            Workflow.RegisterInstance(new PopupProfileProxyProvider());
            Workflow.RegisterInstance(new PreflopChartsDetectionManager());
            Workflow.RegisterInstance(new PreparedFiltersRepository());
        }

        /// <summary>
        /// Registers with the default protobuf model the subtypes that the attributes of their
        /// base types do not list: the generic stat cells and the cells derived from the text and
        /// system stat cells. It must run before any of these types is serialized; later calls do
        /// nothing. The field numbers are part of the stored format.
        /// </summary>
        public static void LoadProtoMetadata()
        {
            lock (ProtoMetadataLock)
            {
                if (isProtoMetadataLoaded)
                    return;

                RuntimeTypeModel model = RuntimeTypeModel.Default;

                model[typeof(StatCellContent)]
                    .AddSubType(100, typeof(StatCellContent<Filter>))
                    .AddSubType(101, typeof(StatCellContent<ExpressionStat>));

                model[typeof(TextCellContent)]
                    .AddSubType(100, typeof(CashWinRateCellContent));

                model[typeof(SystemStatCellContent)]
                    .AddSubType(201, typeof(NicknameCellContent))
                    .AddSubType(202, typeof(BlindsVsStealCellContent));

                isProtoMetadataLoaded = true;
            }
        }

        /// <summary>
        /// Takes out of the repository (not off the disk) the entities of packs marked to be
        /// removed when the pack is not purchased, unless it is.
        /// </summary>
        public static void RemoveHighlyLockedMultiEntities<T>() where T : MultiEntity
        {
            var repository = Workflow.Get<Repository<T>>();
            lock (repository)
            {
                repository.ListObjects.RemoveAll(x => x.ShouldBeRemovedIfNotPurchased && !LicenseProvider.IsPackPurchased(x.PackId));
            }
        }
    }
}
