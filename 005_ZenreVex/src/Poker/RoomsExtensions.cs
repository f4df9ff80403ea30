using System.Collections.Generic;
using ZenreVex.Hud;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Names and capabilities of each room. Values without a case get the neutral answer (no
    /// name parts, no converters, no side software, not supported).
    /// </summary>
    public static class RoomsExtensions
    {
        /// <summary>
        /// Short unique name of the room, used in file names, in "nick (abbr)" texts and as the
        /// table-name prefix of hand histories converted to PokerStars format.
        /// </summary>
        public static string ToAbbreviation(this Rooms room)
        {
            switch (room)
            {
                case Rooms.PokerStars: return "PS";
                case Rooms.PartyPoker: return "PP";
                case Rooms.Pacific: return "888";
                case Rooms.IPoker: return "IP";
                case Rooms.WinningPokerNetwork: return "WPN";
                case Rooms.Winamax: return "WMX";
                case Rooms.Microgaming: return "MPN";
                case Rooms.PokerStarsEs: return "PSES";
                case Rooms.PokerMaster: return "PM";
                case Rooms.Unknown: return "UNK";
                default: return "UNR";
            }
        }

        public static string FullName(this Rooms room)
        {
            switch (room)
            {
                case Rooms.PokerStars: return "PokerStars";
                case Rooms.PartyPoker: return "PartyPoker";
                case Rooms.Pacific: return "888poker";
                case Rooms.IPoker: return "iPoker";
                case Rooms.WinningPokerNetwork: return "Winning Poker Network";
                case Rooms.Winamax: return "Winamax";
                case Rooms.Microgaming: return "Microgaming";
                case Rooms.PokerStarsEs: return "PokerStars.es";
                case Rooms.PokerMaster: return "PokerMaster";
                case Rooms.Unknown: return "Unknown";
                default: return "Unrecognized";
            }
        }

        /// <summary>
        /// The main rooms are High, the others Low; Unrecognized and Unknown have no priority.
        /// </summary>
        public static RoomsPriority Priority(this Rooms room)
        {
            switch (room)
            {
                case Rooms.PokerStars:
                case Rooms.PartyPoker:
                case Rooms.Pacific:
                case Rooms.WinningPokerNetwork:
                case Rooms.PokerMaster:
                    return RoomsPriority.High;
                case Rooms.IPoker:
                case Rooms.Winamax:
                case Rooms.Microgaming:
                case Rooms.PokerStarsEs:
                    return RoomsPriority.Low;
                default:
                    return RoomsPriority.None;
            }
        }

        /// <summary>
        /// True when the room's hand histories are read by a parser of their own (PokerStars.es
        /// writes PokerStars format, PokerMaster the WPN format).
        /// </summary>
        public static bool IsSupported(this Rooms room)
        {
            switch (room)
            {
                case Rooms.PokerStars:
                case Rooms.PokerStarsEs:
                case Rooms.PartyPoker:
                case Rooms.Pacific:
                case Rooms.IPoker:
                case Rooms.Winamax:
                case Rooms.WinningPokerNetwork:
                case Rooms.PokerMaster:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Converters that turn the room's hand histories into a format read here.
        /// </summary>
        public static List<HhConverters> HhConverters(this Rooms room)
        {
            switch (room)
            {
                case Rooms.Microgaming:
                    return new List<HhConverters> { Poker.HhConverters.PlanetConverter, Poker.HhConverters.KingsConverter };
                case Rooms.PokerMaster:
                    return new List<HhConverters> { Poker.HhConverters.PokerMasterPrivateConverter, Poker.HhConverters.PokerMasterHMConverter };
                default:
                    return new List<HhConverters>();
            }
        }

        /// <summary>
        /// Helper programs the dynamic HUD can work with in this room; the inverse of
        /// SideSoftwareExtensions.ToRoom.
        /// </summary>
        public static List<SideSoftware> IntegratedSideSoftwares(this Rooms room)
        {
            switch (room)
            {
                case Rooms.PokerStars:
                    return new List<SideSoftware> { SideSoftware.StarsHelper, SideSoftware.SessionLord, SideSoftware.StarsCaption, SideSoftware.TableOptimizer };
                case Rooms.PartyPoker:
                    return new List<SideSoftware> { SideSoftware.PartyCaption };
                case Rooms.Pacific:
                    return new List<SideSoftware> { SideSoftware.PacificCaption, SideSoftware.PacificCaption2 };
                case Rooms.IPoker:
                    return new List<SideSoftware> { SideSoftware.IPokerTools };
                case Rooms.WinningPokerNetwork:
                    return new List<SideSoftware> { SideSoftware.WPNTools, SideSoftware.TableTamer };
                case Rooms.Microgaming:
                    return new List<SideSoftware> { SideSoftware.MPNTools };
                default:
                    return new List<SideSoftware>();
            }
        }

        /// <summary>
        /// True when the dynamic HUD attaches to the room's tables without helper programs.
        /// </summary>
        public static bool IsOwnInjectionSupported(this Rooms room)
        {
            switch (room)
            {
                case Rooms.PokerStars:
                case Rooms.PokerStarsEs:
                case Rooms.PartyPoker:
                case Rooms.Pacific:
                case Rooms.IPoker:
                case Rooms.Winamax:
                case Rooms.PokerMaster:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Name of the room's fast-fold pool.
        /// </summary>
        public static string GetZoomName(this Rooms room)
        {
            switch (room)
            {
                case Rooms.PokerStars:
                case Rooms.PokerStarsEs:
                    return "Zoom";
                case Rooms.PartyPoker:
                    return "FastForward";
                case Rooms.Pacific:
                    return "Snap";
                case Rooms.IPoker:
                    return "Speed";
                case Rooms.Winamax:
                    return "Go Fast";
                case Rooms.WinningPokerNetwork:
                    return "Rush";
                default:
                    return "Fast fold";
            }
        }

        /// <summary>
        /// Window class of the room's table windows, or null when tables are matched by title
        /// only.
        /// </summary>
        public static string GetClassName(this Rooms room)
        {
            switch (room)
            {
                case Rooms.PokerStars:
                case Rooms.PokerStarsEs:
                    return "PokerStarsTableFrameClass";
                default:
                    return null;
            }
        }
    }
}
