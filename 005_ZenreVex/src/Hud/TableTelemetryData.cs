/*
 * Flat description of a played table's game that converts to the GameType and LimitInfo shapes.
 * FromHand fills it from a parsed Hand, and both properties build a new object on every read, so
 * later field changes show up on the next read.
 */
using System;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using GameType = ZenreVex.Poker.GameType;

namespace ZenreVex.Hud
{
    public class TableTelemetryData
    {
        public bool IsLimit;
        
        public bool IsNoLimit;
        
        public bool IsPotLimit;
        
        public bool IsCap;
        
        public bool IsOmaha;
        
        public int TableSize;
        
        public bool IsTourney;
        
        
        public bool IsZoom;
        
        public int BuyInInCents;
        
        public int BigBlindInCents;
        
        public Rooms Room;
        
        public bool HasStraddlePoster;

        public GameType GameType
        {
            get
            {
                // Hold'em is assumed whenever Omaha is false, and cash whenever not a tourney.
                return new GameType
                {
                    IsHoldem = !IsOmaha,
                    IsOmaha = IsOmaha,
                  
                    IsNoLimit = IsNoLimit,
                    IsLimit = IsLimit,
                    IsPotLimit = IsPotLimit,

                    
                    IsCash = !IsTourney,
                    IsTourney = IsTourney,
                    
                    IsZoom = IsZoom,
                    IsCap = IsCap,
                    
                    HasStraddlePoster = HasStraddlePoster,
                    IsNoLimitOrPotLimit = IsNoLimit || IsPotLimit,
                    PlayersInHandRange = new Range(TableSize, TableSize),
                };
            }
        }
        
        public LimitInfo LimitInfo
        {
            get
            {
                return new LimitInfo
                {
                     IsTourney = IsTourney,
                     IsLimitCash =  IsLimit && !IsTourney,
                     IsNoLimitCash = IsNoLimit && !IsTourney,
                     
                    
                     BuyInInCents = BuyInInCents,
                     BbInCents = BigBlindInCents
                };
            }
        }
        
        
        /// <summary>
        /// HasStraddlePoster is not set here and stays false.
        /// </summary>
        public static TableTelemetryData FromHand(Hand hand)
        {
            return new TableTelemetryData
            {
                IsLimit = hand.IsLimit,
                IsNoLimit = !hand.IsPotLimit && !hand.IsLimit,
                IsPotLimit = hand.IsPotLimit,
                IsCap = hand.IsCap,
                IsOmaha = hand.IsOmaha,
                TableSize = hand.TableSize,
                IsTourney = hand.IsTourney,
                IsZoom = hand.IsZoom,
                BuyInInCents = hand.IsTourney && hand.TournamentInfo != null ? (int) (hand.TournamentInfo.BuyIn * 100) : 0,
                BigBlindInCents = hand.IsTourney ? 0 : (int)(hand.BBAmount * 100),
                Room = hand.Room
            };
        }
    }
}
