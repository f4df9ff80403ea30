/*
 * Side tracker service for TELVAREL2 databases, recognised by the presence of a key_value_int
 * table. Hand retrieval reads the raw hh text of every row in the handhistory table. Either
 * constructor leaves the database name and server connection in settable properties that the query
 * and verification use.
 */
using Common;
using ZenreVex.Common;
using Npgsql;
using System;
using System.Collections.Generic;

namespace ZenreVex.Database
{
  public class TELVAREL2Service : ISideTrackerService
  {
    public string DatabaseName { get; set; }

    public ServerConnection ServerConnection { get; set; }

    public TELVAREL2Service()
    {
    }

    public TELVAREL2Service(string databaseName, ServerConnection sc)
    {
      DatabaseName = databaseName;
      ServerConnection = sc;
    }

    public IEnumerable<string> GetNewHands()
    {
      throw new NotImplementedException();
    }

    public IEnumerable<string> GetAllHands()
    {
      // Each call opens its own connection from the stored server connection and maps column 0 of
      // each row to a string.
      return "select hh from handhistory".ExecuteQuery(dr => dr[0].ToString(), ServerConnection.Open(DatabaseName));
    }

    public IEnumerable<string> GetAllHands(DateTime minDatePlayed)
    {
      return GetAllHands();
    }

    public bool VerifyDatabaseType(NpgsqlConnection conn)
    {
      // The probing in SideTrackersHelper passes an open connection, which is reused. With null,
      // the check runs by database name and server connection instead.
      if (conn != null)
        return PgDatabaseHelper.TableExists("key_value_int", conn);
      return PgDatabaseHelper.TableExists("key_value_int", DatabaseName, ServerConnection);
    }

  }
}
