using KellermanSoftware.CompareNetObjects;

namespace ZenreVex.Common
{
    /// <summary>
    /// Deep comparison of two objects by their public instance fields and properties; members
    /// marked CompareIgnore are left out.
    /// </summary>
    public static class CompareHelper
    {
        public static ComparisonResult Compare(object expected, object actual)
        {
            var compareLogic = new CompareLogic(new ComparisonConfig
            {
                CompareStaticFields = false,
                CompareStaticProperties = false,
                AttributesToIgnore = { typeof(CompareIgnoreAttribute) }
            });
            return compareLogic.Compare(expected, actual);
        }
    }
}
