/*
 * Extension methods that translate a SideSoftware value into a short display label, the room it
 * serves, caption-type checks and a download address for each of two languages. ToAbbr and ToRoom
 * throw NotImplementedException for any value they do not list. Both download methods fall back to
 * one fixed address instead. Callers can therefore use the download methods with every value, but
 * must be ready for an exception from the other two.
 */
using ZenreVex.Common.Providers;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public static class SideSoftwareExtensions
    {
        /// <summary>
        /// Labels are not unique: both Pacific values map to the same label, so a label cannot be
        /// mapped back to a single value.
        /// </summary>
        public static string ToAbbr(this SideSoftware ss)
        {
            switch (ss)
            {
                case SideSoftware.StarsHelper:
                    return "SH";
                case SideSoftware.SessionLord:
                    return "SL";
                case SideSoftware.PacificCaption:
                    return "888C";
                case SideSoftware.PartyCaption:
                    return "PC";
                case SideSoftware.IPokerTools:
                    return "IPT";
                // Shares its label with PacificCaption, and the two are also grouped together by
                // IsPacific, ToRoom and both download methods.
                case SideSoftware.PacificCaption2:
                    return "888C";
                case SideSoftware.StarsCaption:
                    return "SC";
                case SideSoftware.WPNTools:
                    return "WPNTools";
                case SideSoftware.MPNTools:
                    return "MPNTools";
                case SideSoftware.TableOptimizer:
                    return "TO";
                case SideSoftware.TableTamer:
                    return "TM";
                case SideSoftware.Pt:
                    return "PT";
                case SideSoftware.PtClose:
                    return "PTC";
                case SideSoftware.PtSnap1:
                    return "PTS1";
                case SideSoftware.PtSnap2:
                    return "PTS2";
                case SideSoftware.Scalable:
                    return "SCL";
                case SideSoftware.Winamax:
                    return "WMX";
                case SideSoftware.WinamaxZoom:
                    return "WMXZ";
                case SideSoftware.Holdem:
                    return "HM";
                case SideSoftware.GgBall:
                    return "GG";
                case SideSoftware.Unibet:
                    return "UB";
                case SideSoftware.TruePoker:
                    return "TP";
                case SideSoftware.PartyPoker:
                    return "PP";
                default:
                    // Reached by any value without a case above. It is an exception, so a caller
                    // that may pass other values must handle it; it does not get a null label.
                    throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Every value that is true here is also true for IsCaption.
        /// </summary>
        public static bool IsPacific(this SideSoftware ss)
        {
            return ss == SideSoftware.PacificCaption2 || ss == SideSoftware.PacificCaption;
        }

        public static bool IsCaption(this SideSoftware ss)
        {
            // FullTiltCaption counts as a caption here, yet ToAbbr, ToRoom and the download
            // methods have no case for it. ToAbbr and ToRoom throw for it, and the download
            // methods return the fallback address.
            return ss == SideSoftware.PacificCaption2 ||
                   ss == SideSoftware.PacificCaption ||
                   ss == SideSoftware.FullTiltCaption ||
                   ss == SideSoftware.StarsCaption;
        }

        /// <summary>
        /// Several values share a room. PartyCaption and PartyPoker both give PartyPoker, and
        /// WPNTools, TableTamer and TruePoker all give WinningPokerNetwork, so the result cannot be
        /// inverted to a single value.
        /// </summary>
        public static Rooms ToRoom(this SideSoftware sideSoftware)
        {
            switch (sideSoftware)
            {
                case SideSoftware.StarsHelper:
                case SideSoftware.SessionLord:
                case SideSoftware.StarsCaption:
                case SideSoftware.TableOptimizer:
                    return Rooms.PokerStars;
                case SideSoftware.PartyCaption:
                    return Rooms.PartyPoker;
                case SideSoftware.PacificCaption:
                case SideSoftware.PacificCaption2:
                    return Rooms.Pacific;
                case SideSoftware.IPokerTools:
                    return Rooms.IPoker;
                case SideSoftware.WPNTools:
                case SideSoftware.TableTamer:
                    return Rooms.WinningPokerNetwork;
                case SideSoftware.MPNTools:
                    return Rooms.Microgaming;
                case SideSoftware.Winamax:
                case SideSoftware.WinamaxZoom:
                    return Rooms.Winamax;
                case SideSoftware.PartyPoker:
                    return Rooms.PartyPoker;
                case SideSoftware.TruePoker:
                    return Rooms.WinningPokerNetwork;
                // These send hands of whichever room their table is in; the room is read from
                // the hand history itself.
                case SideSoftware.Pt:
                case SideSoftware.PtClose:
                case SideSoftware.PtSnap1:
                case SideSoftware.PtSnap2:
                case SideSoftware.Scalable:
                case SideSoftware.Holdem:
                case SideSoftware.GgBall:
                case SideSoftware.Unibet:
                    return Rooms.Unknown;
                default:
                    // Values without a case throw here; they are not folded into Rooms.Unknown
                    // like the group above.
                    throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Covers eleven values. All others, including room tools such as Pt or Winamax, get the
        /// fixed fallback address and no exception.
        /// </summary>
        public static string DownloadUrlEn(this SideSoftware ss)
        {
            switch (ss)
            {
                case SideSoftware.StarsHelper:
                    return ExternalUrlProvider.StarsHelperUrlEn;
                case SideSoftware.SessionLord:
                    return ExternalUrlProvider.SessionLordUrl;
                case SideSoftware.IPokerTools:
                    return ExternalUrlProvider.IPokerToolsEn;
                case SideSoftware.MPNTools:
                    return ExternalUrlProvider.MPNToolsUrlEn;
                case SideSoftware.WPNTools:
                    return ExternalUrlProvider.WPNToolsUrlEn;
                case SideSoftware.StarsCaption:
                    return ExternalUrlProvider.StarsCaptionUrlEn;
                case SideSoftware.PartyCaption:
                    return ExternalUrlProvider.PartyCaptionUrlEn;
                case SideSoftware.PacificCaption:
                    return ExternalUrlProvider.PacificCaptionUrlEn;
                case SideSoftware.PacificCaption2:
                    return ExternalUrlProvider.PacificCaptionUrlEn;
                case SideSoftware.TableOptimizer:
                    return ExternalUrlProvider.TableOptimizerUrl;
                case SideSoftware.TableTamer:
                    return ExternalUrlProvider.TableTamerUrlEn;
                default:
                    // This is the same fallback as the default in DownloadUrlRu, so both languages
                    // agree for unlisted values.
                    return "http://google.com";
            }
        }

        /// <summary>
        /// Lists the same eleven values as DownloadUrlEn, in a different order. SessionLord and
        /// TableOptimizer return the same provider entries as in DownloadUrlEn; the other values
        /// use language-specific entries.
        /// </summary>
        public static string DownloadUrlRu(this SideSoftware ss)
        {
            switch (ss)
            {
                case SideSoftware.StarsHelper:
                    return ExternalUrlProvider.StarsHelperUrlRu;
                case SideSoftware.TableTamer:
                    return ExternalUrlProvider.TableTamerUrlRu;
                case SideSoftware.SessionLord:
                    return ExternalUrlProvider.SessionLordUrl;
                case SideSoftware.IPokerTools:
                    return ExternalUrlProvider.IPokerToolsRu;
                case SideSoftware.MPNTools:
                    return ExternalUrlProvider.MPNToolsUrlRu;
                case SideSoftware.WPNTools:
                    return ExternalUrlProvider.WPNToolsUrlRu;
                case SideSoftware.StarsCaption:
                    return ExternalUrlProvider.StarsCaptionUrlRu;
                case SideSoftware.PartyCaption:
                    return ExternalUrlProvider.PartyCaptionUrlRu;
                case SideSoftware.PacificCaption:
                    return ExternalUrlProvider.PacificCaptionUrlRu;
                case SideSoftware.PacificCaption2:
                    return ExternalUrlProvider.PacificCaptionUrlRu;
                case SideSoftware.TableOptimizer:
                    return ExternalUrlProvider.TableOptimizerUrl;
                default:
                    return "http://google.com";
            }
        }
    }
}
