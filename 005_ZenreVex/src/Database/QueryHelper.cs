/*
 * Builds a PostgreSQL query that returns hand history rows for the given ids, in the same order as
 * the ids were supplied.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZenreVex.Database
{
  public class QueryHelper
  {
    public static string GetHandsQueryString(IEnumerable<int> handIds)
    {
      var queryIds = new StringBuilder();
      foreach (int i in handIds)
      {
        queryIds.Append(i);
        queryIds.Append(",");
      }
      // Drops the trailing comma. With no ids the length is 0, and Remove(-1, 1) throws.
      queryIds.Remove(queryIds.Length - 1, 1);

      var query = new StringBuilder("select hh_id, room_id,hh from handhistory WHERE hh_id IN (");
      query.Append(queryIds);
      // POSITION finds ",id," inside ",3,1,2,", so ids 3,1,2 sort at positions 1, 3 and 5 and keep
      // the input order.
      query.Append(") ORDER BY POSITION(',' || hh_id::text || ',' in ',");
      query.Append(queryIds);
      query.Append(",')");

      return query.ToString();
    }
  }
}
