/*
 * Keeps lists of weakly held callbacks, grouped by data id, player alias key and game type.
 * Subscribe adds a callback under such a key, and derived classes call OnDataChanged to pass a
 * value to every callback registered under the matching key. Callbacks that report they are no
 * longer alive are removed from their list during that notification. The single-player overloads
 * wrap the player with PlayerAliasKey.FromSinglePlayer and forward to the alias-key versions.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class PlayerDataEventAggregator<T>
	{
		/// <summary>
		///     Action must not contains references to target, because WeakReferences are used
		///     because it will prevent target from being garbage collected.
		/// </summary>
		protected readonly System.Collections.Generic.Dictionary<DataKey, System.Collections.Generic.List<WeakDelegate>> Subscribers = new System.Collections.Generic.Dictionary<DataKey, System.Collections.Generic.List<WeakDelegate>>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Subscribe(int dataId, NicknameRoom player, GameType gameType, System.Action<T> action)
		{
			Subscribe(dataId, PlayerAliasKey.FromSinglePlayer(player), gameType, action);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Subscribe(int dataId, PlayerAliasKey player, GameType gameType, System.Action<T> action)
		{
			Subscribers.AddOrAddToList(new DataKey { Dataid = dataId, Player = player, GameType = gameType }, new WeakDelegate(action));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnDataChanged(NicknameRoom player, int dataId, GameType gameType, T dataObject)
		{
			OnDataChanged(PlayerAliasKey.FromSinglePlayer(player), dataId, gameType, dataObject);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnDataChanged(PlayerAliasKey player, int dataId, GameType gameType, T dataObject)
		{
			var key = new DataKey { Player = player, Dataid = dataId, GameType = gameType };
			// A key with no subscribers makes the notification a no-op.
			if (!Subscribers.TryGetValue(key, out System.Collections.Generic.List<WeakDelegate> actions)) return;

			// Iterating over a copy lets dead callbacks be removed from the original list inside
			// the loop without breaking the enumeration.
			foreach (WeakDelegate action in actions.ToList())
			{
				bool isAlive = false;
				// Invoke reports through isAlive whether the callback is still usable; false means
				// it is dropped.
				action.Invoke(ref isAlive, dataObject);
				if (!isAlive)
				{
					actions.Remove(action);
				}
			}
		}

		/// <summary>
		/// Used as the dictionary key; with no Equals override, two keys match only when all three
		/// fields are equal.
		/// </summary>
		protected struct DataKey
		{
			public int Dataid;
			public PlayerAliasKey Player;
			public GameType GameType;
		}
	}
}
