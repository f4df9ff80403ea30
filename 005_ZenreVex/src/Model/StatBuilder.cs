using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ZenreVex.Common;
using Common;
using ZenreVex.Model.Builders;
using ZenreVex.Packages;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// Stats builder to create filters
    /// </summary>
    [SuppressMessage( "ReSharper", "ArgumentsStyleLiteral" )]
    public class StatBuilder
    {
        #region Builder fiels

        private Filter       _filter;
        private Streets      _currentStreet;
        private ActionRow    _actionRow;
        private ActionInFilter _action;

        private ActionParameters _lastActionParameters;
        /// <summary>Use auto naming with package name convention</summary>
        private bool             _autoNameing;
        private bool _eachRow;

        #endregion

        public StatBuilder()
        {
            _filter = new Filter();
        }

        public static StatBuilder Create( string name = null )
        {
            return new StatBuilder().Name( name );
        }

        public static StatBuilder Clone( Filter filter )
        {
            // Cloning under the same name turns auto naming on. The overload with an explicit name
            // turns it off unless asked.
            return Clone( filter, filter.Name, true );
        }

        public static StatBuilder Clone( Filter filter, string name, bool autoNaming = false )
        {
            // The factory copies the source filter under the new name, so the original filter is
            // never changed by this builder. A null name keeps the source name.
            var clone     = Workflow.Get<Factory<Filter>>().CloneObject( name ?? filter.Name, filter );
            var statBuilder = new StatBuilder() { _filter = clone };

            var actions      = clone.GetLastActionsStreet();
            // A filter with no actions starts on preflop, so street-scoped setters such as Pot
            // still have a street to target.
            statBuilder._currentStreet = actions ?? Streets.Preflop; // If there are no actions, we should default to preflop

            var actionsInfo = clone.GetAllActions();
            var actionInfo  = clone.GetAllActionRows;
            // The builder resumes at the last row and last action. Setters like With, From and Id
            // then apply to the cloned filter's final action, not to a new one.
            statBuilder._actionRow   = actionInfo.LastOrDefault();
            statBuilder._action      = actionsInfo.LastOrDefault();

            statBuilder._autoNameing = autoNaming;

            return statBuilder;
        }

        /// <summary>Creates ActionRow for each Action</summary>
        /// <remarks>This will be remembered until the next street is set.</remarks>
        public StatBuilder EachRow
        {
            get
            {
                // The flag stays set until Street is called next. Until then every added action
                // goes into every row of the current street.
                _eachRow = true;
                return this;
            }
        }

        /// <summary> 
        /// Set hand option HandOptionParameters.HasStraddle=1 
        /// Useful to calculate VPIP/PFR etc with straddle or not straddle
        /// </summary>
        public StatBuilder Straddle                  => WithHandOption( HandOptionParameters.HasStraddle );

        /// <summary> 
        /// Set hand option HandOptionParameters.HasNoStraddle=1 
        /// Useful to calculate VPIP/PFR etc with straddle or not straddle
        /// </summary>
        public StatBuilder NoStraddle                => WithHandOption( HandOptionParameters.HasNoStraddle );
        
        /// <summary> 
        /// Set hand option HandOptionParameters.HeroOnStraddle=1
        /// </summary>
        public StatBuilder HeroOnStraddle            => WithHandOption( HandOptionParameters.HeroOnStraddle );
        
        /// <summary> 
        /// Set ActionParameters.PostedStraddle=1. 
        /// </summary>
        public StatBuilder PostedStraddle            => With( ActionParameters.PostedStraddle );
                                                              
        /// <summary> 
        /// Set ActionParameters.NotPostedStraddle=1. 
        /// </summary>
        public StatBuilder NotPostedStraddle         => With( ActionParameters.NotPostedStraddle );

        /// <summary>
        /// First action (null, check, bet)
        /// Bluff Range=Air(Low cards+Backdoor Flush+Backdoor Strait) + Middle pairs + Low pairs + Pocket middle and low pairs
        /// </summary>
        public StatBuilder FlopRaiseBluff => 
            Bluff.FlopHand( HandValues.Air | 
                            HandValues.MiddlePair | HandValues.LowPair | HandValues.PocketMiddlePair | HandValues.PocketLowPair );
        /// <summary>
        /// Sets flop hand strength to <paramref name="value"/>
        /// </summary>
        public StatBuilder FlopHand( HandValues value )
        {
            return HandStrength( hs => hs.FlopHand( value ) );
        }

        /// <summary>
        /// Sets river hand strength to <paramref name="value"/>
        /// </summary>
        public StatBuilder RiverHand( HandValues value )
        {
            return HandStrength( hs => hs.RiverHand( value ) );
        }

        /// <summary>
        /// Equals to Air(Low cards+Backdoor Flush+Backdoor Strait)
        /// </summary>
        public StatBuilder BluffFlop           => Bluff.FlopHand( HandValues.Air );
        
        /// <summary>
        /// Equals to Air(Low cards+Backdoor Flush+Backdoor Strait) + Low pairs + Pocket low pairs
        /// </summary>
        public StatBuilder BluffTurn           => Bluff.TurnHand( HandValues.Air | HandValues.LowPair | HandValues.PocketLowPair );
        /// <summary>
        /// Equals to Air(Low cards+Backdoor Flush+Backdoor Strait) + Low pairs + Pocket low pairs
        /// </summary>
        public StatBuilder BluffRiver          => Bluff.RiverHand( HandValues.Air | HandValues.LowPair | HandValues.PocketLowPair );

        /// <summary>
        /// Builds stat for <see cref="Poker.Streets.Turn"/> with specified <paramref name="value"/>
        /// </summary>
        public StatBuilder TurnHand( HandValues value )
        {
            return HandStrength( hs => hs.TurnHand( value ) );
        }

        public StatBuilder HandStrength( Func<HandStrengthCardBuilder, HandStrengthCardBuilder> action )
        {
            // The card filter is replaced whole, so calling FlopHand then TurnHand keeps only the
            // turn value.
            _filter.HandStregth.Card = action( new HandStrengthCardBuilder() ).Build();
            return this;
        }

        /// <summary>
        /// Sets hand strength for last action. Used to make stats like Flop C-bet on A
        /// </summary>
        public StatBuilder HandStrength( HandStrengthCard card )
        {
            // The card is replaced here and the street is added to the name. AutoName changes
            // nothing unless auto naming is on.
            _filter.HandStregth.Card = card;
            return AutoName( PackageNameHelper.AddStreet( _filter.Name ) );
        }

        /// <summary>
        /// Sets current street to <see cref="Poker.Streets.Flop"/>
        /// </summary>
        public StatBuilder Flop                => Street( Poker.Streets.Flop );
        /// <summary>
        /// Sets current street to <see cref="Poker.Streets.Turn"/>
        /// </summary>
        public StatBuilder Turn                => Street( Poker.Streets.Turn );
        /// <summary>
        /// Sets current street to <see cref="Poker.Streets.River"/>
        /// </summary>
        public StatBuilder River               => Street( Poker.Streets.River );

        /// <summary>
        /// Stats will be saved to street filter <paramref name="street"/> 
        /// </summary>
        public StatBuilder Street( Streets street )
        {
            _currentStreet = street;

            // The name is updated before the row is added. Doing it afterwards gives the same
            // result, because AddStreet only reads the name.
            if ( _autoNameing )
                AutoName( PackageNameHelper.AddStreet( _filter.Name ) );

            // Each street change starts a fresh action row on that street and makes it current.
            // Calling Flop twice therefore leaves an empty row behind.
            _filter.GetOrCreateStreetOptions( street ).ActionRows.Add( _actionRow = new ActionRow() );

            // Clearing this here bounds EachRow to a single street.
            _eachRow = false;

            return this;
        }

        /// <summary>Sets current <see cref="ActionRow"/> to empty row</summary>
        public StatBuilder Or
        {
            get
            {
                // This starts a new alternative row on the current street. Later actions go only
                // into this row, not into the earlier ones.
                _actionRow = _filter.GetOrCreateStreetOptions( _currentStreet ).CreateActionRow();
                // Auto naming can't describe alternative rows, so Or throws while auto naming is
                // on.
                return ThrowIfAutoNaming( "Calling Or" );
            }
        }

        /// <summary>
        /// Player do raise at current street
        /// </summary>
        public StatBuilder PlayerRaises
        {
            get
            {
                // The action is added before the name changes, so AutoNameAction sees the name as
                // it was before this action.
                AddAction( ActionTypes.Raise ).IsPlayersAction = true;
                return AutoNameAction( ActionTypes.Raise );
            }
        }
        /// <summary>
        /// Player do call at current street
        /// </summary>
        public StatBuilder PlayerCalls
        {
            get
            {
                AddAction( ActionTypes.Call  ).IsPlayersAction = true;
                return AutoNameAction( ActionTypes.Call  );
            }
        }
        /// <summary>
        /// Player do fold at current street
        /// </summary>
        public StatBuilder PlayerFolds
        {
            get
            {
                AddAction( ActionTypes.Fold  ).IsPlayersAction = true;
                return AutoNameAction( ActionTypes.Fold  );
            }
        }
        /// <summary>
        /// Player do bet at current street
        /// </summary>
        public StatBuilder PlayerBets
        {
            get
            {
                AddAction( ActionTypes.Bet   ).IsPlayersAction = true;
                return AutoNameAction( ActionTypes.Bet   );
            }
        }
        /// <summary>
        /// Player do check at current street
        /// </summary>
        public StatBuilder PlayerChecks
        {
            get
            {
                AddAction( ActionTypes.Check ).IsPlayersAction = true;
                return AutoNameAction( ActionTypes.Check );
            }
        }

        /// <summary>
        /// Villain do raise at current street
        /// </summary>
        public StatBuilder VillainRaises
        {
            get
            {
                // Villain actions never change the name. Naming for villains comes only from their
                // positions, through From and LastVillainPosition.
                AddAction( ActionTypes.Raise ).IsVillainsAction = true;
                return this;
            }
        }
        /// <summary>
        /// Villain do call at current street
        /// </summary>
        public StatBuilder VillainCalls
        {
            get
            {
                AddAction( ActionTypes.Call  ).IsVillainsAction = true;
                return this;
            }
        }
        /// <summary>
        /// Villain do fold at current street
        /// </summary>
        public StatBuilder VillainFolds
        {
            get
            {
                AddAction( ActionTypes.Fold  ).IsVillainsAction = true;
                return this;
            }
        }
        /// <summary>
        /// Villain do bet at current street
        /// </summary>
        public StatBuilder VillainBets
        {
            get
            {
                AddAction( ActionTypes.Bet   ).IsVillainsAction = true;
                return this;
            }
        }
        /// <summary>
        /// Villain do check at current street
        /// </summary>
        public StatBuilder VillainChecks
        {
            get
            {
                AddAction( ActionTypes.Check ).IsVillainsAction = true;
                return this;
            }
        }

        /// <summary>
        /// Equals to  VillainCalls.IsFish.BetSize(0.9, 1).FirstPlayersAction.FromNotBB
        /// <para>To limp means to call the BB or minimal raise from fish (0.9, 1) without an opportunity to bet before you.</para> 
        /// </summary>
        public StatBuilder VillainLimps        => VillainCalls.IsFish.BetSize(0.9, 1).FirstPlayersAction.FromNotBB;

        /// <summary>
        /// Equals to   PlayersCount(2)
        /// </summary>
        public StatBuilder HU                  => PlayersCount( 2 );

        /// <summary>
        /// Equals to   PlayersCount(3, 10)
        /// </summary>
        public StatBuilder MultiPot            => PlayersCount( 3, 10 );

        /// <summary>Set players count on current street equals to <paramref name="count"/>.</summary>
        public StatBuilder PlayersCount(int count)
        {
            return PlayersCount( count, count );
        }
        /// <summary>
        /// Set players count on current street equals or between <paramref name="min"/> and <paramref name="max"/>.
        /// </summary>
        /// <param name="min">Min players in pot to apply filter</param>
        /// <param name="max">Max players in pot to apply filter</param>
        /// <example><code>PlayersCount(2, 10)</code></example>
        public StatBuilder PlayersCount( int min, int max )
        {
            // The range is written to the current street. PlayersCount(2) gives the range 2 to 2,
            // which is what HU means.
            _filter.GetStreetOptions(_currentStreet).GetOrCreateStreetDetails().InitialPlayersCountRange = new Range(min, max);
            return this;
        }
        /// <summary>
        /// Set players or villains position.
        /// If we called null,check,bet or check,raise villain position will be set.
        /// </summary>
        public StatBuilder From( Positions pos )
        {
            if (_action == null)
                throw new InvalidOperationException( "Can't set position to undefined action" );

            // The name is rewritten whenever one exists, and AutoName ignores it unless auto
            // naming is on. Player actions change the own-position part of the name, and villain
            // actions change the vs-position part.
            if ( _filter.Name != null )
                AutoName( _action.IsPlayersAction ? PackageNameHelper.SetPositions(pos, _filter.Name) : PackageNameHelper.SetVsPositions(pos, _filter.Name) );

            _action.Positions = pos;
            
            return this;
        }
        /// <summary><see cref="Poker.Positions"/>.UTG | <see cref="Poker.Positions"/>.UTG1 | <see cref="Poker.Positions"/>.UTG2 | <see cref="Poker.Positions"/>.MP | <see cref="Poker.Positions"/>.MP1 | <see cref="Poker.Positions"/>.MP2 | <see cref="Poker.Positions"/>.CO | <see cref="Poker.Positions"/>.BTN</summary> 
        public StatBuilder FromUtgBtn          => From( Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN );
        /// <summary><see cref="Poker.Positions"/>.MP2</summary>
        public StatBuilder FromMP2             => From( Positions.MP2 );
        /// <summary><see cref="Poker.Positions"/>.MP1</summary>
        public StatBuilder FromMP1             => From( Positions.MP1 );
        /// <summary><see cref="Poker.Positions"/>.<see cref="Poker.Positions.BTN"/></summary>
        public StatBuilder FromBTN             => From( Positions.BTN );
        /// <summary><see cref="Poker.Positions"/>.CO | <see cref="Poker.Positions"/>.BTN</summary> 
        public StatBuilder FromBtnCo           => From( Positions.CO | Positions.BTN );
        /// <summary><see cref="Poker.Positions"/>.<see cref="Poker.Positions.SB"/></summary>
        public StatBuilder FromSB              => From( Positions.SB );
        /// <summary><see cref="Poker.Positions"/>.<see cref="Poker.Positions.BB"/></summary>
        public StatBuilder FromBB              => From( Positions.BB );
        /// <summary><see cref="Poker.Positions"/>.<see cref="Poker.Positions.CO"/></summary>
        public StatBuilder FromCO              => From( Positions.CO );
        /// <summary><see cref="Poker.Positions"/>.SB | <see cref="Poker.Positions"/>.BB</summary> 
        public StatBuilder FromBlinds          => From( Positions.SB | Positions.BB );
        /// <summary><see cref="Poker.Positions"/>.UTG | <see cref="Poker.Positions"/>.UTG1 | <see cref="Poker.Positions"/>.UTG2 | <see cref="Poker.Positions"/>.MP | <see cref="Poker.Positions"/>.MP1 | <see cref="Poker.Positions"/>.MP2 | <see cref="Poker.Positions"/>.CO</summary> 
        public StatBuilder FromUtgCo           => From( Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO  );
        /// <summary><see cref="Poker.Positions"/>.UTG | <see cref="Poker.Positions"/>.UTG1 | <see cref="Poker.Positions"/>.UTG2 | <see cref="Poker.Positions"/>.MP | <see cref="Poker.Positions"/>.MP1 | <see cref="Poker.Positions"/>.MP2</summary> 
        public StatBuilder FromEP              => From( Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 );
        /// <summary><see cref="Poker.Positions"/>.Straddle | <see cref="Poker.Positions"/>.UTG | <see cref="Poker.Positions"/>.UTG1 | <see cref="Poker.Positions"/>.UTG2 | <see cref="Poker.Positions"/>.MP | <see cref="Poker.Positions"/>.MP1 | <see cref="Poker.Positions"/>.MP2 | <see cref="Poker.Positions"/>.CO | <see cref="Poker.Positions"/>.BTN | <see cref="Poker.Positions"/>.SB</summary> 
        public StatBuilder FromNotBB           => From( Positions.Straddle  | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB );

        /// <summary>
        /// Equals to ActionParameters.IsFirstNonFoldActionOnStreet filter. Useful for comparison stats with postflop pos, such as from BTN filters
        /// </summary>
        public StatBuilder FirstNonFoldAction  => With( ActionParameters.IsFirstNonFoldActionOnStreet, 1 );
        /// <summary>
        /// Equals to ActionParameters.IsLastNonFoldActionOnStreet filter. Useful for comparison stats with preflop pos, such as from UTG  filters
        /// </summary>
        public StatBuilder LastNonFoldAction   => With( ActionParameters.IsLastNonFoldActionOnStreet, 1 );

        /// <summary>
        /// Equals to ActionParameters.IsFirstPlayersActionOnStreet filter.
        /// </summary>
        public StatBuilder FirstPlayersAction  => With( ActionParameters.IsFirstPlayersActionOnStreet, 1 );
        /// <summary>
        /// Equals to ActionParameters.IsLastPlayersActionOnStreet filter.
        /// </summary>
        public StatBuilder LastPlayersAction   => With( ActionParameters.IsLastPlayersActionOnStreet, 1 );

        /// <summary>
        /// Set players stack size range. (Stack size in stacks_info, basically it's what is displayed in player's tooltip)
        /// </summary>
        public StatBuilder Stack( double left, double right )
        {
            // Both bounds are stored as separate parameters on the last action. Calling StackMin
            // alone leaves the right bound unset.
            return With( ActionParameters.StacksizeInBBLeft, left ).With( ActionParameters.StacksizeInBBRight, right );
        }

        /// <summary>
        /// Player's stack should be greater than given amount. Note that we check stack at the time when action occurs, so if some-one calls his stack will decrease
        /// </summary>
        public StatBuilder StackMin( double left )
        {
            return With( ActionParameters.StacksizeInBBLeft, left );
        }

        /// <summary>Set effective stack size range.</summary>
        public StatBuilder EffStacksize( double left, double right )
        {
            return With( ActionParameters.EffStacksizeInBBLeft, left ).With( ActionParameters.EffStacksizeInBBRight, right );
        }
        /// <summary>
        /// Effective stacksize should be greater than given amount. Note that we check stack at the time when action occurs, so if some-one calls his stack will decrease
        /// </summary>
        public StatBuilder EffStacksizeMin( double left )
        {
            return With( ActionParameters.EffStacksizeInBBLeft, left );
        }

        /// <summary>
        /// Effective stacksize among vpiped players should be greater than given amount. Note that we check stack at the time when action occurs, so if some-one calls his stack will decrease
        /// </summary>
        public StatBuilder EffStackAmongVpipMin( double value )
        {
            return With( ActionParameters.EffStacksizeAmongVpipedInBBLeft, value );
        }

        /// <summary>
        /// Effective stacksize should be less than given amount. Note that we check stack at the time when action occurs, so if some-one calls his stack will decrease
        /// </summary>
        public StatBuilder EffStackUpTo( double value )
        {
            return With( ActionParameters.EffStacksizeInBBRight, value );
        }

        /// <summary>
        /// Effective stacksize should be greater than given amount. Note that we check stack at the time when action occurs, so if some-one calls his stack will decrease
        /// </summary>
        public StatBuilder EffStackGreater( double value )
        {
            return With( ActionParameters.EffStacksizeInBBLeft, value );
        }

        /// <summary>
        /// Equals to ActionParameters.IsHeroByNickname filter.
        /// Hero is determined by the most participated in hand. Can be player without stack/cards
        /// </summary>
        public StatBuilder IsHero               => With( ActionParameters.IsHeroByNickname );
        /// <summary>
        /// Equals to ActionParameters.IsFish=1 AND ActionParameters.IsReg=0 filter.
        /// </summary>
        public StatBuilder IsFish               => With( ActionParameters.IsFish ).Remove(ActionParameters.IsReg);
        /// <summary>
        /// Equals to ActionParameters.IsReg=1 AND ActionParameters.IsFish=0 filter. 
        /// For correct values we need to set different table sets for selecting fishes and regs.
        /// </summary>
        public StatBuilder IsReg                => With( ActionParameters.IsReg ).Remove(ActionParameters.IsFish);
        /// <summary>
        /// Equals to ActionParameters.IsFirstRaiseOnStreet filter.
        /// For HUD stats (where only preflop is present) this parameter DOESN'T MEAN SOMETHING!
        /// </summary>
        public StatBuilder FirstRaiseOnStreet   => With( ActionParameters.IsFirstRaiseOnStreet );

        /// <summary>
        /// Set filter on bet size. Bet size is a calculated difference between current pot size and player's remaining stack.
        /// For example Ai bets. After call pot will be PotInBB + 2*BetSize
        /// </summary>
        public StatBuilder BetSize( double left, double right )
        {
            return With( ActionParameters.AmountInBBLeft, left ).With( ActionParameters.AmountInBBRight, right );
        }

        /// <summary>
        /// Set filter on bet amount compared to current pot.
        /// </summary>
        public StatBuilder BetToPot( double left, double right )
        {
            return With( ActionParameters.AmountToPotLeft, left ).With( ActionParameters.AmountToPotRight, right );
        }

        /// <summary>
        /// Bet should be at least <paramref name="left"/> part up to pot size. Or at least <paramref name="left"/> pot
        /// </summary>
        public StatBuilder BetToPotMin( double left )
        {
            return With( ActionParameters.AmountToPotLeft, left );
        }

        /// <summary>
        /// Bet should be in betweem BB*<paramref name="left"/> and BB*<paramref name="right"/>. Where BB is not amount of BB. Stacksize/Blinds showld be in same bb units. 
        /// </summary>
        public StatBuilder BetToEffStack( double left, double right )
        {
            return With( ActionParameters.BetSizeToEffStackLeft, left ).With( ActionParameters.BetSizeToEffStackRight, right );
        }

        /// <summary>
        /// Bet should be greater than BB*<paramref name="left"/> part of effective stack size. Where BB is not amount
        /// of BB. Stacksize/Blinds showld be in same bb units. 
        /// </summary>
        public StatBuilder BetToEffStackMin( double left )
        {
            return With( ActionParameters.BetSizeToEffStackLeft, left );
        }

        /// <summary>
        /// Bet should be less than BB*<paramref name="right"/> part of effective stack size. Where BB is not amount
        /// of BB. Stacksize/Blinds showld be in same bb units. 
        /// </summary>
        public StatBuilder BetToEffStackMax( double right )
        {
            return With( ActionParameters.BetSizeToEffStackRight, right );
        }

        /// <summary>
        /// Set action size filter
        /// Amount to prev action size will be added to every action at preflop, further actions will have empty modifier. If previous action size is equals to zero(check) modifier for current action will also be zero
        /// </summary>
        public StatBuilder BetToPrevSize( double left, double right )
        {
            return With( ActionParameters.AmountToPrevActionLeft, left ).With( ActionParameters.AmountToPrevActionRight, right );
        }

        /// <summary>
        /// Equals to ActionParameters.IsNotLimp filter. To limp means to call the BB without an opportunity to bet before you.
        /// </summary>
        public StatBuilder IsNotLimp           => With( ActionParameters.IsNotLimp );
        /// <summary>
        /// Equals to ActionParameters.ExcludeAllin filter.
        /// </summary>
        public StatBuilder IsNotAllin          => With( ActionParameters.ExcludeAllin );

        /// <summary>
        /// Equals to ActionParameters.IsInPositionToEveryone filter.
        /// </summary>
        public StatBuilder IP                  => With( ActionParameters.IsInPositionToEveryone ).
                                                      AutoName( PackageNameHelper.AddParameter( _filter.Name, "IP") );

        /// <summary>
        /// Equals to ActionParameters.IsOutOfPositionToEveryone filter.
        /// </summary>
        public StatBuilder OOP                 => With( ActionParameters.IsOutOfPositionToEveryone ).
                                                      AutoName( PackageNameHelper.AddParameter( _filter.Name, "OOP") );

        /// <summary>
        /// Equals to ActionParameters.IsInPositionPostflopToAllVpiped  filter.
        /// </summary>
        public StatBuilder IPPostflop          => With( ActionParameters.IsInPositionPostflopToAllVpiped );
        /// <summary>
        /// Equals to ActionParameters.IsOutOfPositionPostflopToAllVpiped filter.
        /// </summary>
        public StatBuilder OOPPostflop         => With( ActionParameters.IsOutOfPositionPostflopToAllVpiped );

        /// <summary>
        /// Adds action to current action's rows collection
        /// </summary>
        public ActionInFilter AddAction( ActionTypes type )
        {
            // Every new action becomes the target of later With, From, Id and Remove calls, even
            // when it is copied into several rows.
            _action = new ActionInFilter { Type = type };

            if ( _eachRow )
            {
                // In EachRow mode the same ActionInFilter instance is added to every row. Setting
                // a parameter afterwards changes it in all of those rows at once.
                _filter.GetOrCreateStreetOptions( _currentStreet ).ActionRows.ForEach( AddActionToAllRows );
            }
            else
            {
                // Create row if it's null
                if (_actionRow == null)
                    _actionRow = _filter.GetOrCreateStreetOptions( _currentStreet ).CreateActionRow();

                _actionRow.Actions.Add( _action );
            }

            return _action;
        }

        private void AddActionToAllRows( ActionRow row )
        {
            row.Actions.Add( _action );
        }


        // PreflopModificators--------------------------------------------------
        /// <summary>
        /// Player on BB VS Villain on SB 
        /// </summary>
        public StatBuilder BBvsSB      => PlayerOnBB.VillainOnSB;
        /// <summary>
        /// Player on Blinds VS Villain on BTN
        /// </summary>
        public StatBuilder BlindsVsBTN => PlayerOnBlinds.VillainOnBTN;


        /// <summary>
        /// Equals to     LastVillainPosition( Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 );
        /// </summary>
        public StatBuilder VillainOnEP  => LastVillainPosition( Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 );


        /// <summary>
        /// Set villain seat position equals to <see cref="Positions"/>.<see cref="Positions.SB"/>
        /// </summary>
        public StatBuilder VillainOnSB  => LastVillainPosition( Positions.SB );
        /// <summary>
        /// <code>LastVillainPosition( <see cref="Positions"/>.<see cref="Positions.MP2"/> )</code>
        /// </summary>
        /// 
        public StatBuilder VillainOnMP2 => LastVillainPosition( Positions.MP2 );
        /// <summary>
        /// <code>LastVillainPosition( <see cref="Positions"/>.<see cref="Positions.MP1"/> )</code>
        /// </summary>
        public StatBuilder VillainOnMP1 => LastVillainPosition( Positions.MP1 );
        /// <summary>
        /// <code>LastVillainPosition( <see cref="Positions"/>.<see cref="Positions.BB"/> )</code>
        /// </summary>
        public StatBuilder VillainOnBB  => LastVillainPosition( Positions.BB );
        /// <summary>
        /// <code>LastVillainPosition( <see cref="Positions"/>.<see cref="Positions.CO"/> )</code>
        /// </summary>
        public StatBuilder VillainOnCO  => LastVillainPosition( Positions.CO );
        /// <summary>
        /// <code>LastVillainPosition( <see cref="Positions"/>.<see cref="Positions.BTN"/> )</code>
        /// </summary>
        public StatBuilder VillainOnBTN => LastVillainPosition( Positions.BTN );
        /// <summary>
        /// <code>LastVillainPosition( <see cref="Positions"/>.CO | <see cref="Positions"/>.BTN )</code>
        /// </summary>
        public StatBuilder VillainOnBtnCo => LastVillainPosition( Positions.CO | Positions.BTN );
        /// <summary>
        /// <code>LastVillainPosition( <see cref="Positions"/>.SB | <see cref="Positions"/>.BB )</code>
        /// </summary>
        public StatBuilder VillainOnBlinds => LastVillainPosition( Positions.SB | Positions.BB );

        /// <summary>
        /// <code>PlayerPosition( <see cref="Positions"/>.<see cref="Positions.MP1"/> )</code>
        /// </summary>
        public StatBuilder PlayerOnMP1 => PlayerPosition( Positions.MP1 );
        /// <summary>
        /// <code>PlayerPosition( <see cref="Positions"/>.<see cref="Positions.MP2"/> )</code>
        /// </summary>
        public StatBuilder PlayerOnMP2 => PlayerPosition( Positions.MP2 );
        /// <summary>
        /// <code>PlayerPosition( <see cref="Positions"/>.<see cref="Positions.CO"/> )</code>
        /// </summary>
        public StatBuilder PlayerOnCO  => PlayerPosition( Positions.CO );
        /// <summary>
        /// <code>PlayerPosition( <see cref="Positions"/>.UTG | <see cref="Positions"/>.UTG1 | <see cref="Positions"/>.UTG2 | <see cref="Positions"/>.MP | <see cref="Positions"/>.MP1 | <see cref="Positions"/>.MP2 )</code>
        /// </summary>
        public StatBuilder PlayerOnEP  => PlayerPosition( Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 );
        /// <summary>
        /// <code>PlayerPosition( <see cref="Positions"/>.<see cref="Positions.BTN"/> )</code>
        /// </summary>
        public StatBuilder PlayerOnBTN => PlayerPosition( Positions.BTN );
        /// <summary>
        /// <code>PlayerPosition( <see cref="Positions"/>.<see cref="Positions.SB"/> )</code>
        /// </summary>
        public StatBuilder PlayerOnSB  => PlayerPosition( Positions.SB );
        /// <summary>
        /// <code>PlayerPosition( <see cref="Positions"/>.<see cref="Positions.BB" /> )</code>
        /// </summary>
        public StatBuilder PlayerOnBB  => PlayerPosition( Positions.BB );
        /// <summary>
        /// <code>PlayerPosition( <see cref="Positions"/>.SB | <see cref="Positions"/>.BB )</code>
        /// </summary>
        public StatBuilder PlayerOnBlinds => PlayerPosition( Positions.SB | Positions.BB );
                                                                                             
        /// <summary>
        /// <code>PlayerPosition( <see cref="Positions"/>.Straddle | <see cref="Positions"/>.UTG | <see cref="Positions"/>.UTG1 | <see cref="Positions"/>.UTG2 | <see cref="Positions"/>.MP | <see cref="Positions"/>.MP1 | <see cref="Positions"/>.MP2 | <see cref="Positions"/>.CO | <see cref="Positions"/>.BTN | <see cref="Positions"/>.SB)</code>
        /// </summary>
        public StatBuilder PlayerNotOnBB  => PlayerPosition( Positions.Straddle |  Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB );
        

        /// <summary>
        /// Sets players position hand option to given position and resets position filter of all player's actions
        /// </summary>
        /// <param name="pos">Position that we want to filter</param>
        public StatBuilder PlayerPosition( Positions pos )
        {
            // Positions is a flags enum, so a combined mask such as SB | BB is stored as one
            // double value.
            _filter.HandOptions.AddOrSet( HandOptionParameters.PlayersPosition, (double)pos );

            // Every player action is widened to all positions. The seat is then filtered only
            // through the hand option, not twice.
            _filter.GetAllPlayerActions().ForEach(x =>
                x.Positions = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB );

            if ( _autoNameing )
                AutoName( PackageNameHelper.SetPositionsVsPositions( pos, _filter.VillainsPositions(), _filter.Name ) );

            return this;
        }

        /// <summary>Helper function to set HandOptions</summary>
        public StatBuilder WithHandOption( HandOptionParameters par, double value = 1 )
        {
            _filter.HandOptions.AddOrSet( par, value );
            return this;
        }

        /// <summary>Sets position for first villain for preflop strength. Like BB vs SB. FirstVillainPosition(BB).VillainOnSB</summary>
        public StatBuilder FirstVillainPosition( Positions pos )
        {
            // This uses GetStreetOptions, not GetOrCreate, so a filter must already have preflop
            // options before it is called.
            _filter.GetStreetOptions(Streets.Preflop).ActionRows.ForEach(row =>
            {
                // Only the first villain action in each row is changed. Rows without villain
                // actions are skipped.
                var act = row.Actions.FirstOrDefault(action => action.IsVillainsAction);
                if ( act != null )
                    act.Positions = pos;
            });

            if(_autoNameing)
                AutoName( PackageNameHelper.SetPositionsVsPositions( _filter.PlayersPositions(), pos, _filter.Name ) );

            return this;
        }

        /// <summary>Sets position for last villain for preflop strength. Like EP vs BTN. LastVillainPosition(BTN).VillainOnMP1</summary>
        public StatBuilder LastVillainPosition( Positions pos )
        {
            // Preflop options are created if missing, so this can run before any street is set.
            _filter.GetOrCreateStreetOptions( Streets.Preflop ).ActionRows.ForEach( row =>
            {
                // Only the last villain action in each row is changed. For example, in a row with
                // a villain raise, a player raise and a villain call, only the villain call gets
                // the position.
                var act = row.Actions.LastOrDefault( action => action.IsVillainsAction );
                if ( act != null )
                    act.Positions = pos;
            } );

            if(_autoNameing)
                AutoName( PackageNameHelper.SetPositionsVsPositions( _filter.PlayersPositions(), pos, _filter.Name ) );

            return this;
        }
        #region Naming methods
        /// <summary>
        /// Throws InvalidOperationException if autonaming is enabled.
        /// </summary>
        /// <param name="reason">Reason that will be added to exception message.</param>
        public StatBuilder ThrowIfAutoNaming(string reason = null)
        {
            if (_autoNameing )
                throw new InvalidOperationException( "Autonaming can't be enabled. reason=" + reason );
            return this;
        }
        public StatBuilder AutoNameAction( ActionTypes type )
        {
            return AutoName( PackageNameHelper.AddAction( _filter.Name, type ) );
        }
        public StatBuilder AutoName( string name )
        {
            // The name only changes while auto naming is on. Otherwise the computed name is
            // discarded.
            if ( _autoNameing )
                _filter.Name = name;
            return this;
        }

        #endregion

        /// <summary>
        /// Add "Bluff" postfix to current tree. If autoname is enabled it will use package naming convention.
        /// </summary>
        public StatBuilder Bluff => Suffix( "Bluff" );
        /// <summary>
        /// Add <paramref name="suffix"/> postfix to current tree. Does name modification.
        /// </summary>
        public StatBuilder Suffix(string suffix)
        {
            // A space is placed in front of the suffix, and the name changes whether or not auto
            // naming is on.
            return Name( PackageNameHelper.AddSuffix( _filter.Name, " " + suffix ) );
        }

        #region Misc methods

        /// <summary>
        /// Disables autoname renaming.
        /// </summary>
        public StatBuilder DisableAutoNameing
        {
            get
            {
                _autoNameing = false;
                return this;
            }
        }
        /// <summary>
        /// Enables autoname renaming
        /// </summary>
        public StatBuilder EnableAutoNameing
        {
            get
            {
                _autoNameing = true;
                return this;
            }
        }
        /// <summary>
        /// Add parameter to name
        /// </summary>
        public StatBuilder Parameter(string par)
        {
            // Like Suffix, this always renames, unlike the AutoName-based setters.
            return Name( PackageNameHelper.AddParameter( _filter.Name, par ) );
        }
        /// <summary>
        /// Sets new name for filter
        /// </summary>
        public StatBuilder Name(string name)
        {
            _filter.Name = name;
            return this;
        }
        /// <summary>
        /// Sets new name and enables or disables auto naming
        /// </summary>
        public StatBuilder To(string name, bool enableAutoNaming = false)
        {
            // Both values are set together, so later setters run with the chosen naming mode.
            _autoNameing = enableAutoNaming;
            _filter.Name = name;
            return this;
        }

        /// <summary>
        /// Modifies current name
        /// </summary>
        public StatBuilder ChangeName( Func<string, string> func )
        {
            _filter.Name = func( _filter.Name );
            return this;
        }

        /// <summary>
        /// Change stats by action.
        /// </summary>
        public StatBuilder Change(Action<Filter> action)
        {
            // Auto naming is turned off for good, because the delegate can change anything in the
            // filter.
            _autoNameing = false; //We can't detect what did it changed. There is may be more then one.
            action( _filter );
            return this;
        }

        /// <summary>Sets player id to save</summary>
        public StatBuilder Id(int id)
        {
            // An action must exist first. Id applies to the most recently added action only.
            if (_action == null)
                throw new InvalidOperationException( "Can't set playerId to undefined action" );

            _action.PlayerId = id;
            return this;
        }

        public StatBuilder WithHandOptions( HandOptionParameters par, double value )
        {
            _filter.HandOptions.AddOrSet( par, value );
            return this;
        }

        /// <summary>Sets parameter for last action.</summary>
        public StatBuilder With( ActionParameters par, double value = 1)
        {
            // A parameter needs a target action. Calling it right after Create or Street, before
            // any action, throws.
            if (_action == null)
                throw new InvalidOperationException( "Can't set parameter to undefined action" );

            _action.SetPar( par, value );
            return this;
        }

        /// <summary> Removes parameter from current action </summary>
        public StatBuilder Remove(ActionParameters par)
        {
            _action.RemovePar( par );
            return this;
        }

        public StatBuilder PotMin( double left )
        {
            // Leaving the upper bound at positive infinity means only the lower bound takes
            // effect. For example, PotMin(10) gives the range 10 to infinity.
            return Pot(left, double.PositiveInfinity);
        }

        /// <summary> Sets initial pot size range</summary>
        public StatBuilder Pot( double left, double right )
        {
            // The range applies to the current street's details, which are created if missing.
            _filter.GetOrCreateStreetOptions( _currentStreet ).GetOrCreateStreetDetails().InitialPotRange = new Range(left, right);
            return this;
        }

        /// <summary> Sets bet size between <paramref name="left"/> pot and <paramref name="right"/> pot for actions returned by <paramref name="getActions"/></summary>
        public StatBuilder BetSizing( double left, double right, Func<Filter, IEnumerable<ActionInFilter>> getActions )
        {
            // Bet sizing is set on every action the selector returns. The name then gets a suffix;
            // for example, left 0.5 and right 1 give "0.5-1bb".
            foreach(var action in getActions(_filter))
                action.SetBetSizing( left, right );

            return BetSizingParameter(left, right);
        }

        /// <summary> Adds BetSizing parameter to name</summary>
        public StatBuilder BetSizingParameter( double left, double right )
        {
            return Parameter( $"{left}-{right}bb" );
        }

        /// <summary>
        /// VillainLimps.Did3Bet.MultiPot
        /// </summary>
        public StatBuilder Raised1stTo3Bet()
        {
            const string actionRowsName = "Did 3Bet & Faced Call";

            //Yes, this is slow, not perfomance optimized.
            //I couldn't find another way to add two actions in action rows atomically.
            var did3BetFilter   = Workflow.Get<Repository<Filter>>().GetByName( actionRowsName ) ??
                Filter.Create( actionRowsName ).VillainRaises.Id( 1 ).FirstRaiseOnStreet.PlayerRaises.VillainCalls.EffStackAmongVpipMin( 75 ).Id( 1 ).LastNonFoldAction.Or.VillainRaises.Id( 1 ).FirstRaiseOnStreet.PlayerRaises.Stack( 25, 75 ).VillainCalls.Id( 1 ).LastNonFoldAction.Build();
            var did3BetActionRows = did3BetFilter.GetStreetOptions( Streets.Preflop ).ActionRows;

            // The preflop action rows are deep-copied from the template filter with CloneByProto,
            // so later edits to this builder never change the stored template. Change turns auto
            // naming off, so the name must be rewritten before it, in ChangeName.
            return ChangeName(x => x.Replace("Raised 1st", "Did 3Bet")).Change(f => f.GetStreetOptions(Streets.Preflop).ActionRows = did3BetActionRows.CloneByProto());
        }

        ///<summary>
        /// CallRaise.Call3Bet.MultiPot
        ///</summary>
        public StatBuilder CallRaiseToCall3Bet()
        {

            const string actionRowsName = "Called 3Bet";

            // This looks up or builds the stored "Called 3Bet" template in the same way as
            // Raised1stTo3Bet. Only its preflop rows are copied into this filter.
            var call3BetFilter = Workflow.Get<Repository<Filter>>().GetByName( actionRowsName ) ??
                Filter.Create( actionRowsName ).PlayerRaises.FirstRaiseOnStreet.VillainRaises.PlayerCalls.EffStackAmongVpipMin( 75 ).LastNonFoldAction.Or.PlayerRaises.Stack( 25, 75 ).FirstRaiseOnStreet.VillainRaises.PlayerCalls.LastNonFoldAction.Build();
            var call3BetActionRows = call3BetFilter.GetStreetOptions( Streets.Preflop ).ActionRows;


            // The name is rewritten before Change, because Change disables auto naming for every
            // later step in the chain.
            return ChangeName(x => x.Replace("Called Raise", "Called 3Bet")).Change( f => f.GetStreetOptions( Streets.Preflop ).ActionRows = call3BetActionRows.CloneByProto() );
        }

        ///<summary>
        /// Call3Bet.CallRaise.MultiPot            
        ///</summary>
        public StatBuilder Call3BetToCallRaise()
        {
            const string actionRowsName = "Called Raise";

            // Unlike the two methods above, this template is never looked up by name. Calling
            // Build on it still saves it, or re-saves it if it already has an Id, each time this
            // method runs.
            var callRaiseFilter = Filter.Create( actionRowsName ).VillainRaises.FirstRaiseOnStreet.PlayerCalls.EffStackAmongVpipMin( 75 ).LastNonFoldAction.Or.VillainRaises.Stack( 25, 75 ).FirstRaiseOnStreet.PlayerCalls.LastNonFoldAction.Build();
            var callRaiseActionRows = callRaiseFilter.GetStreetOptions( Streets.Preflop ).ActionRows;

            return ChangeName(x => x.Replace("Called 3Bet", "Called Raise")).Change( f => f.GetStreetOptions( Streets.Preflop ).ActionRows = callRaiseActionRows.CloneByProto() );
        }

        #endregion


        /// <summary>
        /// Builds filter without saving it.
        /// </summary>
        public Filter Compile()
        {
            // Let - s sort filter name
            if ( _autoNameing && _filter.Name != null )
                _filter.Name = PackageNameHelper.SortParameters( _filter.Name );

            return _filter;
        }
        /// <summary>
        /// Builds filter and saves it to repository
        /// </summary>
        public Filter Build()
        {
            // A name is required because it is sorted and then used to store the filter.
            if (_filter.Name == null)
                throw new InvalidOperationException( "Filter name is not defined" );

            // Let - s sort filter name
            _filter.Name = PackageNameHelper.SortParameters( _filter.Name );

            // An Id of zero marks a filter that has never been stored. It gets a fresh unique Id
            // and is created through the factory. Otherwise the existing entity is saved again.
            if ( _filter.Id == 0)
            {
                _filter.Id = IdHelper.GenerateUniqueId();
                Workflow.Get<Factory<Filter>>().CreateObject( _filter );
            }
            else _filter.SaveEntity();
            return _filter;
        }
    }
}
