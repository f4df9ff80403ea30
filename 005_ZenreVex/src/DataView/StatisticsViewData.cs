using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using KellermanSoftware.CompareNetObjects;

namespace ZenreVex.DataView
{
	/// <summary> Statistics for which you can ask logical view </summary>
	public class StatisticsViewData : ICloneable<StatisticsViewData>
	{
		/// <summary> Player Statistics Data </summary>
		public PlayerStatisticsData Psd;

		/// <summary> Hands count </summary>
		public int HandsCount;

		/// <summary> Game type </summary>
		public GameTypeOption GameTypeOption;

		/// <summary> GameType statistics data </summary>
		public GameTypeStatData GameTypeStatData;

		/// <summary> All available NoteGroups for GameTypeOption </summary>
		public List<NoteGroup> NoteGroups;

		/// <summary> Currently played hand </summary>
		public Hand CurrentHand;

		/// <summary> PlayerInHand </summary>
		public PlayerInHand PlayerInHand;

		/// <summary> Player notes </summary>
		public PlayerNotes PlayerNotes;

		/// <summary> Statistics data </summary>
		public StatData StatData;

		/// <summary> Filter Ids that have players with notes </summary>
		public HashSet<int> FilterIdsWithNotes;

		/// <summary> Dynamic display data for the player </summary>
		public PlayerDynamicDisplayData PlayerDynamicDisplayData;

		/// <summary> Identifies player, ex. "note by nickname" or "note by referencenick" </summary>
		public PlayerAliasKey PlayerAliasKey;

		/// <summary>
		/// The title is computed on first read and cached, so later changes to PlayerAliasKey do
		/// not refresh it.
		/// </summary>
		private string playerAliasKeyTitle;
		/// <summary> Title which identifies the player </summary>
		public string PlayerAliasKeyTitle => playerAliasKeyTitle ?? (playerAliasKeyTitle = PlayerAliasKey.TitleUncached);

		/// <summary> Player </summary>
		public NicknameRoom Player => Psd?.Player ?? default;

		/// <summary> Player nickname </summary>
		public string Nickname => Psd?.Player.Nickname;
		/// <summary>
		/// This is cached after first read. The reg helper decides when there is no hand, the hand
		/// is dynamic, or there is no PlayerInHand; otherwise PlayerInHand's flag is used.
		/// </summary>
		private bool? isReg;
		/// <summary> True if the player is a reg </summary>
		public bool IsReg
		{
			get
			{
				if (!isReg.HasValue)
				{
					isReg = (CurrentHand == null || CurrentHand.IsDynamic || PlayerInHand == null) ? Workflow.Get<IRegHelper>().IsReg(Nickname, Player.Room, GameTypeOption) : PlayerInHand?.IsReg;
				}

				return isReg.Value;
			}
		}

		/// <summary> True if it's omaha-like game </summary>
		public bool IsOmaha => GameTypeOption.GameType.IsOmaha;

		/// <summary> Clone </summary>
		public StatisticsViewData Clone()
		{
			// The copy shares references and leaves out PlayerInHand, FilterIdsWithNotes and
			// PlayerDynamicDisplayData; its cached title and reg flag start empty.
			return new StatisticsViewData
			{
				Psd = Psd,
				HandsCount = HandsCount,
				GameTypeOption = GameTypeOption,
				GameTypeStatData = GameTypeStatData,
				NoteGroups = NoteGroups,
				CurrentHand = CurrentHand,
				PlayerNotes = PlayerNotes,
				StatData = StatData,
				PlayerAliasKey = PlayerAliasKey
			};
		}

		/// <summary> Set stat data </summary>
		public StatisticsViewData WithStatData(StatData statData)
		{
			// This changes this instance and returns it, so clone first to keep the original data
			// unchanged.
			StatData = statData;
			return this;
		}
	}
}
