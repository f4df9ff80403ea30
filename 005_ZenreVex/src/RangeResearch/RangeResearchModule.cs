using Common;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Registers the range research services: the store of built reports.
    /// </summary>
    public class RangeResearchModule
    {
        public void Init()
        {
            Workflow.RegisterInstance<IRangeResearchDbService>(new RangeResearchDbService());
        }
    }
}
