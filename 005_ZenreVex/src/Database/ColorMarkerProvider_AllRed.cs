/*
 * Supplies a color-marker provider that answers every marker lookup with a newly constructed
 * default ColorMarker flagged as automated, and throws NotSupportedException for every attempt to
 * set or read a user-chosen marker. ColorMarkerResult is the small holder that pairs a marker with
 * that automated flag.
 */
using System;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    public class ColorMarkerResult
    {
        public ColorMarker ColorMarker;

        public bool IsAutomated;

        public ColorMarkerResult()
        {
        }

        public ColorMarkerResult(ColorMarker colorMarker, bool isAutomated)
        {
            ColorMarker = colorMarker;
            IsAutomated = isAutomated;
        }
    }

    public class ColorMarkerProvider_AllRed : IColorMarkersProvider
    {
        public void SetMarker(NicknameRoom player, ColorMarker marker)
        {
            // Setting a marker is not supported by this provider.
            throw new NotSupportedException();
        }


        public ColorMarkerResult GetMarker(NicknameRoom player, GameTypeOption gametypeToCheckReg)
        {
            // The game type argument is ignored, and each call builds a new result object, so no
            // state is shared between callers.
            return new ColorMarkerResult { ColorMarker = new ColorMarker(), IsAutomated = true };
        }


        public ColorMarker GetMarkerSetByUser(NicknameRoom player)
        {
            throw new NotSupportedException();
        }


        public void SetMarker(PlayerAliasKey player, ColorMarker marker)
        {
            throw new NotSupportedException();
        }


        public ColorMarkerResult GetMarker(PlayerAliasKey player, GameTypeOption gametypeToCheckReg)
        {
            return new ColorMarkerResult { ColorMarker = new ColorMarker(), IsAutomated = true };
        }


        public ColorMarker GetMarkerSetByUser(PlayerAliasKey player)
        {
            throw new NotSupportedException();
        }
    }
}
