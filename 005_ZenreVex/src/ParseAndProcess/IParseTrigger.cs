/*
 * Exposes a single boolean Check that acts as a parse trigger.
 */
namespace ZenreVex.ParseAndProcess
{
    public interface IParseTrigger
    {
        bool Check();
    }
}
