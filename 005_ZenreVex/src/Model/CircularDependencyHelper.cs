/*
 * Declares an empty class with no members or behavior.
 */
namespace ZenreVex.Model
{
    public class CircularDependencyHelper
    {
    }
}
