/*
 * Checks whether a named database on a server connection matches one or more database type flags,
 * logging any exception and treating it as no match. VerifyAnyOfType splits a flag combination
 * into single flags and tries each through VerifyDatabaseType, which opens the database and sends
 * TELVAREL3 to DatabaseService and every other flag to a side-tracker service.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Database
{
	public class DatabaseTypesHelper
	{
		public static DatabaseTypes AllDatabaseTypes;
		public static DatabaseTypes SideTrackers;

		static DatabaseTypesHelper()
		{
			// SideTrackers leaves out both TELVAREL flags; AllDatabaseTypes is SideTrackers plus
			// TELVAREL2 and TELVAREL3.
			SideTrackers = DatabaseTypes.HM1 | DatabaseTypes.HM2 | DatabaseTypes.PT4;
			AllDatabaseTypes = DatabaseTypes.HM1 | DatabaseTypes.HM2 | DatabaseTypes.PT4 | DatabaseTypes.TELVAREL2 | DatabaseTypes.TELVAREL3;
		}

		public static bool VerifyAnyOfType(ServerConnection sc, string databaseName, DatabaseTypes databaseTypes)
		{
			try
			{
				// Any stops at the first match: for HM1 | PT4, if HM1 verifies, PT4 is never
				// opened. A combination with no flags gives false.
				return EnumHelper.GetFlags(databaseTypes).Any(x => VerifyDatabaseType(sc, databaseName, x));
			}
			catch (Exception e)
			{
				LogSessions.Database.LogException($"in {nameof(DatabaseTypesHelper)}.{nameof(VerifyAnyOfType)} ", e);
				return false;
			}
		}

		public static bool VerifyDatabaseType(ServerConnection sc, string databaseName, DatabaseTypes dbTypes)
		{
			try
			{
				// TELVAREL3 is checked through DatabaseService; every other flag is passed to the
				// side-tracker service.
				if (dbTypes == DatabaseTypes.TELVAREL3)
				{
					// Each check opens its own connection, disposed as soon as the result returns.
					using (var _ = sc.Open(databaseName))
						return DatabaseService.IsCalsaLia3Database(_);
				}

				using (var _ = sc.Open(databaseName))
					return SideTrackersHelper.GetSideTrackerService(dbTypes, null, sc).VerifyDatabaseType(_);
			}
			catch (Exception e)
			{
				LogSessions.Database.LogException($"in {nameof(VerifyDatabaseType)} {dbTypes}", e);
				return false;
			}
		}
	}
}
