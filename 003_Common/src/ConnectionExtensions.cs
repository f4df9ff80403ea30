/*
 * Opens PostgreSQL connections from a ServerConnection. TryOpen checks reachability by opening a
 * connection to the postgres database, disposing it at once, and turning any exception into false.
 */
using System;
using System.Runtime.CompilerServices;

using Npgsql;

namespace Common {
	public static class ConnectionExtensions {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool TryOpen(this ServerConnection sc) {
			try {
				using (sc.Open()) return true;
			}
			catch (Exception) {
				return false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static NpgsqlConnection Open(this ServerConnection sc) {
			return sc.Open("postgres");
		}

		/// <summary>
		/// Every failure is rethrown as InvalidOperationException with the original as its inner
		/// exception. The caller must dispose the open connection it gets back.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static NpgsqlConnection Open(this ServerConnection sc, string dbName) {
			try {
				var result = new NpgsqlConnection(sc + "Database=" + dbName);
				result.Open();
				return result;
			}
			catch (Exception e) {
				throw new InvalidOperationException("Failed to open database connection. Please, check your PostgreSQL database settings and reboot your computer.", e);
			}
		}
	}
}
