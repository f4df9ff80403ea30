using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public static class IParentTreeHelper
    {
        public static IEnumerable<object> GetAllChildren(this IParent parent)
        {
            foreach (var child in parent.GetChildren())
            {
                yield return child;
            }
            foreach (var parentChild in parent.GetChildren().OfType<IParent>())
            {
                foreach (var deepChild in parentChild.GetAllChildren())
                {
                    yield return deepChild;
                }
            }
        }
    }
}
