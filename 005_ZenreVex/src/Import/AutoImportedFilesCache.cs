/*
 * Keeps a byte hash for each auto-imported file path and stores it in the autoimported_files
 * table. Load reads the stored rows, drops files that no longer exist on disk, and adds the rest
 * without replacing entries already in memory. Flush empties the table and writes every in-memory
 * entry back as base64 text in one batched, parameterized statement. Both do nothing when the
 * no-database switch is set, and AddOrUpdate, Load and Flush all take the same lock.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Common;
using Gurock.SmartInspect;
using Npgsql;
using ZenreVex.Common;
#pragma warning disable 122
#pragma warning disable 473

namespace ZenreVex.Import
{
	public class AutoImportedFilesCache
	{
		struct ImportedRecord
		{
			public string File;
			public string Hash;
		}

		public Dictionary<string, byte[]> Hashes;

		private object _lock = new object();

		public void AddOrUpdate(string filePath, byte[] hash)
		{
			lock (_lock)
			{
				Hashes.AddOrSet(filePath, hash);
			}
		}

		public void Load()
		{
			if (CommandLine.HasSwitch(Constants.CommandLineParams.NoDatabase))
			{
				return;
			}

			lock (_lock)
			{
				foreach (var rec in "SELECT * FROM autoimported_files".ExecuteQuery(dr => new ImportedRecord { File = dr[0].ToString(), Hash = dr[1].ToString() }).Where(x=>File.Exists(x.File)))
				{
					// The hash is stored as base64 text and turned back into its bytes, mirroring
					// the encoding in Flush. Entries already in memory take precedence over stored
					// ones.
					Hashes.AddIfNotExists(rec.File, System.Convert.FromBase64String(rec.Hash));
				}
			}
		}

		public void Flush()
		{
			if (CommandLine.HasSwitch(Constants.CommandLineParams.NoDatabase))
			{
				return;
			}

			LogSessions.AutoImport.EnterMethod(nameof(AutoImportedFilesCache) + "." + nameof(Flush) + "()");
			PgDatabaseHelper.ClearTable("autoimported_files");
		    var query = new StringBuilder();
		    var parameters = new List<NpgsqlParameter>();
		    lock (_lock)
		    {
		        foreach (KeyValuePair<string, byte[]> pair in Hashes)
		        {
		            // Each entry adds two parameters, so halving the count gives a fresh suffix:
		            // the third entry sees a count of 4 and uses @file2 and @hash2.
		            int index = parameters.Count / 2;
                    query.Append(string.Format("INSERT INTO autoimported_files VALUES (@file{0},@hash{0});", index));
		            parameters.Add(new NpgsqlParameter("file" + index, pair.Key));
		            parameters.Add(new NpgsqlParameter("hash" + index, System.Convert.ToBase64String(pair.Value)));
		        }
		    }
		    // With no entries nothing runs, so the table is left empty after the clear above.
		    if (query.Length > 0)
		    {
		        query.ToString().ExecuteNonQuery(parameters.ToArray());
		    }
		    LogSessions.AutoImport.LeaveMethod(nameof(AutoImportedFilesCache) + "." + nameof(Flush) + "()");
		}
	}
}
