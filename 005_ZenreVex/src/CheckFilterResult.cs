/*
 * Bundles a hit action with its player and opponent hit case.
 */
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;

namespace ZenreVex;

public class CheckFilterResult
{
    public HitCaseOpp HitCaseOpp;
    public ActionInHand HitedAction;
    public PlayerInHand PlayerInHand;
}
