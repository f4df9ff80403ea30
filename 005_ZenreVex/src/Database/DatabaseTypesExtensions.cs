/*
 * Holds a combined mask of every supported database type.
 */
namespace ZenreVex.Database
{
    public static class DatabaseTypesExtensions
    {
        /// <summary>
        /// The flags are joined with bitwise OR, so this one value stands for all five database
        /// types at once.
        /// </summary>
        public static DatabaseTypes AllDatabaseTypes = DatabaseTypes.HM1 | DatabaseTypes.HM2 | DatabaseTypes.PT4 | DatabaseTypes.TELVAREL2 | DatabaseTypes.TELVAREL3;

    }
}
