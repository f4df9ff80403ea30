/*
 * Finds and names the side tracker service behind a PostgreSQL database. Detection builds each
 * candidate service in turn and lets it verify the database type on a fresh connection. An
 * overload that takes an enum constructs a service without probing. GetSideTracker maps a service
 * back to a tracker name, and Query streams rows through a reader callback.
 */
using Common;
using ZenreVex.Common;
using static ZenreVex.Common.LogSessions;
using System;
using System.Collections.Generic;
using Npgsql;

namespace ZenreVex.Database
{
  public static class SideTrackersHelper
  {
    /// <summary>
    /// Probes HM2, HM1, PT4, TELVAREL2 and TELVAREL3 in that order, and the first match wins. Returns null
    /// when the database is absent, nothing matches, or any step throws.
    /// </summary>
    public static ISideTrackerService GetSideTrackerService(ServerConnection sc, string databaseName)
    {
      try
      {
        // A missing database returns null before any probe connection is opened.
        if (!PgDatabaseHelper.DatabaseExists(databaseName, sc))
          return null;

        ISideTrackerService ss;

        #region HM2 Service

        ss = new HM2Service(databaseName, sc);

        // Each probe gets a new connection, disposed before the next candidate is tried. An
        // exception in any probe skips all remaining candidates, because one catch covers them
        // all.
        using (var conn = sc.Open(databaseName))
        {
          if (ss.VerifyDatabaseType(conn))
            return ss;
        }

        #endregion

        #region HM1 service

        ss = new HM1Service(databaseName, sc);
        using (var conn = sc.Open(databaseName))
        {
          if (ss.VerifyDatabaseType(conn))
            return ss;
        }

        #endregion

        #region PT4 Service

        ss = new PT4Service(databaseName, sc);
        using (var conn = sc.Open(databaseName))
        {
          if (ss.VerifyDatabaseType(conn))
            return ss;
        }

        #endregion

        #region TELVAREL2 Service

        ss = new TELVAREL2Service(databaseName, sc);
        using (var conn = sc.Open(databaseName))
        {
          if (ss.VerifyDatabaseType(conn))
            return ss;
        }

        #endregion

        #region TELVAREL3 Service

        ss = new TELVAREL3Service(databaseName, sc);
        using (var conn = sc.Open(databaseName))
        {
          if (ss.VerifyDatabaseType(conn))
            return ss;
        }

        #endregion
      }
      catch (Exception e)
      {
        // Failures are logged with the server connection text and database name, then control
        // falls through to return null.
        AutoImport.LogExceptionUnique($"Can't open connection to side tracker: {sc};{databaseName}", e);
      }

      return null;
    }

    /// <summary>
    /// Constructs the service for a known type without checking the database. Any other
    /// DatabaseTypes value throws NotImplementedException.
    /// </summary>
    public static ISideTrackerService GetSideTrackerService(DatabaseTypes dbType, string databaseName, ServerConnection sc)
    {
      switch (dbType)
      {
        case DatabaseTypes.HM2:
          return new HM2Service(databaseName, sc);
        case DatabaseTypes.HM1:
          return new HM1Service(databaseName, sc);
        case DatabaseTypes.PT4:
          return new PT4Service(databaseName, sc);
        case DatabaseTypes.TELVAREL2:
          return new TELVAREL2Service(databaseName, sc);
        case DatabaseTypes.TELVAREL3:
          return new TELVAREL3Service(databaseName, sc);
        default:
          throw new NotImplementedException();
      }
    }

    /// <summary>
    /// A null service gives null. HM2, HM1 and PT4 return their SideTrackers enum names, and
    /// TELVAREL2 and TELVAREL3 return literal strings. Matching is by exact runtime type, so a
    /// subclass of any of these throws.
    /// </summary>
    public static string GetSideTracker(this ISideTrackerService iSideTrackerService)
    {
      SideTrackers sideTracker;

      if (iSideTrackerService == null)
        return null;

      var dbType = iSideTrackerService.GetType();

      if (dbType == typeof(HM2Service))
        sideTracker = SideTrackers.HM2;
      else if (dbType == typeof(HM1Service))
        sideTracker = SideTrackers.HM1;
      else if (dbType == typeof(PT4Service))
        sideTracker = SideTrackers.PT4;
      else if (dbType == typeof(TELVAREL2Service))
        return "TELVAREL2";
      else if (dbType == typeof(TELVAREL3Service))
        return "TELVAREL3";
      else throw new NotImplementedException();

      return sideTracker.ToString();
    }

    /// <summary>
    /// Lazily reads the rows of a query on the side tracker's database; values are bound to
    /// @p0, @p1, ... in order. The connection opens when enumeration starts and closes when it ends.
    /// </summary>
    internal static IEnumerable<T> Query<T>(ServerConnection sc, string databaseName, string query, Func<NpgsqlDataReader, T> read, params object[] values)
    {
      // As an iterator, this body runs only when enumeration begins. Stopping a foreach early
      // still disposes the reader, the command and the connection.
      using (var conn = sc.Open(databaseName))
      using (var cmd = new NpgsqlCommand(query, conn))
      {
        // The query text must use the names @p0, @p1 and so on. For example, values (5, "x") bind
        // @p0 to 5 and @p1 to "x".
        for (int i = 0; i < values.Length; i++)
          cmd.Parameters.AddWithValue("p" + i, values[i]);

        using (var dr = cmd.ExecuteReader())
        {
          while (dr.Read())
            yield return read(dr);
        }
      }
    }
  }
}
