using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.DataView.AutoDescriptions;
using ZenreVex.Model.Interfaces;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ZenreVex.Model
{
	/// <summary>
	/// Class which stores all information about 
	/// filter: it's name, description, id, contains informaation about all streets: actions, hands, and street details.
	/// </summary>
	[Serializable]
	[ProtoBuf.ProtoContract]
	public class Filter : MultiEntity, ICopyable<Filter>, IHasFiltersToImport
	{
		public ushort ShortId
		{
			get
			{
				// 0 means not yet looked up; the value is fetched once and kept, as long as a
				// repository is set.
				if (shortId == 0 && idRepository != null)
				{
					shortId = idRepository.GetShort(Id);
				}

				return shortId;
			}
		}

		/// <summary>
		/// Two filters count as alternatives when hand strength, the OR mode, hand options and
		/// every street match pairwise. The street count must be equal so that a street present
		/// only in other is not overlooked.
		/// </summary>
		public bool Alternative(Filter other) => HandStregth.Alternative(other.HandStregth) && IsStreetsOR == other.IsStreetsOR && DictionaryExtensions.ContainsEqualItems(HandOptions, other.HandOptions) && Streets.Count == other.Streets.Count && Streets.All(x => other.GetStreetOptions(x.Street)?.Alternative(x) == true);

		[ProtoBuf.ProtoMember(1)]
		public List<StreetFilterOptions> Streets;

		/// <summary>
		/// Hand groups ids which filter contains.
		/// </summary>
		[ProtoBuf.ProtoMember(2)]
		public List<int> GroupsIds;

		/// <summary>
		/// Data about hands in filter.
		/// </summary>
		[ProtoBuf.ProtoMember(3)]
		public HandStrengthFilter HandStregth;

		/// <summary>
		/// Data about hero position and hand options in filter.
		/// </summary>
		[ProtoBuf.ProtoMember(4)]
		public Dictionary<HandOptionParameters, double> HandOptions;

		[ProtoBuf.ProtoMember(5)]
		public List<int> BoardGroupsIds;

		[ProtoBuf.ProtoMember(6, IsRequired = true)]
		public bool BuildSecondDiagram;

		[ProtoBuf.ProtoMember(7)]
		public ConfigBetSizing BetSizing;

		[ProtoBuf.ProtoMember(8)]
		public bool IsStreetsOR;

		[ProtoBuf.ProtoMember(9)]
		public bool IsAutoDescriptionHidden;

		[ProtoBuf.ProtoMember(10, IsRequired = true)]
		public bool IsUpdatedIn3_2_1_177;

		private FilterIdRepository idRepository;

		private ushort shortId;

		private bool hsIsDefault;

		private HandOptionsParametersOverlayHelper optOverlaper;

		public Filter()
		{
			Streets = new List<StreetFilterOptions>();
			GroupsIds = new List<int>();
			HandStregth = new HandStrengthFilter();
			HandOptions = new Dictionary<HandOptionParameters, double>();
			BoardGroupsIds = new List<int>();
			BetSizing = new ConfigBetSizing();
			idRepository = FilterIdRepository.I;
		}

		#region ISortedFilterDict

		public ActionInFilter FirstAction => Streets.SelectMany(x => x.ActionRows).SelectMany(x => x.Actions).FirstOrDefault();

		/// <summary>
		/// Returns all streets which contain at least one action sorted by their order on table (by nature order).
		/// </summary>
		public List<StreetFilterOptions> StreetsSorted() => Streets.SortBy(x => (IComparable)x.Street);

		#endregion

		#region static methods

		/// <summary>
		/// Creates new filter with given name.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public static StatBuilder Create(string name = null) => new StatBuilder().Name(name);

		/// <summary>
		/// Creates new filter, cloning data from filter with given name/
		/// </summary>
		/// <param name="filterToClone">Name of filter to clone from.</param>
		/// <returns></returns>
		public static StatBuilder Clone(string filterToClone) => StatBuilder.Clone(Workflow.GetOrThrow<Repository<Filter>>().FindOrThrow(filterToClone));

		/// <summary>
		/// Creates new filter, cloning data from given filter.
		/// </summary>
		/// <param name="filter"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public static StatBuilder Clone(StatBuilder filter, string name = null) => StatBuilder.Clone(filter.Build(), name, name is null); // Clone original filter.

		/// <summary>
		/// Creates new filter, cloning data from given filter.
		/// </summary>
		/// <param name="filter"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public static StatBuilder Clone(Filter filter, string name = null) => StatBuilder.Clone(filter, name, name is null); // Clone original filter.

		#endregion static methods

		#region Actions

		/// <summary>
		/// Checks weither Filter is preflopFilter (there are no actions after preflop)
		/// </summary>
		/// <returns></returns>
		public bool IsPreflopFilter() => this.GetLastActionsStreet() is Streets s && s == ZenreVex.Poker.Streets.Preflop;

		/// <summary>
		/// Returns true if filter contains vs hero stats
		/// </summary>
		/// <returns></returns>
		public bool IsVsHeroFilter() => this.GetAllActions().Any(x => x.Pars.ContainsKey(ActionParameters.IsHeroByNickname) || x.Pars.ContainsKey(ActionParameters.IsHeroLeftInHand));

		/// <summary>
		/// Checks weither last action is fold
		/// </summary>
		/// <returns></returns>
		public bool IsFoldFilter() => IsLastPlayersActionFold() is bool b && b;

		/// <summary>
		/// Checks weither last action is raise
		/// </summary>
		/// <returns></returns>
		public bool? IsLastPlayersActionRaise() => IsLastPlayerAction(ActionTypes.Raise);

		/// <summary>
		/// Checks weither last action is call
		/// </summary>
		/// <returns></returns>
		public bool? IsLastPlayersActionCall() => IsLastPlayerAction(ActionTypes.Call);

		/// <summary>
		/// Checks weither last action is fold
		/// </summary>
		/// <returns></returns>
		public bool? IsLastPlayersActionFold() => IsLastPlayerAction(ActionTypes.Fold);

		/// <summary>
		/// Gives null, not false, when there is no single last player action, for example when rows
		/// end differently.
		/// </summary>
		public bool? IsLastPlayerAction(ActionTypes action) => this.GetLastPlayersAction() is ActionTypes a ? a == action : new bool?();

		/// <summary>
		/// Returns true if in filter actions only calls are maked at preflop.
		/// </summary>
		/// <returns></returns>
		public bool ContainsOnlyPreflopCallActions() => GetStreetOptions(ZenreVex.Poker.Streets.Preflop)?.ActionRows?.SelectMany(x => x.Actions).All(x => x.Type is ActionTypes.Call) == true;

		/// <summary>
		/// Gets data of street which has last action in filter.
		/// </summary>		
		/// <returns></returns>
		public StreetFilterOptions GetLastActionsStreetData() => this.GetLastActionsStreet() is Streets s ? this.GetStreetOptions(s) : null;

		/// <summary>
		/// Gets street of last preflop/postflop action.
		/// </summary>
		/// <returns></returns>
		public Streets? GetLastActionsStreet() => Streets.Contains(s => s.HasAction()) ? Streets.Where(s => s.HasAction()).Max(s => s.Street) : new Streets?();

		/// <summary>
		/// Returns last street on which filter had hand strength conditions.
		/// </summary>
		/// <returns></returns>
		public Streets? GetLastHandStrengthStreet() => HandStregth.Card.LastStreet();

		/// <summary>
		/// Returns last street on which filter has counditions.
		/// </summary>
		/// <returns></returns>
		public Streets? GetLastStreet()
		{
			// Whichever of the action street and the hand strength street comes later wins; null
			// only when neither exists.
			var action = this.GetLastActionsStreet();
			var hand = this.GetLastHandStrengthStreet();

			if (!hand.HasValue && !action.HasValue) return null;
			if (hand.HasValue && !action.HasValue) return hand.Value;
			if (!hand.HasValue) return action.Value;

			// Compares street enum values, so the comparison relies on their declared order.
			return action.Value >= hand.Value ? action.Value : hand.Value;
		}

		/// <summary>
		/// Returns data of given street or null if filter contains no street options for given street.
		/// </summary>
		/// <param name="street"></param>
		/// <returns></returns>
		public StreetFilterOptions GetStreetOptions(Streets street) => Streets.SingleOrDefault(x => x.Street == street);

		/// <summary>
		/// Returns preflop part of filter or null if filter contains no data.
		/// </summary>
		/// <returns></returns>
		public StreetFilterOptions GetPreflopData() => Streets.SingleOrDefault(x => x.Street == ZenreVex.Poker.Streets.Preflop);

		public StreetFilterOptions GetOrCreateStreetOptions(Streets street)
		{
			StreetFilterOptions so;
			if ((so = GetStreetOptions(street)) == null)
			{
				SetStreetOptions(so = new StreetFilterOptions(street));
			}

			return so;
		}

		/// <summary>
		/// Replaces any options already held for the same street, so each street appears at most
		/// once. GetStreetOptions relies on this, since SingleOrDefault throws on duplicates.
		/// </summary>
		public StreetFilterOptions SetStreetOptions(StreetFilterOptions streetOptions)
		{
			Streets.Remove(x => x.Street == streetOptions.Street);
			Streets.Add(streetOptions);
			return streetOptions;
		}

		/// <summary>
		/// Returns all actions in filter
		/// </summary>
		/// <returns></returns>
		public IEnumerable<ActionInFilter> GetAllActions() => Streets.Select(x => x.ActionRows).SelectMany(x => x.SelectMany(y => y.Actions));

		/// <summary>
		/// Returns all action rows in filter
		/// </summary>
		public IEnumerable<ActionRow> GetAllActionRows => this.Streets.SelectMany(x => x.ActionRows);

		/// <summary>
		/// Returns all actions done by player in filter
		/// </summary>
		/// <returns></returns>
		public IEnumerable<ActionInFilter> GetAllPlayerActions() => GetAllActions().Where(x => x.IsPlayersAction);

		/// <summary>
		/// Returns all actions made at given street
		/// </summary>
		/// <param name="street"></param>
		/// <returns></returns>
		public IEnumerable<ActionInFilter> GetAllActions(Streets street) => Streets.Where(x => x.Street == street).Select(x => x.ActionRows).SelectMany(x => x.Select(y => y.Actions).SelectMany(y => y));

		/// <summary>
		/// Returns all player actions made at given street
		/// </summary>
		/// <param name="street"></param>
		/// <returns></returns>
		public IEnumerable<ActionInFilter> GetAllPlayerActions(Streets street) => GetAllActions(street).Where(x => x.IsPlayersAction);

		/// <summary>
		/// Returns all postflop actions made by player or villain
		/// </summary>
		/// <returns></returns>
		public IEnumerable<ActionInFilter> GetAllPostflopActions() => Streets.Where(x => x.Street != ZenreVex.Poker.Streets.Preflop).Select(x1 => x1.ActionRows).SelectMany(streetActions => streetActions.SelectMany(x => x.Actions));

		#endregion actions

		/// <summary>
		/// Copies all information contained in given filter into current filter.
		/// </summary>
		/// <param name="filter"></param>
		public void CopyFrom(Filter filter)
		{
			// Lists, dictionaries and objects are shared with the source filter rather than
			// copied, so later edits on either filter show in both.
			this.Streets = filter.Streets;
			this.GroupsIds = filter.GroupsIds;
			this.BoardGroupsIds = filter.BoardGroupsIds;
			this.HandStregth = filter.HandStregth;
			this.HandOptions = filter.HandOptions;
			this.Description = filter.Description;
			this.Name = filter.Name;
			this.BetSizing = filter.BetSizing;
		}

		public string GetHandOptionsDescription() => null;

		/// <summary>
		/// The last player action of each row on the last street with actions must be the same type
		/// in every row. A row without a player action, or two rows that disagree, gives null. If
		/// the street has no rows, the result is also null.
		/// </summary>
		public ActionTypes? GetLastPlayersAction()
		{
			ActionTypes? lastAc = null;
			if (GetLastActionsStreet() is Streets s)
			{
				foreach (System.Collections.Generic.List<ActionInFilter> row in GetStreetOptions(s).ActionRows.Select(x => x.Actions))
				{
					var action = row.LastOrDefault(x => x.IsPlayersAction);
					if (action is null)
					{
						return null;
					}
					else if (lastAc.HasValue && lastAc.Value != action.Type)
					{
						return null;
					}
					else
					{
						lastAc = action.Type;
					}
				}
			}

			return lastAc;
		}

		/// <summary>
		/// Check if given filter has all hand options by default(they are autoselected after user have pressed "default" button).
		/// </summary>
		public bool IsHandOptionsDefault() => HandOptions.Count == 0 || HandOptions.Keys.All(x => x == HandOptionParameters.BBHiddenRight || x == HandOptionParameters.BuyInHiddenRight);

		public List<int> GetPostflopGroupsIdsHoldem()
		{
			// Explicit groups win. Otherwise defaults come from config for the last postflop
			// action street; a preflop-only filter gets an empty list.
			if (GroupsIds?.Count > 0)
			{ return GroupsIds; }
			else if (this.GetLastActionsStreet() is Streets street && street != ZenreVex.Poker.Streets.Preflop)
			{
				return ConfigPostflopDiagram.I.GetPostflopGroupsHoldem(street);
			}
			else
			{
				return new List<int>();
			}
		}

		public List<int> GetPostflopGroupsIdsOmaha()
		{
			if (GroupsIds?.Count > 0)
			{ return GroupsIds; }
			else if (GetLastActionsStreet() is Streets street && street != ZenreVex.Poker.Streets.Preflop)
			{
				return ConfigPostflopDiagram.I.GetPostflopGroupsOmaha(street);
			}
			else
			{
				return new List<int>();
			}
		}

		public List<BetSizingOption> GetBetSizingOptions()
		{
			// Explicit options win. Otherwise config defaults are chosen by the last player action
			// and its street; with no single last action the list is empty.
			if (BetSizing.BetSizingOptions.Count > 0)
			{
				return BetSizing.BetSizingOptions;
			}
			else if (GetLastPlayersAction() is ActionTypes last)
			{
				return ConfigBetSizing.I.GetOptions(last, (this.GetLastActionsStreet() ?? ZenreVex.Poker.Streets.Preflop).ToHandStage()).ToList();
			}
			else
			{
				return new List<BetSizingOption>();
			}
		}

		public List<int> GetBoardGroupIds()
		{
			// Unlike the group methods, this has no null check on BoardGroupsIds.
			if (BoardGroupsIds.Count > 0)
			{
				return BoardGroupsIds;
			}
			else if (this.GetLastActionsStreet() is Streets street && street != ZenreVex.Poker.Streets.Preflop)
			{
				if (street == ZenreVex.Poker.Streets.Flop)
				{
					return ConfigBoardGroups.I.FlopGroups;
				}
				else if (street == ZenreVex.Poker.Streets.Turn)
				{
					return ConfigBoardGroups.I.TurnGroups;
				}
				else if (street == ZenreVex.Poker.Streets.River)
				{
					return ConfigBoardGroups.I.RiverGroups;
				}
			}

			return new List<int>();
		}

		/// <summary>
		/// Returns ids of filters used in stat ranges of filter actions.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<int> GetDependancyFilterIds() => GetAllActions().SelectMany(x => x.StatRanges).NotNull().Select(x => x.FilterId);

		/// <summary>
		/// Sets actions fo filter. These actions are converted to ActionRow objects which later are added to filter.
		/// </summary>
		/// <param name="actions"></param>
		/// <param name="street"></param>
		public Filter SetActions(List<ActionInFilter> actions, Streets street)
		{
			SetStreetOptions(new StreetFilterOptions(street, actions));

			return this;
		}

		public Filter SetActions(Streets street, params System.Collections.Generic.List<ActionInFilter>[] actionRows)
		{
			SetStreetOptions(new StreetFilterOptions(street, actionRows));

			return this;
		}

		public Filter SetActions(Streets street, params ActionInFilter[] pars) => SetActions(pars.ToList(), street);

		public StackPanel GetDescriptionView(bool isExpanded)
		{
			var conf = ConfigFilterDescription.I;
			var mainPannel = new StackPanel { Background = "#353535".ToBrush() };
			mainPannel.AddTextBlock($"{Name}{(IsLocked ? $" [{PackName}]" : null)}").WithFontOptions(conf.FilterNameFont).WithMargin(0, 0, 0, 10);

			// A locked pack shows only its name when the pack is not purchased or its description
			// is hidden.
			if (IsLocked && (!LicenseProvider.IsPackPurchased(PackId) || IsAutoDescriptionHidden))
			{
				return mainPannel;
			}

			foreach (var streetData in Streets.Where(x => !x.IsDefault()).ToList().SortBy(x => (IComparable)x.Street))
			{
				// In OR mode, every street after preflop is labelled as an alternative.
				mainPannel.AddTextBlock($"{(streetData.Street != ZenreVex.Poker.Streets.Preflop && IsStreetsOR ? ZenreVex.Properties.Common.OrCaps + " " : null)}{streetData.Street}").WithFontOptions(conf.StreetFont);

				if (streetData.StreetDetails != null && !streetData.StreetDetails.IsDefault())
				{
					mainPannel.AddTextBlock(conf.Indent + streetData.StreetDetails.GetDescription().Replace("\n", "\n" + conf.Indent)).WithFontOptions(conf.DetailsFont).WithMargin(0, conf.LineGap, 0, 0);
				}

				var rowsPanel = mainPannel.AddHorizontalStackPanel();
				var rows = streetData.ActionRows.Where(x => !x.IsDefault()).ToList();
				for (int i = 0; i < rows.Count; i++)
				{
					var rowText = new TextBlock { LineHeight = conf.LineHeight, LineStackingStrategy = LineStackingStrategy.BlockLineHeight };
					foreach (var action in rows[i].Actions)
					{
						foreach (var inline in action.GetDescriptionInlines())
						{
							rowText.Inlines.Add(inline);
							rowText.Inlines.Add(new LineBreak());
						}
					}

					// The first row is added directly. Each further row is nested inside the panel
					// of the row before it, so OR rows appear as a chain of containers.
					if (i == 0)
					{
						rowsPanel.AddChild(rowText);
					}
					else
					{
						var orPanel = new StackPanel { Orientation = Orientation.Horizontal }.WithChildren(rowText);
						rowsPanel.AddChild(orPanel.PackIntoAutoDescriptionORContainer(isExpanded).WithMargin(20, 0, 0, 0));
						rowsPanel = orPanel;
					}
				}
			}

			if (!HandStregth.IsDefault())
			{
				mainPannel.AddTextBlock(ZenreVex.Properties.Common.HandStrength.ToUpper()).WithMargin(0, 2 * conf.LineGap, 0, 0).WithFontOptions(conf.TitleFont);
				mainPannel.AddChild(HandStregth.GetDescriptionView()).WithMargin(0, conf.LineGap, 0, 8);
			}

			if (!IsHandOptionsDefault())
			{
				mainPannel.AddTextBlock(ZenreVex.Properties.FilterEditor.HandDetails.ToUpper()).WithMargin(0, 2 * conf.LineGap, 0, 0).WithFontOptions(conf.TitleFont);
				var handInlines = mainPannel.AddTextBlock(null).WithMargin(0, 0, 0, 0);
				handInlines.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
				handInlines.LineHeight = conf.LineHeight;

				// A position value of 0, the default, means no position condition and is skipped.
				ZenreVex.Poker.Positions v = (ZenreVex.Poker.Positions)HandOptions.GetValue(HandOptionParameters.PlayersPosition);
				if (v != default)
				{
					handInlines.Inlines.Add(new System.Windows.Documents.Run(ZenreVex.Properties.FilterEditor.PlayersPosition + ": " + v.ToStringRepresentation()).WithFontOptions(conf.DetailsFont));
					handInlines.Inlines.Add(new LineBreak());
				}

				// Position is shown above; hidden right options are excluded, matching
				// IsHandOptionsDefault.
				var descriptionPerOption = AutoDescriptionHelper.GetDescription(HandOptions.Where(x => x.Key != HandOptionParameters.PlayersPosition && x.Key != HandOptionParameters.BBHiddenRight && x.Key != HandOptionParameters.BuyInHiddenRight).ToDictionary(kv => kv.Key, kv => kv.Value),
												x => AutoDescriptionHelper.GetDescription(x));

				foreach (var inline in descriptionPerOption)
				{
					handInlines.Inlines.Add(inline);
					handInlines.Inlines.Add(new LineBreak());
				}
			}

			return mainPannel;
		}

		#region IHasFiltersToImport

		public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemdsIds)
		{
			// The importedItemdsIds argument is not used; only this filter's own id is produced.
			yield return Id;
		}

		#endregion IHasFiltersToImport

		#region SourceFilterHelper

		/// <summary>
		/// Return true if filter uses HS.Card condition and has information about Player.
		/// </summary>
		/// <returns></returns>
		public bool DependsOnBoard() => HandStregth?.DependsOnBoard() == true;

		/// <summary>
		/// Return true if filter uses card ranks conditions.
		/// </summary>
		/// <returns></returns>
		public bool DependsOnHoleCardsPs() => HandStregth?.DependsOnHoleCardsPS() == true;

		/// <summary>
		/// Returns player actions on preflop made from nonblind seats
		/// </summary>
		/// <returns></returns>
		public IEnumerable<ActionInFilter> GetFirstPlayerPreflopActions() => GetFirstPlayerActionsOnStreet(ZenreVex.Poker.Streets.Preflop);

		/// <summary>
		/// Returns player actions on preflop made from nonblind seats
		/// </summary>
		/// <returns></returns>
		public IEnumerable<ActionInFilter> GetFirstPlayerActionsOnStreet(Streets street) => GetStreetOptions(street)?.ActionRows.Select(row => row.Actions.FirstOrDefault(action => action.IsPlayersAction)).NotNull() ?? Enumerable.Empty<ActionInFilter>();

		/// <summary>
		/// Returns villains actions on preflop made from nonblind seats
		/// </summary>
		public IEnumerable<ActionInFilter> GetFirstVillainPreflopActions() => GetFirstVillainActionsOnStreet(ZenreVex.Poker.Streets.Preflop);

		/// <summary>
		/// Returns villains actions on preflop made from nonblind seats
		/// </summary>
		/// <returns></returns>
		public IEnumerable<ActionInFilter> GetFirstVillainActionsOnStreet(Streets street) => GetStreetOptions(street)?.ActionRows.Select(row => row.Actions.FirstOrDefault(action => action.IsVillainsAction)).NotNull() ?? Enumerable.Empty<ActionInFilter>();

		public IEnumerable<ActionInFilter> GetFirstPreflopActions(Func<ActionInFilter, bool> filterFunc) => GetFirstActions(filterFunc, ZenreVex.Poker.Streets.Preflop);

		/// <summary>
		/// Return actions in filter which are first <para>on its action row</para>.
		/// </summary>
		/// <param name="street"></param>
		/// <returns></returns>
		public IEnumerable<ActionInFilter> GetFirstActions(Func<ActionInFilter, bool> filterFunc, Streets street)
			=> GetStreetOptions(street)?.ActionRows.Select(x => x.Actions.FirstOrDefault(filterFunc)).NotNull() ?? Enumerable.Empty<ActionInFilter>();

		/// <summary>
		/// Return actions in filter which are first <para>on its action row</para>.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<ActionInFilter> GetFirstActions(Func<ActionInFilter, bool> filterFunc)
		{
			foreach (var streetData in Streets)
			{
				foreach (var action in streetData.ActionRows.SelectMany(x => x.Actions).Where(x => filterFunc(x) && IsFirstAction(x, streetData.Street, filterFunc)))
				{
					yield return action;
				}
			}
		}

		public ActionInFilter GetFirstAction(Func<ActionInFilter, bool> predicate) => GetFirstActions(predicate).FirstOrDefault();

		/// <summary>
		/// Returns actions in filter which are last on its action row.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<ActionInFilter> GetLastPreflopActions() => GetLastActions(ZenreVex.Poker.Streets.Preflop);

		/// <summary>
		/// Returns actions in filter which are last on its action row.
		/// </summary>
		/// <param name="street"></param>
		/// <returns></returns>
		public IEnumerable<ActionInFilter> GetLastActions(Streets street) => GetStreetOptions(street).ActionRows.Select(x => x.Actions.Last());

		/// <summary>
		/// Returns actions in filter which are last villains actions on its action row.
		/// </summary>
		/// <param name="street"></param>
		/// <returns></returns>
		public IEnumerable<ActionInFilter> GetLastVillainsActions(Streets street) => GetStreetOptions(street).ActionRows.Select(x => x.Actions.LastOrDefault(action => action.IsVillainsAction));

		/// <summary>
		/// Return true if action in filter has no prerequisites to be in act or if action is the first on Preflop
		/// </summary>
		/// <param name="action"></param>
		/// <param name="street"></param>
		/// <param name="filterFunc"></param>
		/// <returns></returns>
		public bool IsFirstAction(ActionInFilter action, Streets street, Func<ActionInFilter, bool> filterFunc)
		{
			if (!GetStreetOptions(street).IsFirstAction(action, filterFunc))
			{ return false; }
			else
			{
				// An action is not first if an earlier street already has a match for filterFunc
				// in every one of its rows.
				return !GetPreviousStreetDatas(street).Any(x => x.ActionRows.All(y => y.Actions.Any(z => filterFunc(z))));
			}
		}

		public IEnumerable<StreetFilterOptions> GetPreviousStreetDatas(Streets street)
		{
			if (street == ZenreVex.Poker.Streets.Preflop)
			{
				yield break;
			}

			foreach (var streetOption in Streets)
			{
				// Comparing by int value, so the result depends on the order of Streets enum
				// values.
				if ((int)streetOption.Street < (int)street)
				{
					yield return streetOption;
				}
			}

			yield break;
		}

		public bool HasMultiplePreflopActionRows() => this.GetStreetOptions(ZenreVex.Poker.Streets.Preflop)?.ActionRows.Count > 1;

		public Filter AddPreflopActionsRow(params ActionInFilter[] actions) => AddActionsRow(ZenreVex.Poker.Streets.Preflop, actions);

		public Filter AddActionsRow(Streets street, params ActionInFilter[] actions)
		{
			// The row is added to the given street, creating its options when missing.
			GetOrCreateStreetOptions(street).AddActionRow(actions);

			return this;
		}

		/// <summary>
		/// Returns position of hero in filter
		/// </summary>
		/// <returns></returns>
		public Positions PlayersPositions()
		{
			// All positions are used when neither the hand options nor the preflop player actions
			// narrow them down. Action masks equal to all positions, or to none, are skipped; the
			// result is the intersection of both sources.
			var allPositions = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
			Positions positions = (Positions)(int)HandOptions.GetValue(HandOptionParameters.PlayersPosition);
			Positions actionPositions = GetAllPlayerActions(ZenreVex.Poker.Streets.Preflop).Select(x => x.Positions).NotEqual(allPositions).NotEqual(default(Positions)).FirstOrDefault();

			if (positions == default(Positions))
				positions = allPositions;

			if (actionPositions == default(Positions))
				actionPositions = allPositions;

			return actionPositions & positions;
		}

		/// <summary>
		/// Returns positions of villains in filter
		/// </summary>
		/// <returns></returns>
		public Positions VillainsPositions()
		{
			Positions pos = default;
			// Villain positions from all preflop actions are combined; when none are set, every
			// position is returned.
			GetAllActions(ZenreVex.Poker.Streets.Preflop).Where(x => x.IsVillainsAction).ForEach(x => pos |= x.Positions);
			if (pos != default(Positions))
			{ return pos; }
			else
			{ return Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB; }
		}

		/// <summary>
		/// This changes the filter: default streets are removed for good and hand strength and
		/// option state is cached for IsSubfilter and IsHandOptionsOverlap. Call it again after any
		/// edit, or those checks will read stale values.
		/// </summary>
		public Filter PrepareToSubfilterChecking()
		{
			this.Streets.RemoveAll(x => x.IsDefault());
			this.hsIsDefault = this.HandStregth.IsDefault();
			this.optOverlaper = new HandOptionsParametersOverlayHelper(HandOptions).Build();
			foreach (var actionRow in GetAllActions())
			{
				actionRow.PrepareToOverlapCheking();
			}

			return this;
		}

		/// <summary>
		/// Checks whether every hand matched by this filter is also matched by other, so results
		/// already computed for other can be reused. Both filters must have had
		/// PrepareToSubfilterChecking called first, because the cached hsIsDefault and optOverlaper
		/// fields are read here. requiresHitCase is set when the match cannot be fully decided from
		/// other alone.
		/// </summary>
		public bool IsSubfilter(Filter other, out bool requiresHitCase)
		{
			requiresHitCase = false;
			// other must carry no hand strength conditions; otherwise its results may already
			// exclude hands this filter would accept.
			if (!other.hsIsDefault)
			{
				return false;
			}

			// Note the direction: it is other's hand options that are checked against this
			// filter's options.
			if (!other.IsHandOptionsOverlap(this))
			{ return false; }

			foreach (var streetOption in Streets.Where(x => !x.IsDefault()))
			{
				StreetFilterOptions otherStreetO = other.GetStreetOptions(streetOption.Street);
				// A street made only of defaults imposes nothing, so it is treated as absent.
				if (otherStreetO != null && otherStreetO.IsDefault())
				{
					otherStreetO = null;
				}

				// If other has no condition on this street but does have one on a later street,
				// the two filters cannot be compared street by street, so the check fails.
				if (otherStreetO is null && other.Streets.Any(x => (int)x.Street > (int)streetOption.Street && !x.IsDefault()))
				{
					return false;
				}
				else if (otherStreetO is null)
				{
					// requiresHitCase is only ever raised while visiting streets, so a street that
					// needs the hit case keeps it set for the rest of the loop.
					requiresHitCase = true;
				}
				else if (!otherStreetO.Overlaps(streetOption, out bool streetHitCase))
				{
					return false;
				}
				else
				{
					requiresHitCase |= streetHitCase;
				}
			}

			// Every street that other constrains must also be constrained here; a condition only
			// other has could drop hands this filter keeps.
			foreach (var streetOption in other.Streets.Where(x => GetStreetOptions(x.Street)?.IsDefault() ?? true))
			{
				if (!streetOption.IsDefault())
				{
					return false;
				}
			}

			// Real hand strength conditions on this filter always force the hit case, even when
			// every street matched.
			if (!(hsIsDefault || !HandStregth.ContainsHandStrengthConditions))
			{
				requiresHitCase = true;
			}

			return true;
		}

		/// <summary>
		/// Returns true when the hand option conditions of other fit inside those of this filter,
		/// using the optOverlaper caches built by PrepareToSubfilterChecking. With no options here
		/// and some in other, the answer is true; with options here and none in other, it is false;
		/// with both empty, the comparisons below decide.
		/// </summary>
		public bool IsHandOptionsOverlap(Filter other)
		{
			if (HandOptions.Count == 0 && other.HandOptions.Count != 0)
			{ return true; }

			if (other.HandOptions.Count == 0 && HandOptions.Count != 0)
			{ return false; }

			var current = this.optOverlaper;
			var target = other.optOverlaper;

			// Every range or position set on this filter must be present in other and overlap it;
			// 1e-05 is the tolerance passed to each range comparison.
			if ((current.PlayersPosition.HasValue && (!target.PlayersPosition.HasValue || !current.PlayersPosition.Value.Overlaps(target.PlayersPosition.Value)))
				|| (current.BigBlindRange != null && (target.BigBlindRange == null || !current.BigBlindRange.Overlaps(target.BigBlindRange, 1e-05)))
				|| (current.ChipsumRange != null && (target.ChipsumRange == null || !current.ChipsumRange.Overlaps(target.ChipsumRange, 1e-05)))
				|| (current.PlayersInHandRange != null && (target.PlayersInHandRange == null || !current.PlayersInHandRange.Overlaps(target.PlayersInHandRange, 1e-05)))
				|| (current.AnteRange != null && (target.AnteRange == null || !current.AnteRange.Overlaps(target.AnteRange, 1e-05)))
				|| (current.BBHiddenRange != null && (target.BBHiddenRange == null || !current.BBHiddenRange.Overlaps(target.BBHiddenRange, 1e-05)))
				|| (current.BuyInHiddenRange != null && (target.BuyInHiddenRange == null || !current.BuyInHiddenRange.Overlaps(target.BuyInHiddenRange, 1e-05))))
				return false;

			if (IsMismatch(current.HasStraddle, target.HasStraddle)
				|| IsMismatch(current.HasNoStraddle, target.HasNoStraddle)
				|| IsMismatch(current.IsFishOnStraddle, target.IsFishOnStraddle)
				|| IsMismatch(current.IsRegOnStraddle, target.IsRegOnStraddle)
				|| IsMismatch(current.IsHeroOnStraddle, target.IsHeroOnStraddle)
				|| IsMismatch(current.HeroOnBB, target.HeroOnBB)
				|| IsMismatch(current.HeroOnSB, target.HeroOnSB)
				|| IsMismatch(current.HeroOnSbOrBB, target.HeroOnSbOrBB)
				|| IsMismatch(current.IsZoom, target.IsZoom)
				|| IsMismatch(current.IsFishOnBB, target.IsFishOnBB)
				|| IsMismatch(current.IsFishOnSB, target.IsFishOnSB)
				|| IsMismatch(current.IsFishOnSBorBB, target.IsFishOnSBorBB)
				|| IsMismatch(current.IsRegsOnBlinds, target.IsRegsOnBlinds)
				|| IsMismatch(current.IsOmaha, target.IsOmaha)
				|| IsMismatch(current.IsHoldem, target.IsHoldem))
				return false;

			// When this filter does not constrain blinds posted out of queue, any value in other
			// is accepted.
			if (!current.IsSomebodyPostedBlindsOutOfQueue.HasValue)
				return true;

			return current.IsSomebodyPostedBlindsOutOfQueue == target.IsSomebodyPostedBlindsOutOfQueue;
		}

		/// <summary>
		/// Returns true if current option is set and other option differs from it.
		/// </summary>
		private static bool IsMismatch(bool? current, bool? other) => current.HasValue && current != other;

		#endregion SourceFilterHelper
	}
}
