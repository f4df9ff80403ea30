/*
 * Registers the HUD's shared services in the Workflow container. The single FindTableDynamic
 * instance is registered as IFindTable and is also given to HudManager, so both use the same table
 * finder. The heroname provider registered is the one built for PartyPoker.
 */
using Common;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Poker;
using ZenreVex.Replayer;

namespace ZenreVex.Hud
{
    public class HudModule
    {
        public void Initialize()
        {
            var findTableDynamic = new FindTableDynamic();

            Workflow.RegisterInstance<IFindTable>(findTableDynamic);
            Workflow.RegisterInstance(new TableByGamenumberProvider());

            Workflow.RegisterInstance(new DeanonimManager());
            
            Workflow.RegisterInstance(new ZoomTablesProvider());

            Workflow.RegisterInstance(new TablesPsdCache());

            Workflow.RegisterInstance(new HudManager(findTableDynamic));

            Workflow.RegisterInstance(new RemoteTitleHelperPSOnce());

            // Dynamic PartyPoker caption hands carry no hero (DynamicHandHelperPartyCaption).
            Workflow.RegisterInstance<IHeronameProvider>(HeronameProviderFactory.GetHeronameProvider(Rooms.PartyPoker));
        }
    }
}
