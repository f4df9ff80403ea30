/*
 * Callbacks for a filter check: one for each processed hand, and one for each case or opportunity
 * found, with the matched player.
 */
using ZenreVex.ParseAndProcess;

namespace ZenreVex.FilterEditor
{
    public interface IFilterCheckObserver
    {
       void OnHandProcessed(Hand hand);
       void OnCaseFound(Hand hand, string hitedPlayer);
       void OnOpportunitiyFound(Hand hand, string hitedPlayer);
    }
}
